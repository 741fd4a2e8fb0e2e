/// <summary>
/// Undo step that takes a helper tip out of the model view's grid (the reverse of ItemSelection):
/// doing it removes the tip, undoing puts it back. ModelView.ClearGrid3D drops these steps from the
/// undo history together with the ItemSelection steps once the grid is cleared.
/// </summary>
internal sealed class GridChangeEntry : CreationTimestamp, ICommandTarget
{
    private HelperTip item;

    public GridChangeEntry(HelperTip tip)
    {
        item = tip;
    }

    public HelperTip GetItem()
    {
        return item;
    }

    private void RemoveFromGrid()
    {
        AppStartup.GetMainWindow().SceneView.grid3D.Remove(item);
        MessageBus.GetInstance().Publish(new ItemArgs(item));
    }

    private void AddToGrid()
    {
        AppStartup.GetMainWindow().SceneView.grid3D.Add(item);
        MessageBus.GetInstance().Publish(new ItemArgs(item));
    }

    void ICommandTarget.Initialize() => RemoveFromGrid();

    void ICommandTarget.UpdateReverse() => AddToGrid();

    void ICommandTarget.Shutdown() => RemoveFromGrid();

    string ICommandTarget.DescribeAll() => "GridChangeEntry";
}
