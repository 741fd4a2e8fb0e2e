public sealed class SelectedEvent : ObjectBase, IModelItem
{
}
