using System;
using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// Callbacks a toolbar element (ElementBase2) calls on each of its views when its state changes.
/// The element fires the short names; views register under the long names, which are the same
/// callbacks: enabled = SelectableChanged, hidden = ExpandedChanged, read-only = CheckedChanged,
/// element type = ValueTypeChanged.
/// </summary>
public sealed class ElementEvents
{
    /// <summary>The icon changed.</summary>
    public Action<SKBitmap> aagj;

    /// <summary>The element's actions changed.</summary>
    public Action<List<MenuAction>> ActionsChanged;

    public Action<bool> SelectableChanged;

    public Action<bool> ExpandedChanged;

    public Action<bool> CheckedChanged;

    public Action ValueTypeChanged;

    public Action<bool> EnabledChanged { get => SelectableChanged; set => SelectableChanged = value; }

    public Action<bool> HiddenChanged { get => ExpandedChanged; set => ExpandedChanged = value; }

    public Action<bool> ReadOnlyChanged { get => CheckedChanged; set => CheckedChanged = value; }

    public Action ElementTypeChanged { get => ValueTypeChanged; set => ValueTypeChanged = value; }
}
