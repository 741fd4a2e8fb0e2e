/*
 * Converts images and colours between System.Drawing and SkiaSharp, and fills rounded rectangles
 * with GDI+. Image conversion goes through GetPixelBytes, which locks a System.Drawing bitmap and
 * copies its rows into a packed byte array that DrawingHelpers turns into an SKBitmap. The reverse
 * direction encodes the SKBitmap as PNG and decodes it. FillRoundedRectangle gets its outline from
 * GetRoundedRect, which passes radii of half the shorter side or more to GetCapsule.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using SkiaSharp;

public static class GraphicsExtensions
{
    public static SKBitmap IconToSkBitmap(this System.Drawing.Icon icon, int size)
    {
        // The bitmap from the resized icon is disposed once its pixels have been read into a byte
        // array.
        using (var bitmap = new Icon(icon, new Size(size, size)).ToBitmap())
            return bitmap.ImageToSkBitmap(false);
    }

    public static SKBitmap? ImageToSkBitmap(this Image image, bool flipY)
    {
        if (image == null) return null;
        // 24-bit images are first redrawn onto a 32-bit ARGB bitmap so the copied bytes have four
        // per pixel. Any other format is used as is, and an Image that is not a Bitmap throws on
        // the cast.
        if (image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
        {
            using var convertedImage = new System.Drawing.Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var graphic = Graphics.FromImage(convertedImage))
                graphic.DrawImage(image,
                    new Rectangle(0, 0, image.Width, image.Height),
                    new Rectangle(0, 0, image.Width, image.Height),
                    GraphicsUnit.Pixel);

            return DrawingHelpers.CreateBitmapFromPixels(GetPixelBytes(convertedImage, false), image.Width, image.Height, SKImageInfo.PlatformColorType);
        }
        else
        {
            return DrawingHelpers.CreateBitmapFromPixels(GetPixelBytes((System.Drawing.Bitmap)image, false), image.Width, image.Height, SKImageInfo.PlatformColorType);
        }
    }

    public static byte[] GetPixelBytes(System.Drawing.Bitmap bitmap, bool flipY)
    {
        var height = bitmap.Height;
        var width = bitmap.Width;
        var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
        // Stride includes row padding, so integer division recovers the pixel size: a 10-pixel
        // 24-bit row has stride 32, and 32 / 10 gives 3.
        var bytesPerPixel = data.Stride / width;
        var bitmapData = new byte[width * height * bytesPerPixel];
        var rowData = new byte[width * bytesPerPixel];
        for (var i = 0; i < height; i++)
        {
            // Each row is read at its stride offset, but only width * bytesPerPixel bytes are
            // kept, so the result has no padding.
            System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + data.Stride * i, rowData, 0, rowData.Length);
            Array.Copy(rowData, 0, bitmapData, i * width * bytesPerPixel, rowData.Length);
        }
        bitmap.UnlockBits(data);
        if (!flipY)
            return bitmapData;
        var bitmapData2 = new byte[width * height];
        for (var x = 0; x < width; x++)
            for (var y = 0; y < height; y++)
            {
                var index = (x * bytesPerPixel) + y * data.Stride;
                var index2 = x + y * width;
                bitmapData2[index2] = bitmapData[index];
            }
        return bitmapData2;
    }
    public static System.Drawing.Bitmap? ToDrawingBitmap(this SKBitmap skbitmap)
    {
        if (skbitmap == null) return null;
        using var ms = new MemoryStream();
        skbitmap.Encode(ms, SKEncodedImageFormat.Png, 100);
        ms.Position = 0;
        using var image = Image.FromStream(ms);
        // Image.FromStream needs its stream kept open, so the decoded image is copied into a new
        // Bitmap before the stream and image are disposed.
        return new System.Drawing.Bitmap(image);
    }
    public static SkiaSharp.SKColor ToSkColor(this System.Drawing.Color src)
    {
        // SKColor takes red, green, blue, alpha, while FromArgb takes alpha first; each channel
        // maps one to one.
        return new SkiaSharp.SKColor(src.R, src.G, src.B, src.A);
    }
    public static System.Drawing.Color ToDrawingColor(this SkiaSharp.SKColor src)
    {
        return System.Drawing.Color.FromArgb(src.Alpha, src.Red, src.Green, src.Blue);
    }

    private static GraphicsPath GetRoundedRect(this System.Drawing.Graphics graphics, System.Drawing.RectangleF baseRect, float radius)
    {
        var path = new GraphicsPath();
        if (radius <= 0.0F)
        {
            path.AddRectangle(baseRect);
            path.CloseFigure();
            return path;
        }

        // A radius of at least half the shorter side would make the corner arcs meet or overlap,
        // so a capsule is drawn instead. For a 100 by 40 rectangle, any radius of 20 or more gives
        // one.
        if (radius >= (Math.Min(baseRect.Width, baseRect.Height) / 2.0))
            return graphics.GetCapsule(baseRect);
        var diameter = radius * 2.0F;
        var sizeF = new System.Drawing.SizeF(diameter, diameter);
        var arc = new System.Drawing.RectangleF(baseRect.Location, sizeF);
        // Four quarter arcs of diameter 2 * radius are added clockwise from the top-left, with the
        // arc box moved to each corner in turn. CloseFigure supplies the straight edges.
        path.AddArc(arc, 180F, 90F);
        arc.X = baseRect.Right - diameter;
        path.AddArc(arc, 270F, 90F);
        arc.Y = baseRect.Bottom - diameter;
        path.AddArc(arc, 0F, 90F);
        arc.X = baseRect.Left;
        path.AddArc(arc, 90F, 90F);
        path.CloseFigure();

        return path;
    }

    private static GraphicsPath GetCapsule(this System.Drawing.Graphics graphics, System.Drawing.RectangleF baseRect)
    {
        System.Drawing.RectangleF arc;
        var path = new GraphicsPath();
        try
        {
            // A wide rectangle gets left and right half circles as wide as its height. A tall one
            // gets top and bottom halves as tall as its width, and a square becomes a circle.
            if (baseRect.Width > baseRect.Height)
            {
                var diameter = baseRect.Height;
                var sizeF = new System.Drawing.SizeF(diameter, diameter);
                arc = new System.Drawing.RectangleF(baseRect.Location, sizeF);
                path.AddArc(arc, 90, 180);
                arc.X = baseRect.Right - diameter;
                path.AddArc(arc, 270, 180);
            }
            else if (baseRect.Width < baseRect.Height)
            {
                var diameter = baseRect.Width;
                var sizeF = new System.Drawing.SizeF(diameter, diameter);
                arc = new System.Drawing.RectangleF(baseRect.Location, sizeF);
                path.AddArc(arc, 180, 180);
                arc.Y = baseRect.Bottom - diameter;
                path.AddArc(arc, 0, 180);
            }
            else path.AddEllipse(baseRect);
        }
        catch
        {
            // If adding the arcs throws, whatever was already added stays in the path and an
            // ellipse over the rectangle is appended.
            path.AddEllipse(baseRect);
        }
        finally
        {
            path.CloseFigure();
        }
        return path;
    }

    public static void FillRoundedRectangle(this System.Drawing.Graphics graphics, System.Drawing.Brush brush, float vx, float vy, float vwidth, float vheight, float radius)
    {
        var rect = new System.Drawing.RectangleF(vx, vy, vwidth, vheight);
        using var gp = graphics.GetRoundedRect(rect, radius);
        // The caller's smoothing mode is saved and put back, so antialiasing applies only to this
        // fill.
        var smoothingMode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        graphics.FillPath(brush, gp); graphics.SmoothingMode = smoothingMode;
    }
}
