using System.Collections.Generic;

/// <summary>
/// Triangulation of LongPoint polygons: the points are handed to the LongVector ear clipper
/// (PolygonTriangulator) and its result is given back in LongPoint form (Points/Triangles).
/// </summary>
internal static class TriangulationBuilder
{
    /// <summary>
    /// Triangulates <paramref name="outer"/> with the <paramref name="holes"/> bridged in. The result's
    /// Points is the merged outline and Triangles index into it. The caller's arrays are left as
    /// they are (the clipper works on copies). Each point's Index travels as the vector's Occupant.
    /// </summary>
    public static TriangulationResult Triangulate(LongPoint[] outer, List<LongPoint[]> holes)
    {
        List<LongVector[]> vectorHoles = new List<LongVector[]>();
        if (holes != null)
        {
            foreach (LongPoint[] hole in holes)
            {
                vectorHoles.Add(ToVectors(hole));
            }
        }

        TriangulationResult result = PolygonTriangulator.Triangulate(ToVectors(outer), vectorHoles);

        LongVector[] merged = result.OutlineVectors ?? new LongVector[0];
        result.Points = new LongPoint[merged.Length];
        for (int i = 0; i < merged.Length; i++)
        {
            result.Points[i] = new LongPoint(merged[i].X, merged[i].Y) { Index = merged[i].Occupant };
        }

        result.Triangles = new List<RgbTriple>(result.VectorTriangles.Count);
        foreach (VoxelIndex triangle in result.VectorTriangles)
        {
            result.Triangles.Add(new RgbTriple(triangle.X, triangle.Y, triangle.Z));
        }
        return result;
    }

    /// <summary>
    /// Ear-clips <paramref name="polygon"/> (with optional holes) into triangles of its points, each
    /// point keeping its Index. Which triangles come out depends on the starting vertex, so a caller
    /// can rotate the ring and try again.
    /// </summary>
    public static List<Triangle3> Build(LongPoint[] polygon, List<LongPoint[]> holes)
    {
        TriangulationResult result = Triangulate(polygon, holes);
        List<Triangle3> triangles = new List<Triangle3>(result.Triangles.Count);
        foreach (RgbTriple t in result.Triangles)
        {
            triangles.Add(new Triangle3(result.Points[t.Red], result.Points[t.Green], result.Points[t.Blue]));
        }
        return triangles;
    }

    private static LongVector[] ToVectors(LongPoint[] points)
    {
        LongVector[] vectors = new LongVector[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            vectors[i] = new LongVector(points[i].X, points[i].Y, points[i].Index);
        }
        return vectors;
    }
}
