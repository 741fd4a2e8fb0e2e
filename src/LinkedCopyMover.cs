/*
 * Implements an undoable command that sets a linked copy's scale and shifts it along Z by the old
 * scale minus the new scale. Forward applies the new scale and that offset, while backward
 * restores the old scale and the opposite offset, so the pair cancels out. Each step refreshes the
 * scene preview and then slicing. The interface's initialize, reverse and shutdown hooks map to
 * forward, backward and forward again.
 */
using FCore.fobject;
using SkiaSharp;
internal class LinkedCopyMover : CreationTimestamp, ICommandTarget
{
    /// <summary>
    /// This is the copy acted on, set by the constructor or by SetTarget.
    /// </summary>
    private FLinkedCopy target;
    private float oldScale;
    private float newScale;

    public LinkedCopyMover(FLinkedCopy copy, float fromScale, float toScale)
    {
        SetTarget(copy);
        SetOldScale(fromScale);
        SetNewScale(toScale);
        return;
    }

    public FLinkedCopy GetTarget()
    {
        return this.target;
    }

    public void SetTarget(FLinkedCopy copy)
    {
        this.target = copy;
        return;
    }

    private float GetOldScale()
    {
        return this.oldScale;
    }

    private void SetOldScale(float value)
    {
        this.oldScale = value;
        return;
    }

    private float GetNewScale()
    {
        return this.newScale;
    }

    private void SetNewScale(float value)
    {
        this.newScale = value;
        return;
    }

    public void StepForward()
    {
        GetTarget().SetScale(GetNewScale());
        // With an old scale of 2 and a new scale of 3, the offset is -1, so the copy moves down
        // one unit in Z.
        var offset = GetOldScale() - GetNewScale();
        GetTarget().Translate(0f, 0f, offset);
        SceneState.RefreshPreview();
        SceneState.RefreshSlicing();
        return;
    }

    public void StepBackward()
    {
        GetTarget().SetScale(GetOldScale());
        float offset = GetOldScale() - GetNewScale();
        GetTarget().Translate(0.0f, 0.0f, -offset);
        SceneState.RefreshPreview();
        SceneState.RefreshSlicing();
        return;
    }

    public void Advance()
    {
        StepForward();
        return;
    }

    public string Describe()
    {
        // The label joins a fixed prefix, the target's Name and the new scale.
        return "Rotate Anticlockwise " + GetTarget().Name + "(" + GetNewScale();
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => StepForward();

    void ICommandTarget.UpdateReverse() => StepBackward();

    void ICommandTarget.Shutdown() => Advance();

    string ICommandTarget.DescribeAll() => Describe();
}
