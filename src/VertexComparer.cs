/*
 * Treats two vertices as equal when their coordinates round to the same point of a grid with the
 * given spacing, and hashes that rounded point so matching vertices land in the same hash bucket.
 */
using System.Collections.Generic;

// ========================================================================================
internal sealed class VertexComparer : IEqualityComparer<Vector33>
{
    // ========================================================================================
    float fPrecision = 0.0001f;
    int iPrecision = 10000;

    public VertexComparer(float precision = 0.0001f)
    {
        fPrecision = precision;
        // The grid scale is the reciprocal of the precision, e.g. 0.0001 gives 10000.
        iPrecision = (int)System.Math.Round(1 / precision);
    }

    public bool Equals(Vector33 a, Vector33 b)
    {
        IntTriple edge1 = Quantize(a);
        IntTriple edge2 = Quantize(b);
        if (edge1.X == edge2.X &&
            edge1.Y == edge2.Y &&
            edge1.Z == edge2.Z) return true;
        return false;
    }

    public int GetHashCode(Vector33 a)
    {
        var edge = Quantize(a);
        // Equal vertices give equal quantized triples, so their XOR hashes match as a comparer
        // requires.
        return (edge.X.GetHashCode() ^ edge.Y.GetHashCode() ^ edge.Z.GetHashCode());
    }

    public IntTriple Quantize(Vector33 a)
    {
        // Scaled and rounded half away from zero, e.g. precision 0.5 (scale 2) sends 0.25 to 0.5
        // and then to 1; values too large for decimal or int make the conversion throw
        // OverflowException.
        int a_x = (int)System.Math.Round((decimal)(a.X * iPrecision), System.MidpointRounding.AwayFromZero);
        int a_y = (int)System.Math.Round((decimal)(a.Y * iPrecision), System.MidpointRounding.AwayFromZero);
        int a_z = (int)System.Math.Round((decimal)(a.Z * iPrecision), System.MidpointRounding.AwayFromZero);

        return new IntTriple(a_x, a_y, a_z);
    }
    //========================================================================================
}
