internal sealed class TopSeed
{
}
