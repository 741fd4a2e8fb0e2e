/// <summary>
/// A tree node (e.g. a machine page) was removed; Key names it.
/// </summary>
public sealed class NodeRemovedMessage : ObjectBase, IModelItem
{
    public readonly string Key;

    public NodeRemovedMessage(string key)
    {
        Key = key;
    }
}
