using System;

internal sealed class EventBinding : CreationTimestamp, ICommandTarget
{
    private NotePin target;
    private Vector33 handler;
	public Boolean IsFirstApply = true;

    public EventBinding(NotePin tt, Vector33 puv) {
		SetTarget(tt);
		SetHandler(puv);
    }

    public NotePin GetTarget() {
        return target;
    }

    public void SetTarget(NotePin value) {
        target = value;
    }

    public Vector33 GetHandler() {
        return handler;
    }

    public void SetHandler(Vector33 value) {
        handler = value;
    }

    /// <summary>
    /// The first Execute only clears IsFirstApply and leaves LabelPoint unchanged. Every later Execute,
    /// as after Undo, adds the handler offset again. Undo always subtracts it once.
    /// </summary>
    public void Execute() {
        if (!IsFirstApply)
        {
            GetTarget().LabelPoint += GetHandler();
        }
		IsFirstApply = false;
    }

    public void Undo() {
        GetTarget().LabelPoint -= GetHandler();
    }

    public void Redo() {
        Execute();
    }

    public String Describe() {
        return EncodedStringTable.LookupString(-2032523165) + GetHandler().ToString();
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Execute();

    void ICommandTarget.UpdateReverse() => Undo();

    void ICommandTarget.Shutdown() => Redo();

    string ICommandTarget.DescribeAll() => Describe();
}
