/*
 * Sets a clipping intersection's Z to ZSet (1) if any edge endpoint has positive Z, else ZClear
 * (-1).
 */
using FClipper2;

internal sealed class ZFillCallback
{
    public static readonly long ZClear = -1;
    public static readonly long ZSet = 1;

    public static void AssignZ(Point64 bottom1, Point64 top1, Point64 bottom2, Point64 top2, ref Point64 intersection)
    {
        if (bottom1.Z > 0 || bottom2.Z > 0 || top1.Z > 0 || top2.Z > 0)
            intersection.Z = ZSet;
        else
            intersection.Z = ZClear;
    }
}
