using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One closed outline of a slice layer (part, support, hole or support curve), in millimetres.
/// Callers reach the same few values under several names (the members below that only forward
/// to another one); the constructor order is
/// (points, z, kind, flagged, layer index, support, object id, group id, exposure). Whether it is
/// a hole follows from the winding: holes are clockwise (negative area).
/// </summary>
public partial class Chunk
{
    private List<DoublePoint> pts;
    private List<DoubleVector> polarPoints;
    private List<Vector33> normals;
    private HashSet<int> slots;
    private List<Chunk> below = new List<Chunk>();
    private List<Chunk> above = new List<Chunk>();
    private bool hole;
    private bool inverted;
    private bool enabled = true;
    private double area;
    private float minNormalZ = float.MaxValue;
    private float maxNormalZ = float.MinValue;

    public Chunk(List<DoublePoint> points, double z, int kind, bool flagged, int layerIndex, bool isSupport, Guid objectId, Guid groupId, float exposure)
    {
        pts = points ?? new List<DoublePoint>();
        Height = z;
        Kind = kind;
        LayerIndex = layerIndex;
        IsSupport = isSupport;
        ObjectId = objectId;
        GroupId = groupId;
        Exposure = exposure;
        IsFlagged = flagged;
        UpdateBounds();
        UpdateArea();
        // A hole is wound clockwise (negative area).
        hole = area < 0.0;
    }

    /// <summary>A copy of the template's values with other points.</summary>
    public Chunk(List<DoublePoint> points, Chunk template)
        : this(points, template.Height, template.Kind, template.IsFlagged, template.LayerIndex, template.IsSupport, template.ObjectId, template.GroupId, template.Exposure)
    {
        UsesAlternate = template.UsesAlternate;
        IsSupportCurve = template.IsSupportCurve;
        IsNegative = template.IsNegative;
    }

    // ---- the stored values ----

    /// <summary>Outline points; the last point joins the first.</summary>
    public List<DoublePoint> Points
    {
        get => pts;
        set { pts = value ?? new List<DoublePoint>(); polarPoints = null; UpdateBounds(); UpdateArea(); }
    }

    /// <summary>Z of the layer the outline lies in.</summary>
    public double Height { get; set; }

    /// <summary>Type of the outline (part, support, base...), as the slicer numbers it.</summary>
    public int Kind { get; set; }

    /// <summary>Index of the slice layer.</summary>
    public int LayerIndex { get; set; }

    public bool IsSupport { get; set; }

    /// <summary>Model (or layer cell) the outline belongs to.</summary>
    public Guid ObjectId { get; set; }

    /// <summary>Group (linked copy, support group) the outline belongs to.</summary>
    public Guid GroupId { get; set; }

    /// <summary>Exposure, width or offset value carried by the outline.</summary>
    public float Exposure { get; set; }

    public bool UsesAlternate { get; set; }

    public bool IsSupportCurve { get; set; }

    public bool IsNegative { get; set; }

    public bool Enabled { get => enabled; set => enabled = value; }

    /// <summary>Flagged outline (second material / flagged layer): WelbeTia 3MF puts it in the second stack.</summary>
    public bool IsFlagged { get; set; }

    public DoublePoint Min { get; private set; }

    public DoublePoint Max { get; private set; }

    // ---- the same values under other names ----

    public List<DoublePoint> PointList => pts;
    public List<DoublePoint> points => pts;
    public List<DoublePoint> Outline => pts;
    public List<DoublePoint> typeCreator => pts;
    public double ZCoordinate => Height;
    public double Source => Height;
    public double Span_Number => Height;
    public double SeriesIndex => Height;
    public int Category => Kind;
    public int idlayer => Kind;
    public int Series => Kind;
    public int OutlineKind { get => Kind; set => Kind = value; }
    public int Offset => LayerIndex;
    public int origin => LayerIndex;
    public int Thickness => LayerIndex;
    public bool Weight => IsSupport;
    public Guid LAYER_ID => ObjectId;
    public Guid Group => ObjectId;
    public Guid original_overhanging => ObjectId;
    public Guid LayerZ => ObjectId;
    public Guid GroupGuid => GroupId;
    public bool is_a_hole => hole;
    public DoublePoint End_ => Min;
    public DoublePoint Start_ => Max;

