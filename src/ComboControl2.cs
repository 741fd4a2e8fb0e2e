using System;
using System.Collections.Generic;

/// <summary>
/// A drop-down list of choices (ChoiceComboBox); the value is the selected index.
/// </summary>
public interface ComboControl2 : IPersistable
{
    int GetCurrentIndex();

    void SetCurrentIndex(int index);

    void SetItems(List<string> names);

    void AddSelectedIndexChanged(EventHandler handler);

    void RemoveSelectedIndexChanged(EventHandler handler);

    void ReleaseResources();
}

/// <summary>
/// The other names the panels use for ComboControl2 members.
/// </summary>
public static class ComboControl2Extensions
{
    public static int GetSelectionIndex(this ComboControl2 combo) => combo.GetCurrentIndex();

    public static int GetSelectedIndex(this ComboControl2 combo) => combo.GetCurrentIndex();

    public static int GetCurrentSelectedIndex(this ComboControl2 combo) => combo.GetCurrentIndex();

    public static int getSelection(this ComboControl2 combo) => combo.GetCurrentIndex();

    public static void SetCount(this ComboControl2 combo, int index) => combo.SetCurrentIndex(index);

    public static void SetSelectedIndex(this ComboControl2 combo, int index) => combo.SetCurrentIndex(index);

    public static void SetNewIndex(this ComboControl2 combo, int index) => combo.SetCurrentIndex(index);

    public static void SetSelectionIndex(this ComboControl2 combo, int index) => combo.SetCurrentIndex(index);

    public static void SetItemNames(this ComboControl2 combo, List<string> names) => combo.SetItems(names);

    public static void AddIndexChangedHandler(this ComboControl2 combo, EventHandler handler) => combo.AddSelectedIndexChanged(handler);

    public static void AddSelectionChanged(this ComboControl2 combo, EventHandler handler) => combo.AddSelectedIndexChanged(handler);

    public static void AddValueChanged(this ComboControl2 combo, EventHandler handler) => combo.AddSelectedIndexChanged(handler);

    public static void AddMoved(this ComboControl2 combo, EventHandler handler) => combo.AddSelectedIndexChanged(handler);

    public static bool IsEnabled(this ComboControl2 combo) => combo.IsActive();

    public static void Refresh(this ComboControl2 combo) => combo.ReleaseResources();
}
