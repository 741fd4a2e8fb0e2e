/*
 * Treats two 3D points as equal when each coordinate, scaled by 10000 and rounded with halves away
 * from zero, matches. Hashing uses the same rounding, so points that compare equal get the same
 * hash.
 */
using System;
using System.Collections.Generic;

// Vector3 Equality
internal sealed class RoundedPointComparer : IEqualityComparer<Coordinate3D>
{
    private double tolerance = 0.0001f;
    private double scale = 10000;

    public RoundedPointComparer(double tolerance = 0.0001f)
    {
        this.tolerance = tolerance;
        
    }
    public bool Equals(Coordinate3D first, Coordinate3D second)
    {
        var firstIndex = Quantize(first);
        var secondIndex = Quantize(second);
        if (firstIndex.Item1 != secondIndex.Item1) return false;
        if (firstIndex.Item2 != secondIndex.Item2) return false;
        if (firstIndex.Item3 != secondIndex.Item3) return false;
        return true;
    }

    public int GetHashCode(Coordinate3D point)
    {
        var index = Quantize(point);

        return index.Item1.GetHashCode() ^ index.Item2.GetHashCode() ^ index.Item3.GetHashCode();
    }
    
    public GridIndex Quantize(Coordinate3D point) 
    {
        // Item1 holds Z, Item2 holds X and Item3 holds Y. For example, 0.00005 scales to 0.5 and
        // rounds to 1, while 0.00004 rounds to 0.
        var x1 = (int)Math.Round(point.Z * scale, MidpointRounding.AwayFromZero);
        var x2 = (int)Math.Round(point.X * scale, MidpointRounding.AwayFromZero);
        var x3 = (int)Math.Round(point.Y * scale, MidpointRounding.AwayFromZero);
        
        GridIndex index = new GridIndex(x1, x2, x3);
        return index;
    }
}
