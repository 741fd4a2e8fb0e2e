using System.Drawing;
using SkiaSharp;

/// <summary>Window icon from a bitmap (the main form's logo).</summary>
internal static class WindowIconHelper
{
    /// <summary>The bitmap as a window icon; null when there is no bitmap.</summary>
    public static Icon ToIcon(SKBitmap bitmap)
    {
        if (bitmap == null)
            return null;
        using (Bitmap gdi = GraphicsExtensions.ToDrawingBitmap(bitmap))
        {
            return gdi == null ? null : Icon.FromHandle(gdi.GetHicon());
        }
    }
}
