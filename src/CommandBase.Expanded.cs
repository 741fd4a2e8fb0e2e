public abstract partial class CommandBase
{
    /// <summary>The command runs only with a selection (RequiresSelection).</summary>
    public void SetRequiresSelection(bool value) => RequiresSelection = value;
}

public abstract partial class CommandBase
{
    /// <summary>The shown-on-toolbar flag (the field after the priority, ToolbarOrder), as a debug command sets it.</summary>
    protected bool ShowOnToolbar
    {
        get => _isExpanded;
        set => _isExpanded = value;
    }
}
