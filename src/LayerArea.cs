internal class LayerArea
{
}
