/// <summary>
/// Sets an intersection point's Z to +1 if any of the four segment endpoints has a positive Z,
/// otherwise to -1.
/// </summary>
internal sealed class PointZHelper
{

    public static readonly long NegativeZ = -1L;

    public static readonly long PositiveZ = 1L;

    public static void AssignZ(FClipper2.Point64 bot1, FClipper2.Point64 top1, FClipper2.Point64 bot2, FClipper2.Point64 top2, ref FClipper2.Point64 intersectPt)
    {
        // Zero does not count as positive, so endpoints whose Z values are all zero give -1.
        if (bot1.Z > 0 || bot2.Z > 0 || top1.Z > 0 || top2.Z > 0)
        {
            intersectPt.Z = PositiveZ;
        }
        else
        {
            intersectPt.Z = NegativeZ;
        }
    }
}
