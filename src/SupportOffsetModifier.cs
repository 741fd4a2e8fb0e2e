internal sealed class SupportOffsetModifier
{
}
