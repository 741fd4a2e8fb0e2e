/// <summary>
/// Pixel statistics of one layer image (shown for the selected layer): its index, size in
/// pixels and mm, the counts of lit and dark pixels, the lit area and the distinct grey values.
/// </summary>
public class JobDescriptor
{
    /// <summary>Layer index.</summary>
    public int atsy;

    /// <summary>Image width in pixels.</summary>
    public int atsu;

    /// <summary>Image height in pixels.</summary>
    public int atsv;

    /// <summary>Image width in mm.</summary>
    public float atsw;

    /// <summary>Image height in mm.</summary>
    public float atsx;

    /// <summary>Number of lit (non-zero) pixels.</summary>
    public int atsz;

    /// <summary>Number of dark (zero) pixels.</summary>
    public int attb;

    /// <summary>Lit area in mm².</summary>
    public float atta;

    /// <summary>The distinct pixel values, joined in ascending order.</summary>
    public string attc;
}
