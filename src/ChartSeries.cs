public interface ChartSeries
{
}
