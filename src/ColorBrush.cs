public interface ColorBrush
{
}
