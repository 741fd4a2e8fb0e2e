internal class FLayerChanged
{
}
