/// <summary>
/// Flag names the text command uses, matched to the element commands' setters (ElementBase2):
/// RequiresSelection is the dirty flag (SetCompressed), IsInteractive the enabled flag (SetHidden)
/// and IsWaitingForInput the visible flag (SetReadOnly).
/// </summary>
public abstract partial class CommandBase
{
    public bool RequiresSelection
    {
        get => IsDirty();
        set => IsDirty(value);
    }

    public bool IsInteractive
    {
        get => IsEnabled();
        set => IsEnabled(value);
    }

    public bool IsWaitingForInput
    {
        get => IsVisible();
        set => IsVisible(value);
    }
}
