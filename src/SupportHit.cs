internal sealed class SupportHit
{
}
