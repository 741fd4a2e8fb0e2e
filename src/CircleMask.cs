/*
 * Rasterizes circles into byte buffers in two ways and combines circular masks into a
 * single-byte-per-pixel buffer. PlotCircleOctants walks one octant with an integer midpoint rule
 * and mirrors each point eight ways, writing through SetPixel, which drops any point outside the
 * image. CreateCircleMask instead has SkiaSharp draw a filled, non-antialiased circle and turns
 * its nonzero pixels into a square mask. MergeMask then stamps such a mask at an offset, keeping
 * the larger byte at each position.
 */
using SkiaSharp;

/// <summary>
/// Draws circles into pixel buffers and merges circular masks.
/// </summary>
internal sealed class CircleMask
{
    /// <summary>
    /// Starts at (radius, 0) and raises y each step, lowering x only when the decision value turns
    /// positive, until x &lt; y. Radius 3: decision -2 plots (3,0); becomes 1, plots (3,1); x drops
    /// to 2, decision 2, plots (2,2); x drops to 1 and the loop ends.
    /// </summary>
    public static void PlotCircleOctants(int width, int height, byte[] buffer, int stride, int bytesPerPixel, int centerX, int centerY, int radius, bool fill, byte value)
    {
        int x = radius;
        int y = 0;
        int decision = 1 - x;
        while (x >= y)
        {
            SetPixel(width, height, x + centerX, y + centerY, bytesPerPixel, stride, buffer, value);
            SetPixel(width, height, y + centerX, x + centerY, bytesPerPixel, stride, buffer, value);
            SetPixel(width, height, -x + centerX, y + centerY, bytesPerPixel, stride, buffer, value);
            SetPixel(width, height, -y + centerX, x + centerY, bytesPerPixel, stride, buffer, value);
            SetPixel(width, height, -x + centerX, -y + centerY, bytesPerPixel, stride, buffer, value);
            SetPixel(width, height, -y + centerX, -x + centerY, bytesPerPixel, stride, buffer, value);
            SetPixel(width, height, x + centerX, -y + centerY, bytesPerPixel, stride, buffer, value);
            SetPixel(width, height, y + centerX, -x + centerY, bytesPerPixel, stride, buffer, value);
            if (fill)
            {
                // Fill draws spans from the centre line out to x along rows ±y and columns ±y, so
                // the four quadrants are covered together.
                for (int i = x; i >= 0; i--)
                {
                    SetPixel(width, height, i + centerX, y + centerY, bytesPerPixel, stride, buffer, value);
                    SetPixel(width, height, y + centerX, i + centerY, bytesPerPixel, stride, buffer, value);
                    SetPixel(width, height, -i + centerX, y + centerY, bytesPerPixel, stride, buffer, value);
                    SetPixel(width, height, -y + centerX, i + centerY, bytesPerPixel, stride, buffer, value);
                    SetPixel(width, height, -i + centerX, -y + centerY, bytesPerPixel, stride, buffer, value);
                    SetPixel(width, height, -y + centerX, -i + centerY, bytesPerPixel, stride, buffer, value);
                    SetPixel(width, height, i + centerX, -y + centerY, bytesPerPixel, stride, buffer, value);
                    SetPixel(width, height, y + centerX, -i + centerY, bytesPerPixel, stride, buffer, value);
                }
            }
            y++;
            if (decision <= 0)
            {
                decision += 2 * y + 1;
            }
            else
            {
                x--;
                decision += 2 * (y - x) + 1;
            }
        }
    }

    public static byte[,] CreateCircleMask(int radius, byte value)
    {
        // A negative radius is mirrored to its absolute value, and zero yields an empty 0×0 mask.
        if (radius < 0)
            radius *= -1;
        if (radius == 0)
            return new byte[0, 0];

        byte[,] mask = new byte[2 * radius, 2 * radius];
        int width = 2 * radius;
        int height = 2 * radius;
        byte[] pixels;
        using (SKBitmap bitmap = new SKBitmap(width, height, false))
        {
            using (SKCanvas canvas = new SKCanvas(bitmap))
            using (SKPaint paint = new SKPaint())
            {
                paint.IsAntialias = false;
                canvas.Clear(SKColors.Black);
                paint.Color = SKColors.White;
                canvas.DrawCircle((float)radius, (float)radius, (float)radius, paint);
            }
            // The indexing below reads one byte per pixel with rows packed at the bitmap width, so
            // the returned array must have that layout.
            pixels = BitmapHelpers.GetPixelBytes(bitmap, true);
        }

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // The mask is indexed [x, y], column first, and pixels left black stay 0.
                if (pixels[x + y * width] > 0)
                    mask[x, y] = value;
            }
        }
        return mask;
    }

    public static void MergeMask(byte[,] mask, byte[] buffer, int width, int height, int left, int top, int maskWidth, int maskHeight)
    {
        if (mask.Length == 0)
            return;

        // Clipping is decided once for the whole mask; a mask that ends exactly on the right or
        // bottom edge also turns the per-pixel checks on, which only costs time.
        bool needsClipping = false;
        if (left < 0 || left + maskWidth >= width)
            needsClipping = true;
        if (top < 0 || top + maskHeight >= height)
            needsClipping = true;

        for (int my = 0; my < maskHeight; my++)
        {
            for (int mx = 0; mx < maskWidth; mx++)
            {
                int x = left + mx;
                int y = top + my;
                if (!needsClipping || x < width && x >= 0 && y < height && y >= 0)
                {
                    // The buffer holds one byte per pixel in rows of exactly width bytes.
                    int index = width * y + x;
                    // Values are only raised, so overlapping masks keep the higher value.
                    if (buffer[index] < mask[mx, my])
                        buffer[index] = mask[mx, my];
                }
            }
        }
    }

    public static void SetPixel(int width, int height, int x, int y, int bytesPerPixel, int stride, byte[] buffer, byte value)
    {
        // The row offset multiplies stride by bytesPerPixel, so stride is counted in pixels, and
        // only the first byte of a pixel is written.
        int index = x * bytesPerPixel + bytesPerPixel * stride * y;
        // The index is computed first but used only after this check, so out-of-range points are
        // skipped silently.
        if (x >= width || x < 0 || y >= height || y < 0)
            return;
        buffer[index] = value;
    }
}
