internal class SliceBand
{
}
