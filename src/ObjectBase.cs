/// <summary>
/// Base of the messages carried by MessageBus (MessageHub): Publish/Subscribe/SetSticky take any T : ObjectBase.
/// </summary>
public abstract class ObjectBase
{
}