    public Guid GetGroupId() => GroupId;
    public Guid GetTransform() => GroupId;
    public Guid GetHandle() => GroupId;
    /// <summary>The print profile (material) the contour is sliced for, kept in the group id.</summary>
    public Guid GetMaterialId() => GroupId;
    public Guid GetPerimeterCount() => GroupId;
    public Guid GetGroupGuid() => GroupId;
    public float GetExposure() => Exposure;
    public float GetOptions() => Exposure;
    public float GetExtraInfo() => Exposure;
    public float GetTag() => Exposure;
    public float GetExposureValue() => Exposure;
    public List<DoublePoint> GetPoints() => pts;

    // ---- hole / winding ----

    public bool IsHole() => hole;

    public bool IsOuter() => !hole;

    public void SetHole(bool value) => hole = value;

    /// <summary>True for an outer (counter-clockwise) outline: the CLI direction flag 1.</summary>
    public bool IsCounterClockwise() => !hole;

    /// <summary>The outline lies inside another one at its level: hole and outline swap.</summary>
    public void ToggleHole() => hole = !hole;

    /// <summary>Outer outlines count as inside (filled) material.</summary>
    public bool IsInside() => !hole;

    /// <summary>An outer outline of a part (not a hole, not a support).</summary>
    public bool ChipIsOuterSlice() => !hole && !IsSupport;

    public bool IsInverted() => inverted;

    /// <summary>Reverses the winding and swaps hole and outline.</summary>
    public void Invert()
    {
        inverted = !inverted;
        Reverse();
        hole = !hole;
    }

    /// <summary>Reverses the point order (the winding); the hole flag is left as it is.</summary>
    public void Reverse()
    {
        pts.Reverse();
        normals?.Reverse();
        polarPoints = null;
        area = -area;
    }

    // ---- measures ----

    /// <summary>Recomputes the bounding box of the points.</summary>
    public void UpdateBounds()
    {
        if (pts.Count == 0)
        {
            Min = new DoublePoint(0.0, 0.0);
            Max = new DoublePoint(0.0, 0.0);
            return;
        }
        double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
        foreach (DoublePoint p in pts)
        {
            if (p.X < minX) minX = p.X;
            if (p.Y < minY) minY = p.Y;
            if (p.X > maxX) maxX = p.X;
            if (p.Y > maxY) maxY = p.Y;
        }
        Min = new DoublePoint(minX, minY);
        Max = new DoublePoint(maxX, maxY);
    }

