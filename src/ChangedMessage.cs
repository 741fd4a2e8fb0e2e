/// <summary>
/// Scene or view changed. Listeners read the flags to decide what to redo (tree rebuild, redraw,
/// view reset, applying pending changes). The list form tells scale-layer listeners which items
/// were added and which removed.
/// </summary>
public sealed class ChangedMessage : ObjectBase, IModelItem
{
    public bool RebuildTree;
    public bool RedrawFull;
    public bool ResetView;
    public bool RefreshPanels;
    public bool ApplyChanges;
    public bool Redraw;

    public List<Triangle6> Added;
    public List<Triangle6> Removed;

    /// <summary>
    /// A plain change: redraw only.
    /// </summary>
    public ChangedMessage()
        : this(false, false, false, false, false, true)
    {
    }

    public ChangedMessage(bool rebuildTree, bool redrawFull, bool resetView, bool refreshPanels, bool applyChanges, bool redraw)
    {
        RebuildTree = rebuildTree;
        RedrawFull = redrawFull;
        ResetView = resetView;
        RefreshPanels = refreshPanels;
        ApplyChanges = applyChanges;
        Redraw = redraw;
    }

    public ChangedMessage(List<Triangle6> added, List<Triangle6> removed)
        : this()
    {
        Added = added;
        Removed = removed;
    }

    public ChangedMessage(Triangle6 added, Triangle6 removed)
        : this(added == null ? null : new List<Triangle6> { added }, removed == null ? null : new List<Triangle6> { removed })
    {
    }
}
