/// <summary>Message published when a layer source has planned new layer heights.</summary>
public class LayersLoadedEvent : ObjectBase, IModelItem
{
}
