#pragma warning disable

using System;
using SkiaSharp;
using System.Windows.Forms;

// Hooks a WinForms color dialog to SkiaSharp colors
sealed class RecordImpl : IColorMapper, IDisposable
{

    // The color dialog
    ColorDialog _dialog;

    /// <summary>
    /// Construct the helper.
    /// </summary>
    public RecordImpl()
    {
        _dialog = new ColorDialog();
        _dialog.FullOpen = true;
        _dialog.AllowFullOpen = true;
        _dialog.AnyColor = true;
    }

    /// <summary>
    /// Dispose helper.
    /// </summary>
    public void Dispose()
    {
        _dialog.Dispose();
    }

    /// <summary>
    /// Shows the dialog and returns the selected color.
    /// </summary>
    /// <returns>Selected color, or empty when cancelled</returns>
    public SKColor MapColor(SKColor x)
    {
        // The dialog opens on the caller's color.
        _dialog.Color = BitmapConverter.ToDrawingColor(x);
        if (_dialog.ShowDialog() == DialogResult.OK)
            return BitmapConverter.ToSKColor(_dialog.Color);

        // Cancelling returns SKColors.Empty, not the input color, so callers must check for it.
        return SKColors.Empty;
    }

    public string GetName()
    {

        // The dialog's custom colors are integers, joined with commas.
        return string.Join(",", _dialog.CustomColors);
    }
}
