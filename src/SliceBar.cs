internal class SliceBar
{
}
