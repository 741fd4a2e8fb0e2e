/// <summary>
/// Helpers for raw 8-bit layer images (one byte per pixel, as RenderSliceBytes returns them).
/// </summary>
internal static class ImageCodec
{
    /// <summary>
    /// Turns an anti-aliased layer image into a two-level one in place: pixels below half
    /// intensity become 0 (background) and the rest 255 (lit), so region finders that test for
    /// non-zero pixels do not join regions through faint edge pixels.
    /// </summary>
    public static void Prepare(byte[] pixels)
    {
        if (pixels == null)
        {
            return;
        }
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = pixels[i] < 128 ? (byte)0 : (byte)255;
        }
    }
}
