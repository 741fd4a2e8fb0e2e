/// <summary>The checked state of toggle commands, as the slice analysis overlay reads it.</summary>
public abstract partial class CommandBase
{
    /// <summary>
    /// True while the toggle is on. Toggle commands keep their on state in the visible flag
    /// (IsVisible(bool), or SetReadOnly for ElementBase2 commands), which their menu entries show
    /// as the check mark.
    /// </summary>
    public bool IsChecked() => IsVisible();
}
