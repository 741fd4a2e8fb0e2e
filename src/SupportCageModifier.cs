internal sealed class SupportCageModifier
{
}
