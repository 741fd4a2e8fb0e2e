internal sealed partial class PngImageWriter
{
    /// <summary>
    /// A writer for a layer image of the given pixel size, with the resolution taken from the pixel
    /// pitch in mm (25.4 / pitch dots per inch).
    /// </summary>
    public PngImageWriter(IntPair size, Vector2 pixelPitch, int bitsPerPixel, bool displayAlpha)
        : this(size.First, size.Second,
               pixelPitch.X > 0f ? 25.4f / pixelPitch.X : 25.4f,
               pixelPitch.Y > 0f ? 25.4f / pixelPitch.Y : 25.4f,
               bitsPerPixel, displayAlpha)
    {
    }
}
