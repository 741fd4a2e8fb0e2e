internal sealed class SupportLayerEntry
{
}
