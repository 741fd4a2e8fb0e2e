internal sealed class SupportGenSet
{
}
