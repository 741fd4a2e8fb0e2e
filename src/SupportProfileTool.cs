internal sealed class SupportProfileTool
{
}
