internal sealed class SupportItem
{
}
