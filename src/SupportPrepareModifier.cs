internal sealed class SupportPrepareModifier
{
}
