public class Color2
{
}
