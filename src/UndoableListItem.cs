using System.Collections.Generic;

sealed class UndoableListItem : CreationTimestamp, ICommandTarget
{
    private Polyline item;
    private List<Polyline> items;

    public UndoableListItem(Polyline item, List<Polyline> items)
    {
        SetItem(item);
        SetItems(items);
    }

    public Polyline GetItem()
    {
        return item;
    }

    public void SetItem(Polyline value)
    {
        item = value;
    }

    public List<Polyline> GetItems()
    {
        return items;
    }

    public void SetItems(List<Polyline> value)
    {
        items = value;
    }

    /// <summary>
    /// Removes the item and queues its Renderer on RenderQueue. Restore appends at the end, so the
    /// item's former position in the list is not kept.
    /// </summary>
    public void Remove3()
    {
        GetItems().Remove(GetItem());
        RenderQueue.Enqueue(GetItem().Renderer);
    }

    public void Restore()
    {
        GetItems().Add(GetItem());
    }

    public void Undo()
    {
        Remove3();
    }

    public string GetDisplayName()
    {
        return EncodedStringTable.LookupString(-2032522447);
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Remove3();

    void ICommandTarget.UpdateReverse() => Restore();

    void ICommandTarget.Shutdown() => Undo();

    string ICommandTarget.DescribeAll() => GetDisplayName();
}
