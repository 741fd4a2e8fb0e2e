public sealed class MultiSelectEvent : ObjectBase, IModelItem
{
}
