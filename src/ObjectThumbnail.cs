using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A cached build-platform model (mesh or picture) drawn under the parts: its meshes and, once
/// finished (FinishPlacement), its outline in the XY plane for rims and previews.
/// </summary>
public sealed class ObjectThumbnail
{
    private readonly string key;
    private List<MeshModel> meshes = new List<MeshModel>();
    private List<List<DoublePoint>> outlines = new List<List<DoublePoint>>();

    public ObjectThumbnail(string key)
    {
        this.key = key;
    }

    public string GetKey() => key;

    public List<MeshModel> GetMeshes() => meshes;

    public void SetMeshes(List<MeshModel> value) => meshes = value ?? new List<MeshModel>();

    public List<List<DoublePoint>> GetOutlines() => outlines;

    /// <summary>
    /// Finishes the thumbnail after its meshes were placed: bounds are recomputed and the outline
    /// is taken again.
    /// </summary>
    public void FinishPlacement()
    {
        foreach (MeshModel mesh in meshes)
            mesh.RecalcBounds();
        UpdateMatrix();
    }

    /// <summary>
    /// Takes the outline again from the meshes as they are placed now: the convex hull of every
    /// mesh's vertices seen from above, one outline per mesh.
    /// </summary>
    public void UpdateMatrix()
    {
        List<List<DoublePoint>> result = new List<List<DoublePoint>>();
        foreach (MeshModel mesh in meshes)
        {
            Vector33[] vertices = mesh.GetTransformedVertices();
            if (vertices == null || vertices.Length < 3)
                continue;
            List<DoublePoint> hull = ConvexHull(vertices.Select(v => (x: (double)v.X, y: (double)v.Y)).ToList());
            if (hull.Count >= 3)
                result.Add(hull);
        }
        outlines = result;
    }

    /// <summary>
    /// Andrew's monotone chain; counter-clockwise, without repeating the first point.
    /// </summary>
    private static List<DoublePoint> ConvexHull(List<(double x, double y)> points)
    {
        List<(double x, double y)> sorted = points.Distinct().OrderBy(p => p.x).ThenBy(p => p.y).ToList();
        if (sorted.Count < 3)
            return sorted.Select(p => new DoublePoint(p.x, p.y)).ToList();
        (double x, double y)[] hull = new (double x, double y)[sorted.Count * 2];
        int k = 0;
        for (int i = 0; i < sorted.Count; i++)
        {
            while (k >= 2 && Cross(hull[k - 2], hull[k - 1], sorted[i]) <= 0)
                k--;
            hull[k++] = sorted[i];
        }
        for (int i = sorted.Count - 2, lower = k + 1; i >= 0; i--)
        {
            while (k >= lower && Cross(hull[k - 2], hull[k - 1], sorted[i]) <= 0)
                k--;
            hull[k++] = sorted[i];
        }
        return hull.Take(k - 1).Select(p => new DoublePoint(p.x, p.y)).ToList();
    }

    private static double Cross((double x, double y) o, (double x, double y) a, (double x, double y) b)
    {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }
}
