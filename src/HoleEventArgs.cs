public sealed class HoleEventArgs : ObjectBase, IModelItem
{
}
