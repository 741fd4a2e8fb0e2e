public class Slice
{
}
