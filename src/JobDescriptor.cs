/// <summary>
/// Pixel statistics of one layer image (shown for the selected layer): its index, size in
/// pixels and mm, the counts of lit and dark pixels, the lit area and the distinct grey values.
/// </summary>
public class JobDescriptor
{
    /// <summary>Layer index.</summary>
    public int LayerIndex;

    /// <summary>Image width in pixels.</summary>
    public int WidthPixels;

    /// <summary>Image height in pixels.</summary>
    public int HeightPixels;

    /// <summary>Image width in mm.</summary>
    public float WidthMm;

    /// <summary>Image height in mm.</summary>
    public float HeightMm;

    /// <summary>Number of lit (non-zero) pixels.</summary>
    public int LitPixelCount;

    /// <summary>Number of dark (zero) pixels.</summary>
    public int DarkPixelCount;

    /// <summary>Lit area in mm².</summary>
    public float LitArea;

    /// <summary>The distinct pixel values, joined in ascending order.</summary>
    public string PixelValues;
}
