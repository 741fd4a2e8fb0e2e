internal sealed class SupportRaft
{
}
