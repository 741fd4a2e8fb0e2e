using System.Collections.Generic;

/// <summary>
/// Undoable adding of a picked curve to the curve tool's list (the counterpart of
/// UndoableListItem, which removes one). Undo takes the curve out again and queues its renderer
/// for release; redo adds it back at the end.
/// </summary>
sealed class ShapeCommand : CreationTimestamp, ICommandTarget
{
    private readonly Polyline item;
    private readonly List<Polyline> items;

    public ShapeCommand(Polyline item, List<Polyline> items)
    {
        this.item = item;
        this.items = items;
    }

    public Polyline GetItem() => item;

    public List<Polyline> GetItems() => items;

    public void Add()
    {
        if (!items.Contains(item))
        {
            items.Add(item);
        }
    }

    public void Remove()
    {
        items.Remove(item);
        RenderQueue.Enqueue(item.Renderer);
    }

    public string GetDisplayName() => EncodedStringTable.LookupString(-2032522447);

    void ICommandTarget.Initialize() => Add();

    void ICommandTarget.UpdateReverse() => Remove();

    void ICommandTarget.Shutdown() => Add();

    string ICommandTarget.DescribeAll() => GetDisplayName();
}
