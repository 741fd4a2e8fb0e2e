internal sealed class SupportData
{
}
