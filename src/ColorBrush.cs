using System;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// A clickable picture box showing a bitmap or a colour (ClickableImageBox).
/// </summary>
public interface ColorBrush : IPersistable
{
    bool HasBorder();

    void SetBorder(bool value);

    SKColor GetBackgroundColor();

    void SetBackgroundColor(SKColor value);

    SKBitmap GetImageBitmap();

    void SetImageBitmap(SKBitmap value);

    bool IsStretched();

    void SetStretchToFill(bool value);

    void AddClickHandler(EventHandler clickListener);

    void RemoveClickHandler(EventHandler clickListener);

    void AddResizeHandler(EventHandler changeListener);

    void RemoveResizeHandler(EventHandler changeListener);

    int GetWidth();

    int GetHeight();
}

/// <summary>
/// The other names the panels use for ColorBrush members.
/// </summary>
public static class ColorBrushExtensions
{
    public static void SetImage(this ColorBrush brush, SKBitmap image) => brush.SetImageBitmap(image);

    public static void SetIcon(this ColorBrush brush, SKBitmap image) => brush.SetImageBitmap(image);

    public static void SetBitmap(this ColorBrush brush, SKBitmap image) => brush.SetImageBitmap(image);

    public static void AddClick(this ColorBrush brush, EventHandler handler) => brush.AddClickHandler(handler);

    public static void AddSizeChanged(this ColorBrush brush, EventHandler handler) => brush.AddResizeHandler(handler);

    /// <summary>Runs the handler when the box is clicked with the right mouse button.</summary>
    public static void AddSecondaryClick(this ColorBrush brush, EventHandler handler)
    {
        ((Control)brush).MouseUp += (sender, e) =>
        {
            if (e.Button == MouseButtons.Right)
            {
                handler(sender, e);
            }
        };
    }

    public static void SetBorderVisible(this ColorBrush brush, bool value) => brush.SetBorder(value);

    public static void SetStretched(this ColorBrush brush, bool value) => brush.SetStretchToFill(value);

    public static void SetStretch(this ColorBrush brush, bool value) => brush.SetStretchToFill(value);

    public static void SetCompressed(this ColorBrush brush, bool value) => brush.SetStretchToFill(value);

    public static int GetBoxWidth(this ColorBrush brush) => brush.GetWidth();

    public static int GetImageWidth(this ColorBrush brush) => brush.GetImageBitmap()?.Width ?? 0;

    public static int GetImageHeight(this ColorBrush brush) => brush.GetImageBitmap()?.Height ?? 0;

    public static void SetColor(this ColorBrush brush, SKColor color) => brush.SetBackgroundColor(color);

    public static void SetBackground(this ColorBrush brush, SKColor color) => brush.SetBackgroundColor(color);

    public static void SetEnabled(this ColorBrush brush, bool value) => brush.SetActive(value);
}
