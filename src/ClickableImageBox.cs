/*
 * Wraps a WinForms PictureBox in the getter and setter pairs of IPersistable and ColorBrush,
 * converting colors and bitmaps between SkiaSharp and System.Drawing. The constructor gives each
 * box a unique GUID name and sets offset 1, height, width (through SetOrder) and tag. It also adds
 * a hand cursor when a click listener is given, and draws a white background with a single border.
 * Most accessors map onto control properties, but tooltip, offset and size live only in private
 * fields.
 */
using SkiaSharp;
using System;
using System.Drawing;
using System.Windows.Forms;

public sealed class ClickableImageBox : PictureBox, ColorBrush, IPersistable
{
    /// <summary>
    /// Held only in this field; nothing in this class passes it to the control.
    /// </summary>
    private string tooltip;
    private int id;
    private int v_order;

    public ClickableImageBox(int width = 16, int height = 16, SKBitmap? image = null, EventHandler? clickListener = null, object? parameter = null)
    {
        // A fresh GUID string gives every instance a distinct Name.
        var guid = Guid.NewGuid();
        var name = guid.ToString();
        SetLabel(name);
        SetOffset(1);
        SetHeight(height);
        SetOrder(width);
        SetTag(parameter);

        if (clickListener != null)
        {
            base.Click += clickListener;
            Cursor = Cursors.Hand;
        }

        SetImageBitmap(image);
        BackColor = Color.White;
        SetBorder(true);

        // Only the exact 16 by 16 default centers the image; any other size keeps PictureBox's
        // default SizeMode.
        if (width == 16 && height == 16)
        {
            SizeMode = PictureBoxSizeMode.CenterImage;
        }
    }

    public bool HasBorder()
    {
        return BorderStyle == BorderStyle.FixedSingle;
    }

    public void SetBorder(bool value)
    {
        if (value)
        {
            BorderStyle = BorderStyle.FixedSingle;
        }
        else
        {
            BorderStyle = BorderStyle.None;
        }
    }

    public SKColor GetBackgroundColor()
    {
        return GraphicsExtensions.ToSkColor(BackColor);
    }

    public void SetBackgroundColor(SKColor value)
    {
        BackColor = GraphicsExtensions.ToDrawingColor(value);
    }

    /// <summary>
    /// Builds a new SKBitmap from the current Image on each call, and returns null when no image is
    /// set.
    /// </summary>
    public SKBitmap? GetImageBitmap()
    {
        if (Image == null)
        {
            return null;
        }

        return GraphicsExtensions.ImageToSkBitmap(Image, false);
    }

    public void SetImageBitmap(SKBitmap? value)
    {
        // A null value clears the image.
        Image = value != null ? GraphicsExtensions.ToDrawingBitmap(value) : null;
    }

    public bool IsStretched()
    {
        return SizeMode == PictureBoxSizeMode.StretchImage;
    }

    public void SetStretchToFill(bool value)
    {
        // Only true changes anything; false leaves Dock and SizeMode as they were.
        if (value)
        {
            Dock = DockStyle.Fill;
            SizeMode = PictureBoxSizeMode.StretchImage;
        }
    }

    public void AddClickHandler(EventHandler clickListener)
    {
        base.Click += clickListener;
        // Adding a handler also sets the hand cursor, which RemoveClickHandler does not reset.
        Cursor = Cursors.Hand;
    }

    public void RemoveClickHandler(EventHandler clickListener)
    {
        base.Click -= clickListener;
    }

    public void AddMouseEnterHandler(EventHandler mouseEnterListener)
    {
        MouseEnter += mouseEnterListener;
    }

    public void RemoveMouseEnterHandler(EventHandler mouseEnterListener)
    {
        MouseEnter -= mouseEnterListener;
    }

    public void AddMouseLeaveHandler(EventHandler mouseLeaveListener)
    {
        MouseLeave += mouseLeaveListener;
    }

    public void RemoveMouseLeaveHandler(EventHandler mouseLeaveListener)
    {
        MouseLeave -= mouseLeaveListener;
    }

    public void AddResizeHandler(EventHandler changeListener)
    {
        Resize += changeListener;
    }

    public void RemoveResizeHandler(EventHandler changeListener)
    {
        Resize -= changeListener;
    }

    public string GetLabel()
    {
        return Name;
    }

    public void SetLabel(string value)
    {
        Name = value;
    }

    public string GetTooltip()
    {
        return tooltip;
    }

    public void SetTooltip(string value)
    {
        tooltip = value;
    }

    public bool IsActive()
    {
        return Enabled;
    }

    public void SetActive(bool value)
    {
        Enabled = value;
    }

    public int GetHeight()
    {
        return Height;
    }

    public void SetHeight(int value)
    {
        Height = value;
    }

    public int GetWidth()
    {
        return Width;
    }

    public void SetOrder(int value)
    {
        Width = value;
    }

    public bool IsVisible()
    {
        return Visible;
    }

    public void SetVisible(bool value)
    {
        Visible = value;
    }

    public int GetLevel()
    {
        // Level is the vertical position and indent is the horizontal one; each setter keeps the
        // other coordinate.
        return Location.Y;
    }

    public void SetLevel(int value)
    {
        Point p = new(Location.X, value);
        Location = p;
    }

    public int GetIndent()
    {
        return Location.X;
    }

    public void SetIndent(int value)
    {
        Point p = new(value, Location.Y);
        Location = p;
    }

    public int GetOffset()
    {
        // Offset is the private id field, not a control property.
        return id;
    }

    public void SetOffset(int value)
    {
        id = value;
    }

    public object? GetTag()
    {
        return Tag;
    }

    public void SetTag(object? value)
    {
        Tag = value;
    }

    public int GetSize()
    {
        // Size is the private v_order field, unrelated to the control's Width and Height.
        return v_order;
    }

    public void SetSize(int value)
    {
        v_order = value;
    }
}
