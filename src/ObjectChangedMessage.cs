public sealed class ObjectChangedMessage : ObjectBase, IModelItem
{
}
