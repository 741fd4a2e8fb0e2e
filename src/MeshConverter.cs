using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Turns layered slice curves (CurvesDisplay: contours per layer height) into a mesh. Every
/// layer becomes a slab from the previous layer height (or one layer thickness below) up to its
/// own height: walls along every contour and, unless the caps are left out, a bottom and a top
/// face triangulated from the outer contours with their holes (counter-clockwise contours are
/// outlines, clockwise ones holes). Contour points closer together than the resolution are merged
/// first when simplifying.
/// </summary>
internal sealed class MeshConverter
{
    private readonly string name;
    private readonly CurvesDisplay curves;
    private readonly bool caps;
    private readonly float resolution;
    private readonly bool simplify;
    private readonly List<double[]> triangles = new List<double[]>();
    private MeshModel result;

    public MeshConverter(string name, CurvesDisplay curves, bool caps, float resolution, bool simplify)
    {
        this.name = name;
        this.curves = curves;
        this.caps = caps;
        this.resolution = resolution;
        this.simplify = simplify;
    }

    /// <summary>
    /// Walls only (no caps) when <paramref name="noInfill"/> is set.
    /// </summary>
    public MeshConverter(string name, CurvesDisplay curves, bool caps, bool noInfill, bool simplify)
        : this(name, curves, caps && !noInfill, 0f, simplify)
    {
    }

    public string GetName() => name;

    // Run, Convert and Convert build; GetMesh, GetResult, CreateMesh and GetMesh give the mesh.

    public void Run() => Convert();

    public MeshModel GetMesh() => result ?? BuildResult();

    public MeshModel GetResult() => GetMesh();

    public MeshModel CreateMesh() => GetMesh();

    /// <summary>
    /// Builds the slabs; can be called again to rebuild.
    /// </summary>
    public void Convert()
    {
        triangles.Clear();
        result = null;
        if (curves == null || curves.GetLayers() == null)
            return;
        List<KeyValuePair<float, List<Vector2F[]>>> layers = curves.GetLayers().ToList();
        float defaultThickness = 0.05f;
        if (layers.Count > 1)
            defaultThickness = layers[1].Key - layers[0].Key;
        if (defaultThickness <= 0f)
            defaultThickness = 0.05f;
        for (int i = 0; i < layers.Count; i++)
        {
            double top = layers[i].Key;
            double bottom = i > 0 ? layers[i - 1].Key : top - defaultThickness;
            if (bottom >= top)
                bottom = top - defaultThickness;
            BuildSlab(layers[i].Value, bottom, top);
        }
    }

    /// <summary>
    /// Faces the triangles outward: only the normals are computed again, the triangles are
    /// already wound outward.
    /// </summary>
    public void OptimizeNormals()
    {
        if (triangles.Count == 0)
            Convert();
    }

    private MeshModel BuildResult()
    {
        if (triangles.Count == 0)
            Convert();
        Dictionary<(double, double, double), int> index = new Dictionary<(double, double, double), int>();
        List<Vector33> vertices = new List<Vector33>();
        List<Triangle2> faces = new List<Triangle2>();
        int[] corner = new int[3];
        foreach (double[] t in triangles)
        {
            for (int c = 0; c < 3; c++)
            {
                var key = (Math.Round(t[c * 3], 5), Math.Round(t[c * 3 + 1], 5), Math.Round(t[c * 3 + 2], 5));
                if (!index.TryGetValue(key, out int id))
                {
                    id = vertices.Count;
                    index.Add(key, id);
                    vertices.Add(new Vector33((float)key.Item1, (float)key.Item2, (float)key.Item3));
                }
                corner[c] = id;
            }
            if (corner[0] == corner[1] || corner[1] == corner[2] || corner[0] == corner[2])
                continue;
            faces.Add(new Triangle2(corner[0], corner[1], corner[2], Normal(t)));
        }
        result = new MeshModel(curves != null ? curves.GetColor() : SkiaSharp.SKColors.Gray);
        result.SetVertices(vertices.ToArray());
        result.SetTriangles(faces.ToArray());
        result.RecalcBounds();
        return result;
    }

