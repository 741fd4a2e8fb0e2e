using System;

/// <summary>The commands and click notices the viewport selection uses.</summary>
internal static partial class CommandRegistry
{
    /// <summary>The support edit box, switched off by a plain pick and on again by a click on empty space.</summary>
    public static SupportEditTool EditModeCommand => SupportEditTool;

    /// <summary>Raised when a model is left-clicked while the inspector is open.</summary>
    public static readonly ClickNotice ObjectClicked = new ClickNotice();

    /// <summary>Raised when a support (child) is left-clicked while the inspector is open.</summary>
    public static readonly ClickNotice ChildClicked = new ClickNotice();
}

/// <summary>A notice other panels subscribe to; Raise calls every handler.</summary>
internal sealed class ClickNotice
{
    public event EventHandler Raised;

    public void Raise(EventArgs e) => Raised?.Invoke(this, e);
}
