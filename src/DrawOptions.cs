/// <summary>
/// Printability settings for one model draw: the low and high printability colours, seven profile parameters
/// and the profile colour the model shader takes. A null DrawOptions? leaves the shader's printability inputs unset.
/// </summary>
public struct DrawOptions
{
    /// <summary>Printability low colour (RGB, 0..1).</summary>
    public Vector33 aeeg;

    /// <summary>Printability high colour (RGB, 0..1).</summary>
    public Vector33 aeeh;

    /// <summary>Profile parameters 1 to 7.</summary>
    public float aedy;
    public float aedz;
    public float aeea;
    public float aeeb;
    public float aeec;
    public float aeed;
    public float aeee;

    /// <summary>Profile colour (RGB, 0..1).</summary>
    public Vector33 aeef;
}
