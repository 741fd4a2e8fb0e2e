/*
 * A mode that stores the given callback as its stop action and runs it after the base
 * deactivation, so the next operation follows each deactivation.
 */
using System;

internal sealed partial class SketchTool : ModeBase
{
    public SketchTool(string message, Action OnNextOperation) : base(message, true, true, true)
    {
        SetStopAction(OnNextOperation);
    }

    public override void Subscribe()
    {
        base.Subscribe();
    }

    public override void Deactivate(bool b)
    {
        base.Deactivate(b);
        GetStopAction()?.Invoke();
    }
}
