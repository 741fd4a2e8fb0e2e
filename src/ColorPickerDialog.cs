/*
 * Wraps one reusable WinForms ColorDialog, opened fully and allowing any colour, behind
 * ColorPicker, converting colours between SkiaSharp and System.Drawing both ways. Custom colours
 * stay on the dialog between calls until Dispose releases it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

internal sealed class ColorPickerDialog : ColorPicker, IDisposable
{
    private ColorDialog colorDialog;

    public ColorPickerDialog()
    {
        this.colorDialog = new ColorDialog();
        this.colorDialog.FullOpen = true;
        this.colorDialog.AllowFullOpen = true;
        this.colorDialog.AnyColor = true;
    }

    public void Dispose()
    {
        this.colorDialog?.Dispose();
    }

    public SKColor PickColor(SKColor color)
    {
        this.colorDialog.Color = color.ToDrawingColor();
        if (this.colorDialog.ShowDialog() == DialogResult.OK)
        {
            return this.colorDialog.Color.ToSkColor();
        }
        // A cancelled dialog yields SKColors.Empty, so callers must treat it as no choice.
        return SKColors.Empty;
    }

    public string GetCustomColors()
    {
        string targs = EncodedStringTable.LookupString(-2032505045);
        return String.Join(targs, this.colorDialog.CustomColors);
    }
}
