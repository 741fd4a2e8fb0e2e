using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// One mesh of the plate being sliced into contours (TimelineBuilder): the mesh is cut at the
/// middle Z of every layer sample it spans; the cut segments are chained into closed outlines,
/// outer outlines counter-clockwise and holes clockwise. Holds the contours per layer from the
/// first layer index it spans (SetMinIndex) to the last (SetMaxIndex), its bounds, group and flags.
/// </summary>
internal sealed class ProfileEntry
{
    private readonly Guid profileId;
    private readonly bool isChild;
    private Mesh mesh;
    private BoundingBox bounds;
    private List<Contour>[] levels;
    private int levelCount;
    private int minIndex;
    private int maxIndex = -1;
    private int group = -1;
    private bool active;

    /// <summary>The model the mesh belongs to.</summary>
    public Guid EntityId;

    /// <summary>Layer given to contours that have no layer of their own (-1: none).</summary>
    public int DefaultLayer = -1;

    /// <summary>Keep the part below the first layer (trim start) / above the last (trim end).</summary>
    public bool TrimStart;

    public bool TrimEnd;

    public ProfileEntry(Guid entityId, Guid profileId, Mesh mesh, bool isChild)
    {
        EntityId = entityId;
        this.profileId = profileId;
        this.mesh = mesh;
        this.isChild = isChild;
        bounds = ComputeBounds(mesh);
    }

    /// <summary>Bounds of the mesh (or of the contours given by SetBounds).</summary>
    public BoundingBox GetBounds() => bounds;

    public void SetBounds(BoundingBox value) => bounds = value;

    /// <summary>The print profile (or support group) of the mesh.</summary>
    public Guid GetProfileId() => profileId;

    /// <summary>First layer index the entry spans.</summary>
    public void SetMinIndex(int value) => minIndex = value;

    /// <summary>Last layer index the entry spans (-1 when none).</summary>
    public int GetMaxIndex() => maxIndex;

    public void SetMaxIndex(int value) => maxIndex = value;

    /// <summary>Number of layer lists.</summary>
    public int GetLevelCount() => levelCount;

    public void SetLevelCount(int value) => levelCount = value;

    /// <summary>Contours per spanned layer (index 0 is layer SetMinIndex).</summary>
    public List<Contour>[] GetLevels() => levels;

    public void SetLevels(List<Contour>[] value)
    {
        levels = value;
        if (value == null)
        {
            levelCount = 0;
        }
    }

    /// <summary>Marks the mesh as an active or pending track.</summary>
    public void SetActive(bool value) => active = value;

    public bool IsActive() => active;

    public bool IsChild() => isChild;

    /// <summary>Group of touching entries.</summary>
    public void SetGroup(int value) => group = value;

    public int GetGroup() => group;

    /// <summary>Layer index of list layer, or -1 outside the lists.</summary>
    public int ToLayerIndex(int layer) => layer >= 0 && layer < levelCount ? minIndex + layer : -1;

    /// <summary>A copy for a linked copy: same contours moved by offset, with the copy's id.</summary>
    public ProfileEntry CreateLinkedCopy(Guid id, Point2D offset)
    {
        ProfileEntry copy = new ProfileEntry(id, profileId, mesh, isChild);
        copy.DefaultLayer = DefaultLayer;
        copy.TrimStart = TrimStart;
        copy.TrimEnd = TrimEnd;
        copy.minIndex = minIndex;
        copy.maxIndex = maxIndex;
        copy.levelCount = levelCount;
        copy.group = group;
        copy.active = active;
        if (bounds != null)
        {
            Vector3 min = bounds.GetMin(), max = bounds.GetMax();
            copy.bounds = new BoundingBox(
                new Vector3(min.X + (float)offset.X, min.Y + (float)offset.Y, min.Z),
                new Vector3(max.X + (float)offset.X, max.Y + (float)offset.Y, max.Z));
        }
        if (levels != null)
        {
            copy.levels = new List<Contour>[levels.Length];
            for (int i = 0; i < levels.Length; i++)
            {
                copy.levels[i] = new List<Contour>();
                if (levels[i] == null)
                {
                    continue;
                }
                foreach (Contour contour in levels[i])
                {
                    Contour moved = contour.Copy(contour.Points, offset);
                    moved.PartGuid = id;
                    copy.levels[i].Add(moved);
                }
            }
        }
        return copy;
    }

