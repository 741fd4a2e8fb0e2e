using System;

/// <summary>The commands and click notices the viewport selection uses.</summary>
internal static partial class CommandRegistry
{
    /// <summary>The deselect all that a plain pick runs before it selects, and a click on empty space runs, as the scene layer's pick runs its own.</summary>
    public static readonly DeselectSwitch EditModeCommand = new DeselectSwitch();

    /// <summary>Raised when a model is left-clicked while the inspector is open.</summary>
    public static readonly ClickNotice ObjectClicked = new ClickNotice();

    /// <summary>Raised when a support (child) is left-clicked while the inspector is open.</summary>
    public static readonly ClickNotice ChildClicked = new ClickNotice();
}

/// <summary>SetEnabled's value is the deselect all's undoable flag (false before a pick, true on empty space).</summary>
internal sealed class DeselectSwitch
{
    public void SetEnabled(bool undoable) => CommandRegistry.DeselectAll.ClearSelection(undoable);
}

/// <summary>A notice other panels subscribe to; Raise calls every handler.</summary>
internal sealed class ClickNotice
{
    public event EventHandler Raised;

    public void Raise(EventArgs e) => Raised?.Invoke(this, e);
}
