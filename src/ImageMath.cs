using System;

/// <summary>Small raster helpers: a round stamp kernel and stamping it into a mask.</summary>
internal static class ImageMath
{
    /// <summary>
    /// A (2r x 2r) kernel, indexed [x, y], holding <paramref name="value"/> in the pixels whose
    /// centres lie within <paramref name="radius"/> of the kernel centre and 0 elsewhere.
    /// </summary>
    public static byte[,] CreateRoundKernel(int radius, byte value)
    {
        int size = Math.Max(0, 2 * radius);
        byte[,] kernel = new byte[size, size];
        double limit = (double)radius * radius;
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                double dx = x + 0.5 - radius, dy = y + 0.5 - radius;
                if (dx * dx + dy * dy <= limit)
                {
                    kernel[x, y] = value;
                }
            }
        }
        return kernel;
    }

    /// <summary>
    /// Stamps the kernel (indexed [x, y]) into the row-major mask of an image
    /// <paramref name="imageWidth"/> x <paramref name="imageHeight"/> with its corner at
    /// (<paramref name="left"/>, <paramref name="top"/>), keeping the larger value per pixel. Parts
    /// outside the image or the kernel are skipped.
    /// </summary>
    public static void StampKernel(byte[,] kernel, byte[] mask, int imageWidth, int imageHeight, int left, int top, int width, int height)
    {
        if (kernel == null || mask == null)
        {
            return;
        }
        width = Math.Min(width, kernel.GetLength(0));
        height = Math.Min(height, kernel.GetLength(1));
        for (int ky = 0; ky < height; ky++)
        {
            int y = top + ky;
            if (y < 0 || y >= imageHeight)
            {
                continue;
            }
            for (int kx = 0; kx < width; kx++)
            {
                int x = left + kx;
                if (x < 0 || x >= imageWidth)
                {
                    continue;
                }
                byte value = kernel[kx, ky];
                int offset = x + imageWidth * y;
                if (value > mask[offset])
                {
                    mask[offset] = value;
                }
            }
        }
    }
}
