internal sealed class SupportPart
{
}
