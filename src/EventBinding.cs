using System;

internal sealed class EventBinding : CreationTimestamp, ICommandTarget
{
    private cyv target;
    private Vector33 handler;
	public Boolean IsFirstApply = true;

    public EventBinding(cyv tt, Vector33 puv) {
		SetTarget(tt);
		SetHandler(puv);
    }

    public cyv GetTarget() {
        return target;
    }

    public void SetTarget(cyv value) {
        target = value;
    }

    public Vector33 GetHandler() {
        return handler;
    }

    public void SetHandler(Vector33 value) {
        handler = value;
    }

    /// <summary>
    /// The first Execute only clears IsFirstApply and leaves anph unchanged. Every later Execute,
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
