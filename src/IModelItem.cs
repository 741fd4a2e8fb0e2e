/// <summary>
/// Marker for messages carried by EventBus (IComponentRegistry): Register/Subscribe take any T : IModelItem.
/// </summary>
public interface IModelItem
{
}
