/// <summary>
/// A scene part changed (ids, meshes); listeners refresh what they show of it.
/// </summary>
public sealed class ObjectChangedMessage : ObjectBase, IModelItem
{
    public readonly ObjectGroup Object;

    public ObjectChangedMessage(ObjectGroup changed)
    {
        Object = changed;
    }
}
