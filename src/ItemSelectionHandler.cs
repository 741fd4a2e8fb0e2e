/// <summary>
/// Undoable command that selects one target: on select it adds the target to the main window's
/// scaleLayer renderer and publishes a ChangedMessage with the target first and null second.
/// Deselecting removes the target from the renderer and publishes the message with the arguments
/// swapped. Initialize and Shutdown both end in Select, UpdateReverse in Deselect, and the
/// description is a fixed looked-up label.
/// </summary>
internal sealed class ItemSelectionHandler : CreationTimestamp, ICommandTarget
{
    private Triangle6 target;

    /// <summary>
    /// The item is stored as given; nothing here rejects null.
    /// </summary>
    public ItemSelectionHandler(Triangle6 item)
    {
        SetTarget(item);
    }

    public Triangle6 GetTarget()
    {
        return target;
    }

    public void SetTarget(Triangle6 item)
    {
        target = item;
    }

    public void Select()
    {
        ThickLineRenderer renderer = AppStartup.GetMainWindow().SceneView.scaleLayer;
        renderer.Add(GetTarget());
        MessageHub hub = MessageBus.GetInstance();
        // The target goes first with null second; Deselect reverses this, so receivers can tell
        // selection from deselection by which argument is set.
        hub.Publish<ChangedMessage>(new ChangedMessage(GetTarget(), (Triangle6) null));
    }

    public void Deselect()
    {
        ThickLineRenderer renderer = AppStartup.GetMainWindow().SceneView.scaleLayer;
        renderer.Deselect(GetTarget());
        MessageHub hub = MessageBus.GetInstance();
        Triangle6 none = null;
        hub.Publish<ChangedMessage>(new ChangedMessage(none, GetTarget()));
    }

    public void Execute()
    {
        Select();
    }

    public string GetLabel()
    {
        return EncodedStringTable.LookupString(-2032522317);
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Select();

    void ICommandTarget.UpdateReverse() => Deselect();

    /// <summary>
    /// Goes through Execute, so it repeats exactly the work of Initialize.
    /// </summary>
    void ICommandTarget.Shutdown() => Execute();

    string ICommandTarget.DescribeAll() => GetLabel();
}
