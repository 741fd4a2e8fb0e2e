/// <summary>
/// A band along Z covering an item and a support point, with the support's height above the item's
/// top kept as Overhang.
/// </summary>
public sealed class ValueBand
{
    public IIdentifiedItem Position;
    public float Length;
    public float A;
    public Vector3 Support;
    public float LongestPart;
    public float Overhang;

    public ValueBand(IIdentifiedItem a, float d, Vector3 o, float t, float aht)
    {
        Length = d;
        Position = a;
        Support = o;
        A = t;
        LongestPart = aht;
        // Overhang stays 0 unless the support point lies above the item's top.
        if (o.Z > a.Max.Z)
        {
            Overhang = o.Z - a.Max.Z;
        }
    }

    /// <summary>
    /// Strict test between the item's Min.Z and its Max.Z plus LongestPart. Both bounds are
    /// excluded.
    /// </summary>
    public bool Contains(float a)
    {
        float p = Position.Max.Z + LongestPart;
        float g = Position.Min.Z;
        if (a < p)
        {
            if (a > g)
            {
                return true;
            }
        }

        return false;
    }

    // The other names SupportLatticeSplitter uses for these fields.
    public IIdentifiedItem Pillar => Position;

    public float Distance => Length;

    public float Angle => A;

    /// <summary>The support point, by reference so callers can lower its height in place.</summary>
    public ref Vector3 SupportPoint => ref Support;

    public float Thickness => LongestPart;
}
