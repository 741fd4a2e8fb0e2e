public sealed class NodeRemovedMessage : ObjectBase, IModelItem
{
}
