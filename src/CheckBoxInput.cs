using System;
using SkiaSharp;

/// <summary>
/// A check box of a panel (CheckBoxItem): a caption, an optional image and the checked state.
/// </summary>
public interface CheckBoxInput : IPersistable
{
    bool IsChecked();

    void SetChecked(bool value);

    void AddCheckedChanged(EventHandler handler);

    void RemoveCheckedChanged(EventHandler handler);

    /// <summary>True while the box is checked and can be used.</summary>
    bool IsEnabled();

    /// <summary>Releases the box's handlers when its panel goes away.</summary>
    void Refresh();

    void SetImage(SKBitmap image);
}

/// <summary>
/// The other names the panels use for CheckBoxInput members.
/// </summary>
public static class CheckBoxInputExtensions
{
    public static bool GetChecked(this CheckBoxInput box) => box.IsChecked();

    public static bool GetValue(this CheckBoxInput box) => box.IsChecked();

    public static bool GetWidth(this CheckBoxInput box) => box.IsChecked();

    public static bool IsBoxChecked(this CheckBoxInput box) => box.IsChecked();

    public static void SetValue(this CheckBoxInput box, bool value) => box.SetChecked(value);

    public static void SetWidth(this CheckBoxInput box, bool value) => box.SetChecked(value);

    public static void SetBoxChecked(this CheckBoxInput box, bool value) => box.SetChecked(value);

    public static void AddCheckedChangedHandler(this CheckBoxInput box, EventHandler handler) => box.AddCheckedChanged(handler);

    public static void AddValueChanged(this CheckBoxInput box, EventHandler handler) => box.AddCheckedChanged(handler);

    public static void AddValueChangedHandler(this CheckBoxInput box, EventHandler handler) => box.AddCheckedChanged(handler);

    public static void AddMoved(this CheckBoxInput box, EventHandler handler) => box.AddCheckedChanged(handler);
}
