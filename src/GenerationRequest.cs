using System;

/// <summary>
/// Tool (mode) of support generation and support-region editing. It holds the current
/// GenerationMode, the action that finishes the work (start action) and the action run when the
/// editing ends (stop action); commands switch the mode of an active request in place.
/// </summary>
internal sealed class GenerationRequest : ModeBase
{
    private GenerationMode mode;

    public GenerationRequest(GenerationMode mode, Action endAction, Action finishAction)
        : base(mode.ToString())
    {
        this.mode = mode;
        SetStopAction(endAction);
        SetStartAction(finishAction);
    }

    /// <summary>The base deactivation runs first, then the stop action, if one was set.</summary>
    public override void Deactivate(bool actionExecuted)
    {
        base.Deactivate(actionExecuted);
        GetStopAction()?.Invoke();
    }

    public GenerationMode GetMode()
    {
        return mode;
    }

    public void SetMode(GenerationMode value)
    {
        mode = value;
        SetName(value.ToString());
    }

    /// <summary>Replaces the action run when the editing ends.</summary>
    public void SetCompletionAction(Action action)
    {
        SetStopAction(action);
    }

    /// <summary>Whether the request blocks other tools while active.</summary>
    public void SetBlocking(bool modal)
    {
        SetModal(modal);
    }

    /// <summary>Whether the project is saved automatically when the request ends.</summary>
    public void UseAutoSave(bool autoSave)
    {
        SetAutoSave(autoSave);
    }
}
