/// <summary>
/// Message without data; it can travel on both buses (MessageBus and EventBus).
/// </summary>
public sealed class PrintProfileChangedMessage : ObjectBase, IModelItem
{
}
