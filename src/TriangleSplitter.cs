using System;
using System.Collections.Generic;

/// <summary>
/// Merges points that lie closer together than a tolerance.
/// </summary>
public static class TriangleSplitter
{
    /// <summary>
    /// Returns the merged points (the first point of each cluster stands for it) and, for every
    /// input point, the index of the merged point it went to.
    /// </summary>
    public static Tuple<List<Vector3>, int[]> Split(List<Vector3> points, double tolerance)
    {
        List<Vector3> merged = new List<Vector3>();
        int[] map = new int[points.Count];
        double limit = tolerance * tolerance;
        for (int i = 0; i < points.Count; i++)
        {
            int found = -1;
            for (int j = 0; j < merged.Count; j++)
            {
                double dx = points[i].X - merged[j].X;
                double dy = points[i].Y - merged[j].Y;
                double dz = points[i].Z - merged[j].Z;
                if (dx * dx + dy * dy + dz * dz <= limit)
                {
                    found = j;
                    break;
                }
            }
            if (found == -1)
            {
                found = merged.Count;
                merged.Add(points[i]);
            }
            map[i] = found;
        }
        return Tuple.Create(merged, map);
    }
}
