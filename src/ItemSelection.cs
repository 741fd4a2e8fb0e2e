internal sealed class ItemSelection : CreationTimestamp, ICommandTarget
{
    private HelperTip item;
    public ItemSelection(HelperTip tip)
    {
        SetItem(tip);
    }
    public HelperTip GetItem()
    {
        return item;
    }
    public void SetItem(HelperTip tip)
    {
        item = tip;
    }
    public void RemoveItem()
    {
        // Adds the held tip to grid3D, while AddAndNotify removes it. ReplaceItem repeats this
        // addition.
        AppStartup.GetMainWindow().SceneView.grid3D.Add(GetItem());
    }
    public void AddAndNotify()
    {
        AppStartup.GetMainWindow().SceneView.grid3D.Remove(GetItem());
        MessageBus.GetInstance().Publish(new ItemArgs(GetItem()));
    }

    public void ReplaceItem()
    {
        RemoveItem();
        MessageBus.GetInstance().Publish(new ItemArgs(GetItem()));
    }

    public string GetKey()
    {
        // Every instance returns the same fixed key.
        return "axf";
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => RemoveItem();

    void ICommandTarget.UpdateReverse() => AddAndNotify();

    void ICommandTarget.Shutdown() => ReplaceItem();

    string ICommandTarget.DescribeAll() => GetKey();
}
