/// <summary>Message published when a layer planner has made new layer heights.</summary>
internal sealed class LayerEvent : ObjectBase, IModelItem
{
}
