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
    public static int GetChosenIndex(this ExportModeSource group) => group.GetSelectedIndex();

    public static void SubscribeSelectionChanged(this ExportModeSource group, EventHandler handler) => group.SelectionChanged += handler;

    public static void AddSelectionChangedHandler(this ExportModeSource group, EventHandler handler) => group.SelectionChanged += handler;
}
