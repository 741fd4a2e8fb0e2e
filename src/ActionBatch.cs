/// <summary>
/// Bundles UndoCommand2 items with SupportLattice objects behind ICommandTarget. Initialize and
/// Shutdown run each item's UpdateAll, and UpdateReverse runs each item's RefreshAll. After either
/// pass every lattice is marked dirty. DescribeAll returns a fixed string from EncodedStringTable.
/// </summary>
internal sealed class ActionBatch : CreationTimestamp, ICommandTarget
{
    public System.Collections.Generic.List<SupportLattice> callbacks;

    public System.Collections.Generic.List<UndoCommand2> items;

    public int priority;

    public ActionBatch(System.Collections.Generic.List<SupportLattice> callbacks, System.Collections.Generic.List<UndoCommand2> items, int priority)
    {
        this.callbacks = callbacks;

        this.items = items;

        this.priority = priority;
    }

    public void UpdateAll()
    {
        foreach (UndoCommand2 item in this.items)
        {
            item.UpdateAll();
        }

        // Lattices are marked only after all items have run, once per lattice per pass; an empty
        // items list still marks them.
        foreach (SupportLattice lattice in this.callbacks)
        {
            lattice.MarkDirty();
        }
    }

    public void RefreshAll()
    {
        foreach (UndoCommand2 item in this.items)
        {
            item.RefreshAll();
        }

        foreach (SupportLattice lattice in this.callbacks)
        {
            lattice.MarkDirty();
        }
    }

    /// <summary>
    /// Same as UpdateAll; Shutdown reaches UpdateAll through this.
    /// </summary>
    public void Reload()
    {
        this.UpdateAll();
    }

    public string GetTitle()
    {
        return EncodedStringTable.LookupString(-2032522553);
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => UpdateAll();

    void ICommandTarget.UpdateReverse() => RefreshAll();

    void ICommandTarget.Shutdown() => Reload();

    string ICommandTarget.DescribeAll() => GetTitle();
}