    /// <summary>
    /// Cuts the mesh at the middle of every sample it spans. samples are the layers (middle Z and
    /// thickness); threshold, when positive, drops outlines with a smaller area (mm²).
    /// </summary>
    public void SliceLayers(bool parallel, bool reportProgress, float resolution, System.Func<bool> cancel, int index, int count, float threshold, List<BatchItem> samples, Point3i[] sampleIndex)
    {
        levels = null;
        levelCount = 0;
        maxIndex = -1;
        if (mesh == null || samples == null || samples.Count == 0 || bounds == null)
        {
            return;
        }
        float bottom = bounds.GetMin().Z;
        float top = bounds.GetMax().Z;
        int first = -1;
        int last = -1;
        for (int i = 0; i < samples.Count; i++)
        {
            float z = samples[i].Height;
            bool inside = z >= bottom && z <= top;
            // Trim start/end keeps the layers below the mesh's first or above its last layer.
            if (inside || (TrimStart && z < bottom) || (TrimEnd && z > top))
            {
                if (first < 0)
                {
                    first = i;
                }
                last = i;
            }
        }
        if (first < 0)
        {
            return;
        }
        minIndex = first;
        maxIndex = last;
        levelCount = last - first + 1;
        levels = new List<Contour>[levelCount];
        Vector3[] vertices = mesh.GetVertices();
        Triangle2[] triangles = mesh.GetTriangles();
        int done = 0;
        System.Action<int> sliceLayer = layer =>
        {
            if (cancel != null && cancel())
            {
                levels[layer] = new List<Contour>();
                return;
            }
            BatchItem sample = samples[first + layer];
            levels[layer] = CutAt(vertices, triangles, sample.Height, first + layer, sample.Thickness, threshold);
            int progress = System.Threading.Interlocked.Increment(ref done);
            if (reportProgress)
            {
                ProgressReporter.Log(progress, levelCount, ResourceStrings2.mxd());
            }
        };
        if (parallel)
        {
            Parallel.For(0, levelCount, sliceLayer);
        }
        else
        {
            for (int layer = 0; layer < levelCount; layer++)
            {
                sliceLayer(layer);
            }
        }
    }

    /// <summary>Links each contour to the touching contours of the layers below and above.</summary>
    public void LinkContours(System.Func<bool> cancel, bool parallel)
    {
        if (levels == null)
        {
            return;
        }
        System.Action<int> link = i =>
        {
            if (cancel != null && cancel())
            {
                return;
            }
            List<Contour> lower = i > 0 ? levels[i - 1] : null;
            List<Contour> upper = i < levels.Length - 1 ? levels[i + 1] : null;
            foreach (Contour contour in levels[i])
            {
                contour.Link(lower, upper);
            }
        };
        if (parallel)
        {
            Parallel.For(0, levels.Length, link);
        }
        else
        {
            for (int i = 0; i < levels.Length; i++)
            {
                link(i);
            }
        }
    }

    /// <summary>Drops layers at the start and end that have no contour.</summary>
    public void TrimEmptyLayers(System.Func<bool> cancel, bool parallel)
    {
        if (levels == null || levels.Length == 0)
        {
            return;
        }
        int start = 0;
        while (start < levels.Length && levels[start].Count == 0)
        {
            start++;
        }
        int end = levels.Length - 1;
        while (end >= start && levels[end].Count == 0)
        {
            end--;
        }
        if (start == 0 && end == levels.Length - 1)
        {
            return;
        }
        if (start > end)
        {
            levels = new List<Contour>[0];
            levelCount = 0;
            maxIndex = -1;
            return;
        }
        List<Contour>[] kept = new List<Contour>[end - start + 1];
        System.Array.Copy(levels, start, kept, 0, kept.Length);
        levels = kept;
        minIndex += start;
        levelCount = kept.Length;
        maxIndex = minIndex + levelCount - 1;
    }

    /// <summary>Ends the slicing: the mesh is no longer needed.</summary>
    public void ReleaseMesh() => mesh = null;

    private static BoundingBox ComputeBounds(Mesh mesh)
    {
        Vector3[] vertices = mesh?.GetVertices();
        if (vertices == null || vertices.Length == 0)
        {
            return null;
        }
        float minX = float.MaxValue, minY = float.MaxValue, minZ = float.MaxValue;
        float maxX = float.MinValue, maxY = float.MinValue, maxZ = float.MinValue;
        foreach (Vector3 v in vertices)
        {
            if (v.X < minX) minX = v.X;
            if (v.Y < minY) minY = v.Y;
            if (v.Z < minZ) minZ = v.Z;
            if (v.X > maxX) maxX = v.X;
            if (v.Y > maxY) maxY = v.Y;
            if (v.Z > maxZ) maxZ = v.Z;
        }
        return new BoundingBox(new Vector3(minX, minY, minZ), new Vector3(maxX, maxY, maxZ));
    }

