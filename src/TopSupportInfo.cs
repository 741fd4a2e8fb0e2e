internal sealed class TopSupportInfo
{
}
