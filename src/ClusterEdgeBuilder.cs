using System;
using System.Collections.Generic;

/// <summary>
/// Joins support feet with as little connector length as possible: the edges of the minimum
/// spanning tree of the points, measured in the XY plane.
/// </summary>
public static class ClusterEdgeBuilder
{
    /// <summary>
    /// Prim's algorithm; n points give n - 1 edges (none for fewer than two points).
    /// </summary>
    public static List<PointPair> BuildClusterEdges(List<Vector3> points)
    {
        List<PointPair> edges = new List<PointPair>();
        int count = points?.Count ?? 0;
        if (count < 2)
            return edges;
        bool[] inTree = new bool[count];
        float[] best = new float[count];
        int[] parent = new int[count];
        for (int i = 0; i < count; i++)
        {
            best[i] = float.MaxValue;
            parent[i] = -1;
        }
        best[0] = 0f;
        for (int step = 0; step < count; step++)
        {
            int next = -1;
            for (int i = 0; i < count; i++)
            {
                if (!inTree[i] && (next == -1 || best[i] < best[next]))
                    next = i;
            }
            inTree[next] = true;
            if (parent[next] >= 0)
                edges.Add(new PointPair(points[parent[next]], points[next]));
            for (int i = 0; i < count; i++)
            {
                if (inTree[i])
                    continue;
                float dx = points[i].X - points[next].X;
                float dy = points[i].Y - points[next].Y;
                float distance = (float)Math.Sqrt(dx * dx + dy * dy);
                if (distance < best[i])
                {
                    best[i] = distance;
                    parent[i] = next;
                }
            }
        }
        return edges;
    }
}