    /// <summary>Recomputes the signed area (shoelace): positive counter-clockwise.</summary>
    public void UpdateArea()
    {
        double sum = 0.0;
        for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++)
        {
            sum += (pts[j].X * pts[i].Y) - (pts[i].X * pts[j].Y);
        }
        area = sum / 2.0;
    }

    /// <summary>Unsigned area in mm².</summary>
    public double GetArea() => Math.Abs(area);

    /// <summary>Largest side of the bounding box.</summary>
    public double GetSize() => Math.Max(Max.X - Min.X, Max.Y - Min.Y);

    /// <summary>Volume of the outline's layer slab in cm³ (area × layer thickness given by Exposure as mm).</summary>
    public double GetVolume() => GetArea() * Math.Abs(Exposure) / 1000.0;

    public bool HasVertex(DoublePoint point) => pts.Any(p => p.X == point.X && p.Y == point.Y);

    /// <summary>Bounding boxes touch in XY.</summary>
    public bool Overlaps(Chunk other)
    {
        return !(other.Max.X < Min.X || other.Min.X > Max.X || other.Max.Y < Min.Y || other.Min.Y > Max.Y);
    }

    /// <summary>The bounding box touches the box from min to max.</summary>
    public bool Overlaps(DoublePoint min, DoublePoint max)
    {
        return !(max.X < Min.X || min.X > Max.X || max.Y < Min.Y || min.Y > Max.Y);
    }

    /// <summary>Same object and group, and touching bounds.</summary>
    public bool IsConnectedTo(Chunk other) => other != null && Overlaps(other);

    /// <summary>Scales the points about the origin.</summary>
    public void Scale(double scaleX, double scaleY)
    {
        for (int i = 0; i < pts.Count; i++)
        {
            pts[i] = new DoublePoint(pts[i].X * scaleX, pts[i].Y * scaleY);
        }
        if (scaleX * scaleY < 0.0)
        {
            // A mirror turns the winding; the outline keeps its role.
            pts.Reverse();
        }
        polarPoints = null;
        UpdateBounds();
        UpdateArea();
    }

    /// <summary>Computes the polar coordinates (radius, angle in radians) of the points.</summary>
    public void Prepare()
    {
        polarPoints = new List<DoubleVector>(pts.Count);
        foreach (DoublePoint p in pts)
        {
            polarPoints.Add(new DoubleVector(Math.Sqrt(p.X * p.X + p.Y * p.Y), Math.Atan2(p.Y, p.X)));
        }
    }

    public List<DoubleVector> PolarPoints
    {
        get
        {
            if (polarPoints == null) Prepare();
            return polarPoints;
        }
    }

    /// <summary>A copy for another object id, moved by offset.</summary>
    public Chunk CloneWithOffset(Guid id, DoublePoint offset)
    {
        List<DoublePoint> moved = pts.Select(p => new DoublePoint(p.X + offset.X, p.Y + offset.Y)).ToList();
        Chunk copy = new Chunk(moved, Height, Kind, IsFlagged, LayerIndex, IsSupport, id, GroupId, Exposure);
        copy.hole = hole;
        copy.UsesAlternate = UsesAlternate;
        copy.IsFlagged = IsFlagged;
        copy.IsSupportCurve = IsSupportCurve;
        copy.IsNegative = IsNegative;
        copy.minNormalZ = minNormalZ;
        copy.maxNormalZ = maxNormalZ;
        copy.normals = normals == null ? null : new List<Vector33>(normals);
        copy.slots = slots == null ? null : new HashSet<int>(slots);
        return copy;
    }

    // ---- normals, slots and neighbours (contour layers) ----

    public float GetMinNormalZ() => minNormalZ;
    public void SetMinNormalZ(float value) => minNormalZ = value;
    public float GetMaxNormalZ() => maxNormalZ;
    public void SetMaxNormalZ(float value) => maxNormalZ = value;

    /// <summary>Per-point surface normals, aligned with the points.</summary>
    public List<Vector33> GetNormals() => normals;
    public void SetNormals(List<Vector33> value) => normals = value;

    /// <summary>The mesh slots (triangle indices) the outline was cut from.</summary>
    public HashSet<int> GetSlots() => slots;
    public void SetSlots(HashSet<int> value) => slots = value;

    public List<Chunk> GetBelow() => below;
    public List<Chunk> GetAbove() => above;
    public void SetBelow(List<Chunk> value) => below = value;
    public void SetAbove(List<Chunk> value) => above = value;

    /// <summary>Links the outlines of the level below whose bounds touch this one.</summary>
    public void LinkBelow(List<Chunk> lowerLevel, MeshModel mesh, Point3D2[] snapped)
    {
        below = lowerLevel.Where(c => c.Overlaps(this)).ToList();
    }

    /// <summary>Links the outlines of the level above whose bounds touch this one.</summary>
    public void LinkAbove(List<Chunk> upperLevel, MeshModel mesh, Point3D2[] snapped)
    {
        above = upperLevel.Where(c => c.Overlaps(this)).ToList();
    }
}
