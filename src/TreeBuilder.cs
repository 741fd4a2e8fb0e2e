public class TreeBuilder
{
}
