internal class LayerTiming
{
}
