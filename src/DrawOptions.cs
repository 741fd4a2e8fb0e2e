/// <summary>
/// Printability settings for one model draw: the low and high printability colours, seven profile parameters
/// and the profile colour the model shader takes. A null DrawOptions? leaves the shader's printability inputs unset.
/// </summary>
public struct DrawOptions
{
    /// <summary>Printability low colour (RGB, 0..1).</summary>
    public Vector33 LowColor;

    /// <summary>Printability high colour (RGB, 0..1).</summary>
    public Vector33 HighColor;

    /// <summary>Profile parameters 1 to 7.</summary>
    public float ProfileParam1;
    public float ProfileParam2;
    public float ProfileParam3;
    public float ProfileParam4;
    public float ProfileParam5;
    public float ProfileParam6;
    public float ProfileParam7;

    /// <summary>Profile colour (RGB, 0..1).</summary>
    public Vector33 ProfileColor;
}
