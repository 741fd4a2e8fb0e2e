using SkiaSharp;

/// <summary>
/// Conversions between SkiaSharp and System.Drawing bitmaps and colours for the Windows Forms controls, under the
/// names those controls use. Each forwards to GraphicsExtensions.
/// </summary>
public static class BitmapConverter
{
    /// <summary>SKBitmap to a GDI bitmap; null gives null.</summary>
    public static System.Drawing.Bitmap? ToBitmap(SKBitmap? bitmap)
    {
        return bitmap == null ? null : bitmap.ToDrawingBitmap();
    }

    public static System.Drawing.Bitmap? ToGdiBitmap(SKBitmap? bitmap)
    {
        return ToBitmap(bitmap);
    }

    public static System.Drawing.Image? ToImage(SKBitmap? bitmap)
    {
        return ToBitmap(bitmap);
    }

    public static System.Drawing.Image? ToDrawingImage(SKBitmap? bitmap)
    {
        return ToBitmap(bitmap);
    }

    /// <summary>GDI image to an SKBitmap, optionally flipped vertically; null gives null.</summary>
    public static SKBitmap? ToSKBitmap(System.Drawing.Image? image, bool flipY)
    {
        return image == null ? null : image.ImageToSkBitmap(flipY);
    }

    public static SKColor ToSKColor(System.Drawing.Color color)
    {
        return color.ToSkColor();
    }

    public static SKColor ToSkiaColor(System.Drawing.Color color)
    {
        return color.ToSkColor();
    }

    public static System.Drawing.Color ToDrawingColor(SKColor color)
    {
        return color.ToDrawingColor();
    }

    public static System.Drawing.Color ToColor(SKColor color)
    {
        return color.ToDrawingColor();
    }

    public static System.Drawing.Color ToGdiColor(SKColor color)
    {
        return color.ToDrawingColor();
    }

    /// <summary>Fills a rounded rectangle with the given corner radius, anti-aliased.</summary>
    public static void FillRoundRect(System.Drawing.Graphics graphics, System.Drawing.Brush brush, float x, float y, float width, float height, float radius)
    {
        graphics.FillRoundedRectangle(brush, x, y, width, height, radius);
    }
}
