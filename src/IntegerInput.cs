public interface IntegerInput
{
}
