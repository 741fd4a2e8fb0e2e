/// <summary>
/// Holds one shape–group link and toggles it. RemoveGroup takes the group out of the shape's
/// children and Stop puts it back; each is followed by the same three undo-stack calls on the
/// shape, in the order committed, deleted, finished. Start and Pause both remove the group. Title
/// joins the group name, a separator string and the shape name.
/// </summary>
internal sealed class ShapeGroupMembership : BindingBase, IControlHandle
{
    private RenderContext shape;

    private ChildItem group;

    public ShapeGroupMembership(RenderContext shape, ChildItem group)
    {
        SetShape(shape);
        SetGroup(group);
    }

    public RenderContext GetShape()
    {
        return shape;
    }

    public void SetShape(RenderContext value)
    {
        shape = value;
    }

    public ChildItem GetGroup()
    {
        return group;
    }

    public void SetGroup(ChildItem value)
    {
        group = value;
    }

    public void RemoveGroup()
    {
        GetShape().GetChildren().Remove(GetGroup());
        AppSettings.UndoStack.AddCommitted(GetShape());
        AppSettings.UndoStack.AddDeleted(GetShape());
        AppSettings.UndoStack.AddFinished(GetShape());
    }

    public void Stop()
    {
        GetShape().GetChildren().Add(GetGroup());
        AppSettings.UndoStack.AddCommitted(GetShape());
        AppSettings.UndoStack.AddDeleted(GetShape());
        AppSettings.UndoStack.AddFinished(GetShape());
    }

    public void Pause()
    {
        RemoveGroup();
    }

    public string BuildTitle()
    {
        return GetGroup().Name + ResourceStrings.GetString(1582524943) + GetShape().Name;
    }

    public void Start() => RemoveGroup();
    public string? Title() => BuildTitle();
}
