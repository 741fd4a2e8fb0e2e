/// <summary>
/// Wraps one integer index that the constructor and SetIndex store and GetIndex returns.
/// </summary>
internal sealed class ItemIndex : IModelItem
{
    private int index;

    public ItemIndex(int a)
    {
        SetIndex(a);
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int a)
    {
        index = a;
    }
}
