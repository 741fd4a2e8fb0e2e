/// <summary>
/// A model item that only carries the ItemModel passed to its constructor, in Target.
/// </summary>
internal sealed class ContextEvent : IModelItem
{
    public ItemModel Target;

    public ContextEvent(ItemModel roto)
    {
        this.Target = roto;
    }
}
