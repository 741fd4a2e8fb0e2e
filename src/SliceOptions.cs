internal class SliceOptions
{
}
