using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One closed outline of a slice layer, in millimetres (Point2D version, used by curve groups,
/// raster layers, support analysis and the contour tracer). Callers reach the same values under
/// several names (members that only forward to another one). Constructor order:
/// (points, z, kind, hole, layer index, support/closed, part id, group id, thickness).
/// </summary>
public partial class Contour
{
    private List<Point2D> points;
    private List<Vector33> normals;
    private List<Contour> holes = new List<Contour>();
    private List<Contour> below = new List<Contour>();
    private List<Contour> above = new List<Contour>();
    private Guid groupId;
    private float thickness;
    private bool merged;

    // flags of the support analysis (SupportGenerator2)
    private bool reached;
    private bool hasSupport;
    private bool needsSupport;
    private bool clustered;
    private bool grouped;
    private bool collected;

    /// <summary>Hole flag (fourth constructor argument).</summary>
    public bool holeFlag;

    /// <summary>Support / closed flag (sixth constructor argument); FromPathClosed writes it by ref.</summary>
    public bool supportFlag;

    public Contour(List<Point2D> points, double z, int kind, bool isHole, int layerIndex, bool isSupport, Guid partId, Guid groupId, float thickness)
    {
        this.points = points ?? new List<Point2D>();
        Z = z;
        homeLayer = kind;
        holeFlag = isHole;
        layerId = layerIndex;
        supportFlag = isSupport;
        PartGuid = partId;
        this.groupId = groupId;
        this.thickness = thickness;
    }

    // ---- stored values ----

    public List<Point2D> Points
    {
        get => points;
        set => points = value ?? new List<Point2D>();
    }

    /// <summary>Z of the layer.</summary>
    public double Z { get; set; }

    /// <summary>Type of the outline (the slicer's number).</summary>
    public int homeLayer { get; set; }

    /// <summary>Index of the slice layer.</summary>
    public int layerId { get; set; }

    /// <summary>Model (part) the outline belongs to.</summary>
    public Guid PartGuid { get; set; }

    /// <summary>Inner outlines of this outline (contour tracer).</summary>
    public List<Contour> Holes => holes;

    // ---- the same values under other names ----

    public List<Point2D> coordinates => points;
    public List<Point2D> PointList => points;
    public List<Point2D> Outline => points;
    public List<Point2D> Path => points;
    public double height => Z;
    public double Height => Z;
    public int SliceIndex => layerId;
    public Guid guid => PartGuid;
    public Guid PartId => PartGuid;
    public bool IsHole => holeFlag;
    public bool IsSupport => supportFlag;

    public Guid GetGroupId() => groupId;
    public Guid GetPriority() => groupId;
    public Guid GetMaterialId() => groupId;
    public float GetThickness() => thickness;
    public float GetSliceType() => thickness;
    public float Thickness() => thickness;

    public bool IsOuter() => !holeFlag;

    /// <summary>True for an outline made by joining others (set by the operation that joined them).</summary>
    public bool IsMerged() => merged;
    public void SetMerged(bool value) => merged = value;

    /// <summary>Part outlines matter (are kept first); support outlines do not.</summary>
    public bool IsImportant() => !supportFlag;

    /// <summary>Support outlines: drawn in the second colour set and not used as obstacles.</summary>
    public bool IsSupportOutline() => supportFlag;
    public bool IsSupportContour() => supportFlag;

    // ---- bounds and measures ----

    public Point2D MinPoint
    {
        get
        {
            if (points.Count == 0) return new Point2D(0.0, 0.0);
            return new Point2D(points.Min(p => p.X), points.Min(p => p.Y));
        }
    }

    public Point2D MaxPoint
    {
        get
        {
            if (points.Count == 0) return new Point2D(0.0, 0.0);
            return new Point2D(points.Max(p => p.X), points.Max(p => p.Y));
        }
    }

    public Point2D Min => MinPoint;
    public Point2D Max => MaxPoint;
    public Point2D BoundsMin => MinPoint;
    public Point2D BoundsMax => MaxPoint;

    /// <summary>Signed area (shoelace), positive for counter-clockwise outlines.</summary>
    public double SignedArea()
    {
        double sum = 0.0;
        for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
        {
            sum += (points[j].X * points[i].Y) - (points[i].X * points[j].Y);
        }
        return sum / 2.0;
    }

    /// <summary>Unsigned area in mm².</summary>
    public double Area() => Math.Abs(SignedArea());
    public double GetArea() => Area();

    /// <summary>Volume of the outline's slab (area × thickness) in cm³.</summary>
    public double ink() => Area() * Math.Abs(thickness) / 1000.0;

    /// <summary>Length of the closed outline.</summary>
    public double Circumference()
    {
        double length = 0.0;
        for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
        {
            double dx = points[i].X - points[j].X;
            double dy = points[i].Y - points[j].Y;
            length += Math.Sqrt(dx * dx + dy * dy);
        }
        return points.Count < 2 ? 0.0 : length;
    }

    /// <summary>Area in mm² (the cup minimum size it is held against is an area).</summary>
    public double GetInkLength() => Area();

    /// <summary>Area centroid (the point average for a degenerate outline).</summary>
    public Point2D Centroid()
    {
        double a = SignedArea();
        if (points.Count == 0) return new Point2D(0.0, 0.0);
        if (Math.Abs(a) < 1e-12) return GetCenter();
        double cx = 0.0, cy = 0.0;
        for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
        {
            double f = (points[j].X * points[i].Y) - (points[i].X * points[j].Y);
            cx += (points[j].X + points[i].X) * f;
            cy += (points[j].Y + points[i].Y) * f;
        }
        return new Point2D(cx / (6.0 * a), cy / (6.0 * a));
    }

    /// <summary>Middle of the bounding box.</summary>
    public Point2D GetCenter()
    {
        Point2D min = MinPoint, max = MaxPoint;
        return new Point2D((min.X + max.X) / 2.0, (min.Y + max.Y) / 2.0);
    }

    /// <summary>Points as float vectors.</summary>
    public List<Vector2> GetPoints() => points.Select(p => new Vector2((float)p.X, (float)p.Y)).ToList();

    /// <summary>Points at the outline's Z, each multiplied by the matrix.</summary>
    public List<Vector3> GetTransformedPoints(ref Matrix4 transform)
    {
        List<Vector3> result = new List<Vector3>(points.Count);
        foreach (Point2D p in points)
        {
            result.Add(Vector3.TransformPosition(new Vector3((float)p.X, (float)p.Y, (float)Z), transform));
        }
        return result;
    }

    /// <summary>Surface normals per point, or null when none were kept.</summary>
    public List<Vector33> Normals() => normals;

    public void SetNormals(List<Vector33> value) => normals = value;

    /// <summary>True when the point lies on an edge of the outline (within 1e-6 mm).</summary>
    public bool IsOnBoundary(Point2D point)
    {
        for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
        {
            double ax = points[j].X, ay = points[j].Y, bx = points[i].X, by = points[i].Y;
            double cross = (bx - ax) * (point.Y - ay) - (by - ay) * (point.X - ax);
            double len = Math.Sqrt((bx - ax) * (bx - ax) + (by - ay) * (by - ay));
            if (len == 0.0)
            {
                if (Math.Abs(point.X - ax) < 1e-6 && Math.Abs(point.Y - ay) < 1e-6) return true;
                continue;
            }
            if (Math.Abs(cross) / len > 1e-6) continue;
            double dot = (point.X - ax) * (bx - ax) + (point.Y - ay) * (by - ay);
            if (dot >= -1e-12 && dot <= len * len + 1e-12) return true;
        }
        return false;
    }

    /// <summary>Bounding boxes touch.</summary>
    public bool IsNear(Contour other)
    {
        Point2D aMin = MinPoint, aMax = MaxPoint, bMin = other.MinPoint, bMax = other.MaxPoint;
        return !(bMax.X < aMin.X || bMin.X > aMax.X || bMax.Y < aMin.Y || bMin.Y > aMax.Y);
    }

    /// <summary>Connected: the bounding boxes touch.</summary>
    public bool IsConnectedTo(Contour other) => other != null && IsNear(other);

    /// <summary>A copy with other points moved by offset, keeping every other value.</summary>
    public Contour Copy(List<Point2D> outline, Point2D offset)
    {
        List<Point2D> moved = outline.Select(p => new Point2D(p.X + offset.X, p.Y + offset.Y)).ToList();
        Contour copy = new Contour(moved, Z, homeLayer, holeFlag, layerId, supportFlag, PartGuid, groupId, thickness);
        copy.normals = normals;
        return copy;
    }

    /// <summary>Scales the points about the origin (a factor of -1 mirrors); a mirror turns the winding back.</summary>
    public void ScalePoints(float factorX, float factorY)
    {
        for (int i = 0; i < points.Count; i++)
        {
            points[i] = new Point2D(points[i].X * factorX, points[i].Y * factorY);
        }
        if (factorX * factorY < 0f)
        {
            points.Reverse();
        }
    }

    /// <summary>Drops repeated points and points on a straight line between their neighbours.</summary>
    public void Simplify()
    {
        if (points.Count < 3) return;
        List<Point2D> result = new List<Point2D>(points.Count);
        int n = points.Count;
        for (int i = 0; i < n; i++)
        {
            Point2D prev = result.Count > 0 ? result[result.Count - 1] : points[(i + n - 1) % n];
            Point2D cur = points[i];
            Point2D next = points[(i + 1) % n];
            if (Math.Abs(cur.X - prev.X) < 1e-9 && Math.Abs(cur.Y - prev.Y) < 1e-9) continue;
            double cross = (cur.X - prev.X) * (next.Y - cur.Y) - (cur.Y - prev.Y) * (next.X - cur.X);
            if (Math.Abs(cross) < 1e-12) continue;
            result.Add(cur);
        }
        if (result.Count >= 3) points = result;
    }

    // ---- support analysis ----

    /// <summary>Outlines of the layers above and below that touch this one.</summary>
    public List<Contour> Neighbours() => below.Concat(above).ToList();

    /// <summary>Outlines of the layer below that touch this one.</summary>
    public List<Contour> Below() => below;

    /// <summary>Links the outlines of the next layers down and up that touch this one.</summary>
    public void Link(List<Contour> lower, List<Contour> upper)
    {
        below = lower == null ? new List<Contour>() : lower.Where(IsNear).ToList();
        above = upper == null ? new List<Contour>() : upper.Where(IsNear).ToList();
    }

    /// <summary>An outer outline with nothing below it that carries it.</summary>
    public bool IsOverhang() => IsOuter() && !below.Any(c => c.IsOuter());

    /// <summary>Narrower than 0.5 mm in X or Y.</summary>
    public bool IsThin
    {
        get
        {
            Point2D min = MinPoint, max = MaxPoint;
            return (max.X - min.X) < 0.5 || (max.Y - min.Y) < 0.5;
        }
    }

    public bool IsReached() => reached;
    public void SetReached(bool value) => reached = value;
    public bool HasSupport() => hasSupport;
    public void SetHasSupport(bool value) => hasSupport = value;
    /// <summary>Marked, or a hole resting on a hole that needs support (it joins that hole's cup; kept once found).</summary>
    public bool NeedsSupport() => needsSupport || (needsSupport = !hasSupport && IsHole && below.Any(c => c.IsHole && c.NeedsSupport()));
    public void SetNeedsSupport(bool value) => needsSupport = value;
    public bool IsClustered() => clustered;
    public void SetClustered(bool value) => clustered = value;
    public bool IsGrouped() => grouped;
    public void SetGrouped(bool value) => grouped = value;
    public bool IsCollected() => collected;
    public void SetCollected(bool value) => collected = value;

    public void ResetFlags()
    {
        reached = hasSupport = needsSupport = clustered = grouped = collected = false;
    }
}