    /// <summary>
    /// Cuts the triangles with the plane at z and chains the cut segments into closed outlines.
    /// A vertex exactly on the plane counts as above it, so every crossing is an edge crossing.
    /// Each segment is turned so that the triangle's outside lies to its right: outer outlines
    /// come out counter-clockwise (positive area), holes clockwise. The outlines of an active
    /// track (support meshes, SetActive) are flagged as support outlines.
    /// </summary>
    private List<Contour> CutAt(Vector3[] vertices, Triangle2[] triangles, float z, int layerIndex, float thickness, float threshold)
    {
        // Segments keyed by the edge they start on; an edge is (lower vertex index, higher).
        Dictionary<long, (long to, Point2D start, Vector3 normal)> byStart = new Dictionary<long, (long, Point2D, Vector3)>();
        int[] corner = new int[3];
        foreach (Triangle2 triangle in triangles)
        {
            int n = 0;
            foreach (int v in triangle.GetVertexIndices())
            {
                if (n < 3) corner[n] = v;
                n++;
            }
            if (n != 3)
            {
                continue;
            }
            long[] edges = new long[2];
            Point2D[] points = new Point2D[2];
            int found = 0;
            for (int e = 0; e < 3 && found < 2; e++)
            {
                int a = corner[e], b = corner[(e + 1) % 3];
                bool aAbove = vertices[a].Z >= z, bAbove = vertices[b].Z >= z;
                if (aAbove == bAbove)
                {
                    continue;
                }
                int lo = System.Math.Min(a, b), hi = System.Math.Max(a, b);
                Vector3 p = vertices[lo], q = vertices[hi];
                double t = (z - p.Z) / (double)(q.Z - p.Z);
                points[found] = new Point2D(p.X + t * (q.X - p.X), p.Y + t * (q.Y - p.Y));
                edges[found] = ((long)lo << 32) | (uint)hi;
                found++;
            }
            if (found != 2)
            {
                continue;
            }
            // Outward normal in XY from the triangle's corners (right-hand winding).
            Vector3 c0 = vertices[corner[0]], c1 = vertices[corner[1]], c2 = vertices[corner[2]];
            double nx = (c1.Y - c0.Y) * (c2.Z - c0.Z) - (c1.Z - c0.Z) * (c2.Y - c0.Y);
            double ny = (c1.Z - c0.Z) * (c2.X - c0.X) - (c1.X - c0.X) * (c2.Z - c0.Z);
            // The face normal goes with the segment, for the shallow-part check (Contour.Normals).
            Vector3 normal = Vector3.Cross(c1 - c0, c2 - c0).Normalized();
            double dx = points[1].X - points[0].X, dy = points[1].Y - points[0].Y;
            // The right side of the direction (dy, -dx) must face the outward normal.
            if (dy * nx - dx * ny < 0)
            {
                byStart[edges[1]] = (edges[0], points[1], normal);
            }
            else
            {
                byStart[edges[0]] = (edges[1], points[0], normal);
            }
        }

        List<Contour> contours = new List<Contour>();
        HashSet<long> used = new HashSet<long>();
        foreach (long startEdge in byStart.Keys)
        {
            if (used.Contains(startEdge))
            {
                continue;
            }
            List<Point2D> outline = new List<Point2D>();
            List<Vector3> normals = new List<Vector3>();
            long edge = startEdge;
            bool closed = false;
            while (byStart.TryGetValue(edge, out (long to, Point2D start, Vector3 normal) segment) && !used.Contains(edge))
            {
                used.Add(edge);
                outline.Add(segment.start);
                normals.Add(segment.normal);
                edge = segment.to;
                if (edge == startEdge)
                {
                    closed = true;
                    break;
                }
            }
            // Open chains (holes in the mesh) and outlines of fewer than three points enclose no area.
            if (!closed || outline.Count < 3)
            {
                continue;
            }
            Contour contour = new Contour(outline, z, 0, false, layerIndex, active, EntityId, profileId, thickness);
            double area = contour.SignedArea();
            if (threshold > 0f && System.Math.Abs(area) < threshold)
            {
                continue;
            }
            contour.holeFlag = area < 0.0;
            contour.SetNormals(normals);
            contours.Add(contour);
        }
        return contours;
    }
}
