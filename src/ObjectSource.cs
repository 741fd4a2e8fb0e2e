public class ObjectSource
{
}
