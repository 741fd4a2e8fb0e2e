internal sealed class SupportCrossBuilder
{
}
