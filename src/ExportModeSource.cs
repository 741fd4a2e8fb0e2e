using System;

/// <summary>
/// A group of radio buttons, one per choice (RadioChoiceGroup); the value is the selected index.
/// </summary>
public interface ExportModeSource : IPersistable
{
    event EventHandler SelectionChanged;

    int GetSelectedIndex();

    void SetSelectedIndex(int index);

    object GetSelectedValue();
}

/// <summary>
/// The other names the panels use for ExportModeSource members.
/// </summary>
public static class ExportModeSourceExtensions
{
    public static int __n1f2b120265942db3a7518696(this ExportModeSource group) => group.GetSelectedIndex();

    public static void __nf9c1d290eb997857c4a07b28(this ExportModeSource group, EventHandler handler) => group.SelectionChanged += handler;

    public static void AddSelectionChangedHandler(this ExportModeSource group, EventHandler handler) => group.SelectionChanged += handler;
}
