using System;
using SkiaSharp;

/// <summary>
/// A colour selection dialog (ColorPickerDialog).
/// </summary>
public interface ColorPicker : IDisposable
{
    /// <summary>Shows the dialog starting at the given colour; returns the chosen colour, or the given one when cancelled.</summary>
    SKColor PickColor(SKColor color);

    string GetCustomColors();
}

/// <summary>
/// The other names the panels use for ColorPicker members.
/// </summary>
public static class ColorPickerExtensions
{
    public static SKColor ShowDialog(this ColorPicker picker, SKColor color) => picker.PickColor(color);

    public static SKColor ChooseColor(this ColorPicker picker, SKColor color) => picker.PickColor(color);
}
