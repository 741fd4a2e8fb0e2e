public class SliceLine
{
}
