public sealed class SelectionEvent : ObjectBase, IModelItem
{
}