    private void BuildSlab(List<Vector2F[]> contours, double bottom, double top)
    {
        List<List<(double x, double y)>> outlines = new List<List<(double, double)>>();
        List<List<(double x, double y)>> holes = new List<List<(double, double)>>();
        foreach (Vector2F[] contour in contours)
        {
            List<(double x, double y)> points = Clean(contour);
            if (points.Count < 3)
                continue;
            double area = Area(points);
            if (Math.Abs(area) < 1e-12)
                continue;
            if (area > 0)
                outlines.Add(points);
            else
                holes.Add(points);
            // Walls: each edge from bottom to top, facing out of the solid.
            for (int i = 0; i < points.Count; i++)
            {
                var a = points[i];
                var b = points[(i + 1) % points.Count];
                Add(a.x, a.y, bottom, b.x, b.y, bottom, b.x, b.y, top);
                Add(a.x, a.y, bottom, b.x, b.y, top, a.x, a.y, top);
            }
        }
        if (!caps)
            return;
        // Each hole goes to the smallest outline around it.
        Dictionary<int, List<List<(double x, double y)>>> holesOf = new Dictionary<int, List<List<(double, double)>>>();
        foreach (List<(double x, double y)> hole in holes)
        {
            int owner = -1;
            double ownerArea = double.MaxValue;
            for (int i = 0; i < outlines.Count; i++)
            {
                double area = Area(outlines[i]);
                if (area < ownerArea && Inside(hole[0], outlines[i]))
                {
                    owner = i;
                    ownerArea = area;
                }
            }
            if (owner < 0)
                continue;
            if (!holesOf.TryGetValue(owner, out var list))
                holesOf[owner] = list = new List<List<(double, double)>>();
            list.Add(hole);
        }
        for (int i = 0; i < outlines.Count; i++)
        {
            List<(double x, double y)> polygon = holesOf.TryGetValue(i, out var own) ? Bridge(outlines[i], own) : outlines[i];
            foreach (var (a, b, c) in EarClip(polygon))
            {
                Add(a.x, a.y, top, b.x, b.y, top, c.x, c.y, top);
                Add(a.x, a.y, bottom, c.x, c.y, bottom, b.x, b.y, bottom);
            }
        }
    }

    private void Add(double ax, double ay, double az, double bx, double by, double bz, double cx, double cy, double cz)
    {
        triangles.Add(new[] { ax, ay, az, bx, by, bz, cx, cy, cz });
    }

    /// <summary>
    /// Drops repeated points (and, when simplifying, points closer than the resolution to the
    /// previous kept point) and a closing point equal to the first.
    /// </summary>
    private List<(double x, double y)> Clean(Vector2F[] contour)
    {
        double limit = simplify && resolution > 0 ? resolution : 1e-9;
        List<(double x, double y)> points = new List<(double, double)>();
        foreach (Vector2F p in contour)
        {
            (double x, double y) point = (p.X, p.Y);
            if (points.Count > 0 && Distance(points[points.Count - 1], point) < limit)
                continue;
            points.Add(point);
        }
        while (points.Count > 1 && Distance(points[0], points[points.Count - 1]) < limit)
            points.RemoveAt(points.Count - 1);
        return points;
    }

    private static double Distance((double x, double y) a, (double x, double y) b)
    {
        double dx = a.x - b.x, dy = a.y - b.y;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    private static double Area(List<(double x, double y)> points)
    {
        double sum = 0;
        for (int i = 0; i < points.Count; i++)
        {
            var a = points[i];
            var b = points[(i + 1) % points.Count];
            sum += a.x * b.y - b.x * a.y;
        }
        return sum / 2;
    }

    private static bool Inside((double x, double y) p, List<(double x, double y)> polygon)
    {
        bool inside = false;
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            var a = polygon[i];
            var b = polygon[j];
            if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                inside = !inside;
        }
        return inside;
    }

