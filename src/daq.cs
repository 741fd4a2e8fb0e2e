using System;

/// <summary>
/// Plane editor of the mirror supports tool. Its secondary action (run on Enter) is the "apply"
/// step; the owner sets it with SetSecondaryAction.
/// </summary>
internal sealed class daq : ControlBase
{
    private readonly IToolItem toolItem;
    private Action secondaryAction;

    public daq(IToolItem toolItem)
    {
        this.toolItem = toolItem;
    }

    public IToolItem GetToolItem()
    {
        return toolItem;
    }

    public void SetSecondaryAction(Action action)
    {
        secondaryAction = action;
    }

    public void TriggerSecondaryAction()
    {
        secondaryAction?.Invoke();
    }
}
