internal class LayerEvent
{
}
