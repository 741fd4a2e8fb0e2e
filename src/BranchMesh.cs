using SkiaSharp;

/// <summary>
/// A branch of the branch-tree support: the triangle from a point low on the pillar (start) out to
/// the neighbour (end) and back to the pillar top (corner), given the thickness on each side of the
/// triangle's plane. Six vertices, eight triangles.
/// </summary>
internal sealed class BranchMesh : Mesh
{
    public BranchMesh(SKColor color, Vector3 start, Vector3 end, Vector3 corner, float thickness)
        : base(AppSettings.CreateBuffer(8), color)
    {
        Vector3 u = new Vector3(end.X - start.X, end.Y - start.Y, end.Z - start.Z);
        Vector3 v = new Vector3(corner.X - start.X, corner.Y - start.Y, corner.Z - start.Z);
        Vector3 n = new Vector3(u.Y * v.Z - u.Z * v.Y, u.Z * v.X - u.X * v.Z, u.X * v.Y - u.Y * v.X);
        float len = (float)System.Math.Sqrt(n.X * n.X + n.Y * n.Y + n.Z * n.Z);
        // A degenerate triangle (the three points on one line) is given a vertical plane.
        n = len > 1e-9f ? new Vector3(n.X / len, n.Y / len, n.Z / len) : new Vector3(1f, 0f, 0f);
        Vector3 o = new Vector3(n.X * thickness, n.Y * thickness, n.Z * thickness);
        Vector3[] p = new Vector3[]
        {
            new Vector3(start.X + o.X, start.Y + o.Y, start.Z + o.Z),
            new Vector3(end.X + o.X, end.Y + o.Y, end.Z + o.Z),
            new Vector3(corner.X + o.X, corner.Y + o.Y, corner.Z + o.Z),
            new Vector3(start.X - o.X, start.Y - o.Y, start.Z - o.Z),
            new Vector3(end.X - o.X, end.Y - o.Y, end.Z - o.Z),
            new Vector3(corner.X - o.X, corner.Y - o.Y, corner.Z - o.Z),
        };
        int[,] idx = { { 0, 1, 2 }, { 3, 5, 4 }, { 0, 3, 4 }, { 0, 4, 1 }, { 1, 4, 5 }, { 1, 5, 2 }, { 2, 5, 3 }, { 2, 3, 0 } };
        Triangle2[] tris = new Triangle2[8];
        for (int i = 0; i < 8; i++)
        {
            Vector3 a = p[idx[i, 0]], b = p[idx[i, 1]], c = p[idx[i, 2]];
            float ux = b.X - a.X, uy = b.Y - a.Y, uz = b.Z - a.Z, vx = c.X - a.X, vy = c.Y - a.Y, vz = c.Z - a.Z;
            Vector3 fn = new Vector3(uy * vz - uz * vy, uz * vx - ux * vz, ux * vy - uy * vx);
            float fl = (float)System.Math.Sqrt(fn.X * fn.X + fn.Y * fn.Y + fn.Z * fn.Z);
            if (fl > 1e-12f)
            {
                fn = new Vector3(fn.X / fl, fn.Y / fl, fn.Z / fl);
            }
            tris[i] = new Triangle2(idx[i, 0], idx[i, 1], idx[i, 2], fn);
        }
        SetVertices(p);
        SetTriangles(tris);
        Vector3 min = p[0], max = p[0];
        foreach (Vector3 q in p)
        {
            min = new Vector3(System.Math.Min(min.X, q.X), System.Math.Min(min.Y, q.Y), System.Math.Min(min.Z, q.Z));
            max = new Vector3(System.Math.Max(max.X, q.X), System.Math.Max(max.Y, q.Y), System.Math.Max(max.Z, q.Z));
        }
        SetBounds(new BoundingBox(min, max));
    }
}
