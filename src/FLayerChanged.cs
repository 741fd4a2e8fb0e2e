/// <summary>Message published when the shown slice layer changed.</summary>
internal sealed class FLayerChanged : IModelItem
{
}
