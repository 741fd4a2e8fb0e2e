internal sealed class cqw
{
}
