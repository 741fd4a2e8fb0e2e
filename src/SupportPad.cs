internal sealed class SupportPad
{
}
