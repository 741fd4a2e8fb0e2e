public interface DecimalBox
{
}
