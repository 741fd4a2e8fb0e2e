public class StlPlacement
{
}
