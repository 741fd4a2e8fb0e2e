internal sealed class SupportPath
{
}