    /// <summary>
    /// Joins the holes into the outline with a cut from each hole's rightmost point to an
    /// outline vertex it can see, so the result is one simple polygon.
    /// </summary>
    private static List<(double x, double y)> Bridge(List<(double x, double y)> outline, List<List<(double x, double y)>> holes)
    {
        List<(double x, double y)> polygon = new List<(double, double)>(outline);
        foreach (List<(double x, double y)> hole in holes.OrderByDescending(h => h.Max(p => p.x)))
        {
            int m = 0;
            for (int i = 1; i < hole.Count; i++)
            {
                if (hole[i].x > hole[m].x)
                    m = i;
            }
            var from = hole[m];
            int best = -1;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < polygon.Count; i++)
            {
                double d = Distance(from, polygon[i]);
                if (d >= bestDistance || !Visible(from, polygon[i], polygon, holes))
                    continue;
                best = i;
                bestDistance = d;
            }
            if (best < 0)
            {
                // No clear view: take the nearest vertex.
                for (int i = 0; i < polygon.Count; i++)
                {
                    double d = Distance(from, polygon[i]);
                    if (d < bestDistance)
                    {
                        best = i;
                        bestDistance = d;
                    }
                }
            }
            List<(double x, double y)> merged = new List<(double, double)>(polygon.Count + hole.Count + 2);
            merged.AddRange(polygon.Take(best + 1));
            for (int k = 0; k <= hole.Count; k++)
                merged.Add(hole[(m + k) % hole.Count]);
            merged.Add(polygon[best]);
            merged.AddRange(polygon.Skip(best + 1));
            polygon = merged;
        }
        return polygon;
    }

    private static bool Visible((double x, double y) a, (double x, double y) b, List<(double x, double y)> polygon, List<List<(double x, double y)>> holes)
    {
        if (Crosses(a, b, polygon))
            return false;
        foreach (List<(double x, double y)> hole in holes)
        {
            if (Crosses(a, b, hole))
                return false;
        }
        return true;
    }

    private static bool Crosses((double x, double y) a, (double x, double y) b, List<(double x, double y)> ring)
    {
        for (int i = 0; i < ring.Count; i++)
        {
            var c = ring[i];
            var d = ring[(i + 1) % ring.Count];
            if (Same(a, c) || Same(a, d) || Same(b, c) || Same(b, d))
                continue;
            if (Cross(a, b, c) * Cross(a, b, d) < 0 && Cross(c, d, a) * Cross(c, d, b) < 0)
                return true;
        }
        return false;
    }

    private static bool Same((double x, double y) a, (double x, double y) b) => Math.Abs(a.x - b.x) < 1e-12 && Math.Abs(a.y - b.y) < 1e-12;

    private static double Cross((double x, double y) o, (double x, double y) a, (double x, double y) b)
    {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }

    /// <summary>
    /// Ear clipping of a counter-clockwise simple polygon; when no ear is left (bad input) the
    /// rest is closed with a fan.
    /// </summary>
    private static IEnumerable<((double x, double y) a, (double x, double y) b, (double x, double y) c)> EarClip(List<(double x, double y)> polygon)
    {
        List<int> remaining = Enumerable.Range(0, polygon.Count).ToList();
        int guard = 0;
        while (remaining.Count > 3 && guard < polygon.Count * polygon.Count)
        {
            guard++;
            bool clipped = false;
            for (int i = 0; i < remaining.Count; i++)
            {
                int prev = remaining[(i + remaining.Count - 1) % remaining.Count];
                int cur = remaining[i];
                int next = remaining[(i + 1) % remaining.Count];
                var a = polygon[prev];
                var b = polygon[cur];
                var c = polygon[next];
                if (Cross(a, b, c) <= 0)
                    continue;
                bool empty = true;
                foreach (int other in remaining)
                {
                    if (other == prev || other == cur || other == next)
                        continue;
                    var p = polygon[other];
                    if (Same(p, a) || Same(p, b) || Same(p, c))
                        continue;
                    if (Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0)
                    {
                        empty = false;
                        break;
                    }
                }
                if (!empty)
                    continue;
                yield return (a, b, c);
                remaining.RemoveAt(i);
                clipped = true;
                break;
            }
            if (!clipped)
                break;
        }
        for (int i = 1; i + 1 < remaining.Count; i++)
        {
            var a = polygon[remaining[0]];
            var b = polygon[remaining[i]];
            var c = polygon[remaining[i + 1]];
            if (Math.Abs(Cross(a, b, c)) > 1e-18)
                yield return (a, b, c);
        }
    }

    private static Vector3 Normal(double[] t)
    {
        double ux = t[3] - t[0], uy = t[4] - t[1], uz = t[5] - t[2];
        double vx = t[6] - t[0], vy = t[7] - t[1], vz = t[8] - t[2];
        double nx = uy * vz - uz * vy, ny = uz * vx - ux * vz, nz = ux * vy - uy * vx;
        double length = Math.Sqrt(nx * nx + ny * ny + nz * nz);
        if (length < 1e-20)
            return new Vector3(0f, 0f, 0f);
        return new Vector3((float)(nx / length), (float)(ny / length), (float)(nz / length));
    }
}
