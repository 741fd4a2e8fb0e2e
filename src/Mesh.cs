/*
 * Holds a triangle mesh as shared local vertices plus index triangles with per-edge neighbour
 * links, together with its placement matrices, GPU buffers, pick-id range and cached measures.
 * Geometry flows from the local arrays through BaseTransform, which uses row vectors with the
 * translation in Row3, to world-space queries such as bounds, picking, fold detection, volumes and
 * overhang vertices. Per-vertex adjacency is built lazily by EnsureNeighbors and can be dropped
 * with ClearAdjacency. A busy flag and a published per-corner vertex snapshot, both guarded by one
 * static lock, let drawing and measuring go on while another thread rewrites Vertices. Rendering
 * uploads a non-indexed copy on demand and uploads it again after Finish.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using SkiaSharp;

[CriticalFeature(FCore.io.FTypes.FGeometry)]
public partial class Mesh : IModelProvider, ILifecycle
{
    #region properties

    /// <summary>
    /// unique key
    /// </summary>
    private Guid id;

    /// <summary>
    /// identifies id of stl holding this object
    /// </summary>
    private Guid sourceId;

    /// <summary>
    /// color of the object
    /// </summary>
    private SKColor color;

    /// <summary>
    /// Local (object-space) positions that the VertexIndices of Triangles point into. GetVertices
    /// waits while the mesh is busy. ComputeBounds, GetFaceVertex and Begin read this field
    /// directly during a busy phase so that they do not wait.
    /// </summary>
    public Vector3[] Vertices;

    /// <summary>
    /// Each entry holds three vertex indices, a stored face normal and three neighbour indices.
    /// Neighbour j is the triangle across the edge from VertexIndices[j] to VertexIndices[(j+1)%3],
    /// or -1 on an open edge; LinkTriangles, IsManifold and FlipWinding all follow this layout.
    /// </summary>
    public Triangle2[] Triangles;

    /// <summary>
    /// crease edges of the mesh
    /// </summary>
    private BoundsRect[] edges;

    /// <summary>
    /// When true, DrawCreases returns early. It is written and read as the eighth serialized value.
    /// </summary>
    public bool IsLocked;

    /// <summary>
    /// Cached surface area, refreshed by ComputeSurfaceArea when areaDirty is set. ScaleBy rescales
    /// it in place for a uniform scale.
    /// </summary>
    private float area;

    /// <summary>
    /// object volume
    /// </summary>
    private float volume;

    /// <summary>
    /// boundingbox of vertices
    /// </summary>
    private BoundingBox bounds;

    public GumballFlags Style;

    /// <summary>
    /// First pick id of this mesh: triangle i has id baseIndex + i. It comes from
    /// AppSettings.ReserveNextId, sized by the triangle count.
    /// </summary>
    private uint baseIndex;

    /// <summary>
    /// Number of triangles sent by the last Begin. DrawTriangles draws three times this many
    /// vertices, so the value can differ from Triangles.Length until the next upload.
    /// ResetRenderState sets it to 0.
    /// </summary>
    protected int TriangleCount;

    /// <summary>
    /// Snapshot stored by PublishVertices for a busy phase. It has three entries per triangle in
    /// corner order, because GetFaceVertex reads it at i * 3 + j and Begin uploads it unchanged.
    /// SetBusy(false) clears it.
    /// </summary>
    private Vector3[] publishedVertices;

    private bool highlighted;

    /// <summary>
    /// When true, the next ComputeVolume recomputes the volume instead of returning the cache. The
    /// uint/colour constructor and a non-uniform ScaleBy set it.
    /// </summary>
    public bool volumeDirty;

    /// <summary>
    /// When true, the next ComputeSurfaceArea recomputes the area. It is set at construction and by
    /// a non-uniform ScaleBy.
    /// </summary>
    public bool areaDirty;

    private bool frozen;

    private GridPosition[] gridPositions;

    /// <summary>
    /// Per-vertex sum of the adjacent face normals divided by the neighbour count. BuildAdjacency
    /// builds it together with vertexNeighbors and vertexFaces, and EnsureNeighbors rebuilds all
    /// three when any one is null.
    /// </summary>
    [NonSerialized]
    private Vector3[] vertexNormals;

    [NonSerialized]
    private List<int>[] vertexNeighbors;

    /// <summary>
    /// For each vertex, the triangles that use it, in ascending triangle order, because
    /// BuildAdjacency appends while walking triangles by index. LinkTriangles depends on that
    /// order.
    /// </summary>
    [NonSerialized]
    private List<int>[] vertexFaces;

    /// <summary>
    /// Holds the result of the last FindSharpVertices call.
    /// </summary>
    [NonSerialized]
    private List<int> sharpVertices;

    /// <summary>
    /// Set through PublishVertices or SetBusy. While it is true, GetVertices and GetTriangles
    /// block, so code that must not block reads publishedVertices or the raw fields.
    /// </summary>
    private bool busy;

    /// <summary>
    /// Vertex index pairs drawn in purple with depth testing off while AppSettings.IsMoving.
    /// HasOverlays and BuildSummary count them.
    /// </summary>
    [NonSerialized]
    public HashSet<IndexPair> SeamEdges;

    /// <summary>
    /// Vertex index pairs drawn in pink through the depth buffer while measuring. HasOverlays and
    /// BuildSummary count them.
    /// </summary>
    [NonSerialized]
    public HashSet<IndexPair> CreaseEdges;

    /// <summary>
    /// Each inner list is one chain of vertex pairs, drawn in its own palette colour while
    /// snapping. GetFoldLabels also uses the Start of each edge as a ring-0 seed and needs this
    /// list non-null.
    /// </summary>
    [NonSerialized]
    public List<List<IndexPair>> ChainGroups;

    /// <summary>
    /// Chains drawn while previewing, with palette slots continuing after ChainGroups.
    /// GetFoldLabels reads it as well and needs it non-null.
    /// </summary>
    [NonSerialized]
    public List<List<IndexPair>> GapChains;

    /// <summary>
    /// Row and Column are triangle indices; both triangles are outlined in light pink while
    /// rotating.
    /// </summary>
    [NonSerialized]
    public List<PairIndex> PairedFaces;

    [NonSerialized]
    public List<ArrowLine> MarkedLines;

    /// <summary>
    /// Triangle indices outlined in magenta when AppSettings.IsDirty. A triangle whose three vertex
    /// indices are equal is drawn as a point.
    /// </summary>
    [NonSerialized]
    public List<int> SelectedFaces;

    /// <summary>
    /// Each array holds three vertex indices, drawn as a hot pink outline while selecting, or as
    /// one point when all three indices are equal.
    /// </summary>
    [NonSerialized]
    public List<int[]> FaceTriples;

    /// <summary>
    /// Triangle indices outlined in green-yellow while scaling.
    /// </summary>
    [NonSerialized]
    public HashSet<int> FlaggedFaces;

    [NonSerialized]
    public int? ActiveIndex;

    /// <summary>
    /// Line renderer that DrawCreases builds lazily from the crease edges. CloneInternal nulls it
    /// so a clone never shares it. ResetRenderState suspends it, which makes DrawCreases build it
    /// again.
    /// </summary>
    [NonSerialized]
    private ContourRenderer creaseRenderer;

    /// <summary>
    /// Passed to the mesh shader. A value below 1 also makes ShouldDrawOutline true.
    /// </summary>
    private float scale = 1f;

    /// <summary>
    /// Object-to-world matrix in row-vector form: a local point v becomes v * M, with the
    /// translation in Row3, as GetWorldVertices writes out. ApplyMatrix right-multiplies new steps
    /// onto it, so each new step acts after the earlier ones.
    /// </summary>
    protected Matrix4 BaseTransform = Matrix4.None2;

    /// <summary>
    /// Number of values LoadModel writes: 13, for id, source id, colour, scale, vertices,
    /// triangles, edges, lock flag, area, volume, transform, bounds and style. It is handed to
    /// SerializationHelper.ApplyDepth, and SetTypeCode can change it.
    /// </summary>
    private short propertyCount = 13;

    /// <summary>
    /// Collects transforms applied while the view is engaged or slicing. Render shows it on top of
    /// BaseTransform together with a ghost of the old placement. TakePendingTransform hands it out
    /// and resets it.
    /// </summary>
    public Matrix4 pendingTransform = Matrix4.None2;

    /// <summary>
    /// ApplyMatrix keeps this equal to pendingTransform.Inverted(), so Render can undo its
    /// temporary composition.
    /// </summary>
    public Matrix4 pendingInverseTransform = Matrix4.None2;

    /// <summary>
    /// Inverse of BaseTransform, refreshed whenever ApplyMatrix or Render changes BaseTransform.
    /// Normals and directions are carried through it.
    /// </summary>
    protected Matrix4 inverseTransform = Matrix4.None2;

    /// <summary>
    /// GL object handles, where -1 means none exists. Suspend deletes only handles that are not -1.
    /// Begin creates the vertex array and the vertex and normal buffers.
    /// </summary>
    protected int vertexBuffer = -1;

    protected int normalBuffer = -1;

    protected int extraBuffer = -1;

    protected int vertexArray = -1;

    /// <summary>
    /// True at construction and set again by Finish. DrawTriangles runs Begin while it is true, and
    /// Begin clears it.
    /// </summary>
    public bool needsUpload = true;

    #endregion

    #region ctors
    /// <summary>
    /// Sets only an empty bounding box. Ids, colour, edges, pick base and dirty flags keep their
    /// default values, and ReadModel can fill them in.
    /// </summary>
    public Mesh()
    {
        SetBounds(new BoundingBox());
    }

    /// <summary>
    /// Takes the first pick id and gives the mesh a fresh id and source id, no crease edges, and a
    /// colour passed through SetColorSafe. It marks area and volume dirty so the first Compute
    /// calls do the work.
    /// </summary>
    public Mesh(uint id, SKColor color)
    {
        SetBaseIndex(id);
        SetId(Guid.NewGuid());
        SetSourceId(Guid.NewGuid());
        SetEdges(new BoundsRect[0]);
        volumeDirty = true;
        areaDirty = true;
        SetBounds(new BoundingBox());
        Style = new GumballFlags(true, true, false, false);
        SetColorSafe(color);
    }
    /// <summary>
    /// For a mesh whose triangles come later (importers): no pick ids are reserved yet, so the base
    /// index is 0 until ReserveIndices runs.
    /// </summary>
    public Mesh(SKColor color)
        : this(0u, color)
    {
    }
    #endregion

    /// <summary>
    /// lock object
    /// </summary>
    private static object syncRoot = new object();

    #region get/set
    /// <summary>
    /// gets unique object key
    /// </summary>
    /// <returns>unique object key</returns>
    public Guid GetId()
    {
        return id;
    }

    /// <summary>
    /// sets unique object key
    /// </summary>
    /// <param name="p">unique object key</param>
    public void SetId(Guid p)
    {
        id = p;
    }

    /// <summary>
    /// gets unique parent stl key
    /// </summary>
    /// <returns>unique parent stl key</returns>
    public Guid GetSourceId()
    {
        return sourceId;
    }

    /// <summary>
    /// sets unique parent stl key
    /// </summary>
    /// <param name="p">unique parent stl key</param>
    public void SetSourceId(Guid p)
    {
        sourceId = p;
    }

    /// <summary>
    /// gets object default color
    /// </summary>
    /// <returns>object default color</returns>
    public SKColor GetColor()
    {
        return color;
    }

    /// <summary>
    /// sets object default color
    /// </summary>
    /// <param name="p">object default color</param>
    public void SetColor(SKColor p)
    {
        color = p;
    }

    public float GetScale()
    {
        return scale;
    }

    public void SetScale(float p)
    {
        scale = p;
    }

    /// <summary>
    /// gets local vertices, waits while the mesh is busy
    /// </summary>
    /// <returns>vertices in obj coords</returns>
    public Vector3[] GetVertices()
    {
        // Loops until the busy flag clears, sleeping 100 ms per check; while the mesh stays busy,
        // a call never returns. For this reason ComputeBounds, GetFaceVertex and Begin read the
        // field or the snapshot instead during a busy phase.
        while(IsBusy()) { Thread.Sleep(100); }
        return Vertices;
    }

    public void SetVertices(Vector3[] p)
    {
        Vertices = p;
    }

    /// <summary>
    /// get local triangles, waits while the mesh is busy
    /// </summary>
    /// <returns></returns>
    public Triangle2[] GetTriangles()
    {
        // Waits on the busy flag in the same way as GetVertices.
        while(IsBusy()) { Thread.Sleep(100); }
        return Triangles;
    }

    public void SetTriangles(Triangle2[] p)
    {
        Triangles = p;
    }

    /// <summary>
    /// gets creases
    /// </summary>
    /// <returns>creases</returns>
    public BoundsRect[] GetEdges()
    {
        return edges;
    }

    /// <summary>
    /// sets creases
    /// </summary>
    /// <param name="p"></param>
    public void SetEdges(BoundsRect[] p)
    {
        edges = p;
    }

    public float GetArea()
    {
        return area;
    }

    public void SetArea(float p)
    {
        area = p;
    }

    /// <summary>
    /// object volume
    /// </summary>
    /// <returns>volume</returns>
    public float GetVolume()
    {
        return volume;
    }

    /// <summary>
    /// sets object volume
    /// </summary>
    /// <param name="p">volume</param>
    public void SetVolume(float p)
    {
        volume = p;
    }

    /// <summary>
    /// gets bounding box
    /// </summary>
    /// <returns>boundingbox</returns>
    public BoundingBox GetBounds()
    {
        return bounds;
    }

    /// <summary>
    /// sets boundingbox
    /// </summary>
    /// <param name="p">boundingbox</param>
    public void SetBounds(BoundingBox p)
    {
        bounds = p;
    }

    public virtual short PropertyCount
    {
        get { return propertyCount; }
    }

    public void SetTypeCode(short p)
    {
        propertyCount = p;
    }

    public virtual void LoadModel(IValueSetter setter)
    {
        // The 13 values are written in a fixed order that ReadModel mirrors exactly. Adding,
        // removing or reordering one needs the same change there and a matching propertyCount.
        // GetVertices and GetTriangles wait while the mesh is busy.
        SerializationHelper.ApplyDepth(setter, PropertyCount);
        setter.Assign(GetId());
        setter.Assign(GetSourceId());
        setter.Assign(GetColor());
        setter.Assign(GetScale());
        setter.Assign(GetVertices());
        setter.Assign(GetTriangles());
        setter.Assign(GetEdges());
        setter.Assign(IsLocked);
        setter.Assign(GetArea());
        setter.Assign(GetVolume());
        setter.Assign(BaseTransform);
        setter.Assign(GetBounds());
        setter.Assign<GumballFlags>(Style);
    }

    /// <summary>
    /// Reads the values in the order LoadModel writes them.
    /// </summary>
    public virtual void ReadModel(IValueReader reader)
    {
        // Area and volume come back as the stored cached values. volumeDirty and areaDirty keep
        // whatever they held before.
        SerializationHelper.LoadDepth(reader);
        SetId(reader.ReadGuid());
        SetSourceId(reader.ReadGuid());
        SetColor(reader.ReadSkColor());
        SetScale(reader.ReadFloat());
        SetVertices(reader.ReadVector3Array());
        SetTriangles(reader.ReadVertexArray());
        SetEdges(reader.ReadFaceArray());
        IsLocked = reader.ReadBool();
        SetArea(reader.ReadFloat());
        SetVolume(reader.ReadFloat());
        BaseTransform = reader.ReadDisplayModel();
        SetBounds(reader.ReadMeshSegment());
        Style = reader.ReadItem<GumballFlags>();
    }

    protected uint GetBaseIndex()
    {
        return baseIndex;
    }

    protected void SetBaseIndex(uint p)
    {
        baseIndex = p;
    }

    private Vector3[] GetPublishedVertices()
    {
        return publishedVertices;
    }

    private void SetPublishedVertices(Vector3[] p)
    {
        publishedVertices = p;
    }

    public void PublishVertices(Vector3[] p)
    {
        // Stores the snapshot before raising the busy flag under the lock. The array is expected
        // in per-corner layout, three entries per triangle, because GetFaceVertex and Begin read
        // it that way.
        SetPublishedVertices(p);
        SetBusy(true);
    }

    public bool IsHighlighted()
    {
        return highlighted;
    }

    public void SetHighlighted(bool p)
    {
        highlighted = p;
    }

    public bool IsFrozen()
    {
        return frozen;
    }

    public void SetFrozen(bool p)
    {
        frozen = p;
    }

    private GridPosition[] GetGridPositions()
    {
        return gridPositions;
    }

    private void SetGridPositions(GridPosition[] p)
    {
        gridPositions = p;
    }

    public void EnsureNeighbors()
    {
        // Tests only for null. After Vertices or Triangles change, the old adjacency stays in use
        // until ClearAdjacency or BuildAdjacency runs.
        if(vertexNormals == null || vertexFaces == null || vertexNeighbors == null)
            BuildAdjacency();
    }

    public List<int>[] GetVertexFaces()
    {
        EnsureNeighbors();
        return vertexFaces;
    }

    public List<int>[] GetVertexNeighbors()
    {
        EnsureNeighbors();
        return vertexNeighbors;
    }

    public bool IsBusy()
    {
        return busy;
    }

    public void SetBusy(bool p)
    {
        // syncRoot is static, so every Mesh instance shares this one lock. Clearing busy drops the
        // snapshot in the same locked step, so a reader holding the lock never sees busy false
        // together with an old snapshot.
        lock(syncRoot)
        {
            busy = p;
            if(!p)
                SetPublishedVertices(null);
        }
    }

    public long GetByteSize()
    {
        // Counts 12 bytes per vertex (three 4-byte floats) plus 24 per triangle. For example, 100
        // vertices and 50 triangles give 1200 + 1200 = 2400. Both lengths come through the getters
        // that wait while busy.
        return 4 * (3 * GetVertices().Length) + 24 * GetTriangles().Length;
    }

    public void OnChanged()
    {
    }
    #endregion

    /// <summary>
    /// clone function
    /// </summary>
    /// <returns>new instance</returns>
    public Mesh Duplicate()
    {
        return CloneInternal();
    }

    /// <summary>
    /// clone function
    /// </summary>
    /// <returns></returns>
    protected virtual Mesh CloneInternal()
    {
        // MemberwiseClone copies every field as it stands, including array references and GL
        // handles. The steps below replace what the clone must not share with the source.
        Mesh obj = (Mesh)MemberwiseClone();
        obj.SetId(Guid.NewGuid());
        obj.SetSourceId(GetSourceId());
        // Set to null before ResetRenderState runs, so that call cannot suspend the source's
        // crease renderer through the copied reference.
        obj.creaseRenderer = null;

        if(GetEdges() != null)
        {
            // The crease edges are copied into a new array, so the clone can replace entries
            // without affecting the source.
            obj.SetEdges(new BoundsRect[GetEdges().Length]);
            for(int i = 0; i < obj.GetEdges().Length; i++)
            {
                obj.GetEdges()[i] = GetEdges()[i];
            }
        }

        obj.Finish();
        // The copied buffer handles belong to the source. Resetting them to -1 makes the clone
        // create its own buffers on first draw and keeps its Suspend from deleting the source's
        // buffers.
        obj.ResetRenderState();

        // A fresh pick-id range, sized by the triangle count, keeps the clone's hover and pick ids
        // apart from the source's.
        obj.SetBaseIndex(AppSettings.ReserveNextId(GetTriangles().Length));

        obj.SetColor(GetColor());
        obj.SetColorSafe(obj.GetColor());

        // Adjacency is dropped so it is rebuilt lazily against the copied arrays.
        obj.vertexNeighbors = null;
        obj.vertexFaces = null;
        obj.vertexNormals = null;
        // Each vertex is rebuilt with the Vector3 copy constructor into a new array.
        obj.SetVertices(new Vector3[GetVertices().Length]);
        for(int i = 0; i < GetVertices().Length; i++)
            obj.GetVertices()[i] = new Vector3(GetVertices()[i]);
        obj.SetTriangles(new Triangle2[GetTriangles().Length]);
        // ClearTriangleLinks runs on the newly allocated array. It sets vertex indices to 0 and
        // neighbours to -1 before each value is copied from the matching source triangle.
        obj.ClearTriangleLinks();
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            obj.GetTriangles()[i].Normal = new Vector3(GetTriangles()[i].Normal);
            for(int j = 0; j < 3; j++)
            {
                obj.GetTriangles()[i].VertexIndices[j] = GetTriangles()[i].VertexIndices[j];
                obj.GetTriangles()[i].NeighborIndices[j] = GetTriangles()[i].NeighborIndices[j];
            }
        }
        // Bounds are cloned when present, otherwise computed from the copied vertices.
        if(GetBounds() != null)
        {
            obj.SetBounds(GetBounds().Clone());
        }
        else
        {
            obj.RecalculateBounds();
        }
        return obj;
    }

    public Triangle2[] CopyTriangles()
    {
        // Builds a separate triangle array. Each entry starts with vertex indices 0 and neighbours
        // -1, then the normal, vertex indices and neighbour indices are copied value by value from
        // the current triangles.
        Triangle2[] loc_triangles = new Triangle2[GetTriangles().Length];
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            loc_triangles[i].VertexIndices = new GridIndex(0);
            loc_triangles[i].NeighborIndices = new GridIndex(-1);

            loc_triangles[i].Normal = new Vector3(GetTriangles()[i].Normal);

            for(int j = 0; j < 3; j++)
            {
                loc_triangles[i].VertexIndices[j] = GetTriangles()[i].VertexIndices[j];
                loc_triangles[i].NeighborIndices[j] = GetTriangles()[i].NeighborIndices[j];
            }
        }

        return loc_triangles;
    }

    /// <summary>
    /// cleans triangle values (neighbours, order)
    /// </summary>
    public void ClearTriangleLinks()
    {
        // A null triangle array is left alone. Otherwise every triangle's vertex indices become 0
        // and its neighbours -1, which discards all connectivity.
        if(Triangles != null)
        {
            for(int i = 0; i < Triangles.Length; i++)
            {
                Triangles[i].VertexIndices = new GridIndex(0);
                Triangles[i].NeighborIndices = new GridIndex(-1);
            }
        }
    }

    /// <summary>
    /// set color of object to specific color. Also performs some quality control, for example not allowing colors that are to close to black
    /// </summary>
    /// <param name="color"></param>
    public void SetColorSafe(SKColor color)
    {
        // Only colours with all three channels below 10 are changed, by
        // BitmapHelpers.OffsetColorBy with 40. For example, (5, 3, 0) is changed and (12, 0, 0) is
        // kept. Alpha plays no part in the test.
        if(color.Red < 10 && color.Green < 10 && color.Blue < 10)
            color = BitmapHelpers.OffsetColorBy(color, 40);
        SetColor(color);
    }

    public void ApplyScale(float p)
    {
        SetScale(p);
    }

    public void Highlight()
    {
        SetHighlighted(true);
    }

    public void Unhighlight()
    {
        SetHighlighted(false);
    }

    #region interface implementations

    public virtual bool ContainsIndex(uint index)
    {
        // Tests the half-open id range [base, base + count). The sum is done in long so that a
        // base near uint.MaxValue does not wrap. With base 1000 and 50 triangles, ids 1000 to 1049
        // match and 1050 does not.
        int size = CountTriangles();
        return index >= GetBaseIndex() && index < (long)GetBaseIndex() + size;
    }

    public bool HasOverlays()
    {
        // Returns true as soon as one of the four collections that BuildSummary reports is
        // non-null and non-empty.
        if(CreaseEdges != null && CreaseEdges.Count > 0)
            return true;

        if(SeamEdges != null && SeamEdges.Count > 0)
            return true;

        if(FaceTriples != null && FaceTriples.Count > 0)
            return true;

        if(SelectedFaces != null && SelectedFaces.Count > 0)
            return true;

        return false;
    }

    public string BuildSummary(bool lineBreaks)
    {
        // With lineBreaks the text starts with the resource header and a newline; without it the
        // text starts empty. Each non-empty collection then adds one line: a resource prefix, its
        // label, a resource separator and its count, in the order creases, seams, face triples,
        // selected faces. Every added line ends with Environment.NewLine in both cases.
        string str = ResourceStrings2.GetSummaryHeader() + Environment.NewLine;
        if(!lineBreaks)
            str = String.Empty;

        if(CreaseEdges != null && CreaseEdges.Count > 0)
        {
            string[] strArray = {str, ResourceStrings.GetString(1582508283), ResourceStrings2.GetCreaseEdgesLabel(), ResourceStrings.GetString(1582503739), CreaseEdges.Count.ToString()};
            str = String.Concat(strArray);
            str += Environment.NewLine;
        }

        if(SeamEdges != null && SeamEdges.Count > 0)
        {
            string[] strArray = {str, ResourceStrings.GetString(1582508283), ResourceStrings2.GetSeamEdgesLabel(), ResourceStrings.GetString(1582503739), SeamEdges.Count.ToString()};
            str = String.Concat(strArray);
            str += Environment.NewLine;
        }

        if(FaceTriples != null && FaceTriples.Count > 0)
        {
            string[] strArray = {str, ResourceStrings.GetString(1582508283), ResourceStrings2.GetFaceTriplesLabel(), ResourceStrings.GetString(1582503739), FaceTriples.Count.ToString()};
            str = String.Concat(strArray);
            str += Environment.NewLine;
        }

        if(SelectedFaces != null && SelectedFaces.Count > 0)
        {
            string[] strArray = {str, ResourceStrings.GetString(1582508283), ResourceStrings2.GetSelectedFacesLabel(), ResourceStrings.GetString(1582503739), SelectedFaces.Count.ToString()};
            str = String.Concat(strArray);
            str += Environment.NewLine;
        }
        return str;
    }

    public void AssignBaseIndex(uint a)
    {
        SetBaseIndex(a);
    }

    public uint GetBaseIndexValue()
    {
        return GetBaseIndex();
    }

    public void ReserveIndices()
    {
        // Reserves as many ids as there are triangles, so it must run after the triangles are set.
        // The colour-only constructor leaves the base at 0 until then.
        SetBaseIndex(AppSettings.ReserveNextId(CountTriangles()));
    }
    #endregion

    /// <summary>
    /// gets amount of triangles
    /// </summary>
    /// <returns>amount of triangles</returns>
    public virtual int CountTriangles()
    {
        // Reads the field directly, not through the waiting getter, so it works during a busy
        // phase. It throws when Triangles is null.
        return Triangles.Length;
    }

    /// <summary>
    /// gets amount of vertices in this object
    /// </summary>
    /// <returns>size of vertices</returns>
    public int GetVertexCount()
    {
        return GetVertices().Length;
    }

    /// <summary>
    /// gets the translation of the object transform
    /// </summary>
    public Vector3 GetOrigin()
    {
        // Returns only the translation of BaseTransform; a pending transform is not included.
        return BaseTransform.ExtractTranslation();
    }

    /// <summary>
    /// gets the local normal of a triangle
    /// </summary>
    /// <param name="p">triangle index</param>
    public Vector3 GetTriangleNormal(int p)
    {
        return GetTriangles()[p].Normal;
    }

    /// <summary>
    /// recalculates all triangle normals
    /// </summary>
    public void RecomputeNormals()
    {
        // Each normal is the normalized cross product of (v1 - v0) and (v2 - v0), so its direction
        // follows the winding. FlipWinding depends on this after swapping corners.
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            Vector3 vec1 = GetVertices()[GetTriangles()[i].VertexIndices[1]] - GetVertices()[GetTriangles()[i].VertexIndices[0]];
            Vector3 vec2 = GetVertices()[GetTriangles()[i].VertexIndices[2]] - GetVertices()[GetTriangles()[i].VertexIndices[0]];

            GetTriangles()[i].Normal = Vector3.Cross(vec1, vec2).Normalized();
        }
    }

    /// <summary>
    /// Recalculates normals of the triangles sharing the vertices in list
    /// </summary>
    /// <param name="indicies"> list containing vertex indicies </param>
    public void RecomputeNormals(List<int> indicies)
    {
        // Updates only the triangles around the listed vertices, found through vertexFaces. A
        // triangle shared by several listed vertices is recomputed once per vertex, with the same
        // result each time.
        EnsureNeighbors();
        foreach(int vertex in indicies)
        {
            foreach(int i in vertexFaces[vertex])
            {
                Vector3 vec1 = GetVertices()[GetTriangles()[i].VertexIndices[1]] - GetVertices()[GetTriangles()[i].VertexIndices[0]];
                Vector3 vec2 = GetVertices()[GetTriangles()[i].VertexIndices[2]] - GetVertices()[GetTriangles()[i].VertexIndices[0]];

                GetTriangles()[i].Normal = Vector3.Cross(vec1, vec2).Normalized();
            }
        }
    }

    /// <summary>
    /// recalculates the boundingbox from the local vertices
    /// </summary>
    public void RecalculateBounds()
    {
        // Starts inverted, with min at float.MaxValue and max at float.MinValue (the most negative
        // float), so the first valid vertex sets both. Vertices with any NaN component are
        // skipped; with no valid vertex the box stays inverted. Coordinates are local, not
        // transformed.
        Vector3 min = new Vector3(float.MaxValue);
        Vector3 max = new Vector3(float.MinValue);
        foreach(Vector3 vertex in GetVertices())
            if(!float.IsNaN(vertex.X))
                if(!float.IsNaN(vertex.Y) && !float.IsNaN(vertex.Z))
                {
                    if(vertex.X < min.X) min.X = vertex.X;
                    if(vertex.Y < min.Y) min.Y = vertex.Y;
                    if(vertex.Z < min.Z) min.Z = vertex.Z;
                    if(vertex.X > max.X) max.X = vertex.X;
                    if(vertex.Y > max.Y) max.Y = vertex.Y;
                    if(vertex.Z > max.Z) max.Z = vertex.Z;
                }
        SetBounds(new BoundingBox(min, max));
    }

    /// <summary>
    /// gets boundingbox of object
    /// </summary>
    /// <param name="trafo"></param>
    /// <returns></returns>
    public BoundingBox ComputeBounds(Matrix4? trafo)
    {
        Vector3 xyz, min = new Vector3(float.MaxValue), max = new Vector3(float.MinValue);
        xyz = Vector3.Zero2;

        // The optional extra transform is multiplied on the right, so with row vectors it acts
        // after BaseTransform.
        Matrix4 loc_ctrafo = BaseTransform;
        if(trafo.HasValue)
        {
            loc_ctrafo = BaseTransform * trafo.Value;
        }

        // is there a published version?
        Vector3[] locarr = null;
        // Chooses the vertex source under the shared lock. While busy it uses the published
        // snapshot if one exists, otherwise the raw field, so this method never waits in
        // GetVertices.
        lock(syncRoot)
        {
            if(IsBusy())
            {
                if(GetPublishedVertices() != null)
                {
                    locarr = GetPublishedVertices();
                }
                else
                {
                    locarr = Vertices;
                }
            }
            else
            {
                locarr = GetVertices();
            }
        }
        foreach(Vector3 vert in locarr)
        {
            // Only the 3x3 part is applied per vertex. The translation in Row3 shifts every point
            // by the same amount, so it is added once to min and max afterwards, which gives the
            // same box.
            xyz.X = vert.X * loc_ctrafo.Row0.X + vert.Y * loc_ctrafo.Row1.X + vert.Z * loc_ctrafo.Row2.X;
            xyz.Y = vert.X * loc_ctrafo.Row0.Y + vert.Y * loc_ctrafo.Row1.Y + vert.Z * loc_ctrafo.Row2.Y;
            xyz.Z = vert.X * loc_ctrafo.Row0.Z + vert.Y * loc_ctrafo.Row1.Z + vert.Z * loc_ctrafo.Row2.Z;

            if(!float.IsNaN(xyz.X) && !float.IsNaN(xyz.Y) && !float.IsNaN(xyz.Z))
            {
                if(xyz.X < min.X) min.X = xyz.X;
                if(xyz.Y < min.Y) min.Y = xyz.Y;
                if(xyz.Z < min.Z) min.Z = xyz.Z;
                if(xyz.X > max.X) max.X = xyz.X;
                if(xyz.Y > max.Y) max.Y = xyz.Y;
                if(xyz.Z > max.Z) max.Z = xyz.Z;
            }
        }
        min += loc_ctrafo.Row3.ToVector3();
        max += loc_ctrafo.Row3.ToVector3();
        return new BoundingBox(min, max);
    }

    /// <summary>
    /// gets boundingbox of the given triangles
    /// </summary>
    /// <param name="triangle_indices"></param>
    /// <returns></returns>
    public BoundingBox ComputeBoundsOf(List<int> triangle_indices)
    {
        // Bounds of the listed triangles' corners after TransformPoint; an index may repeat. An
        // empty list yields an inverted box with min at float.MaxValue.
        Vector3 min = new Vector3(float.MaxValue), max = new Vector3(float.MinValue);
        foreach(int ctri_idx in triangle_indices)
        {
            for(int ctri_vertex_idx = 0; ctri_vertex_idx < 3; ctri_vertex_idx++)
            {
                // get the index of the vertex for the actual triangle
                int vertex_idx = GetTriangles()[ctri_idx].VertexIndices[ctri_vertex_idx];
                Vector3 XYZ = TransformPoint(GetVertices()[vertex_idx]);

                if(XYZ.X < min.X) min.X = XYZ.X;
                if(XYZ.Y < min.Y) min.Y = XYZ.Y;
                if(XYZ.Z < min.Z) min.Z = XYZ.Z;
                if(XYZ.X > max.X) max.X = XYZ.X;
                if(XYZ.Y > max.Y) max.Y = XYZ.Y;
                if(XYZ.Z > max.Z) max.Z = XYZ.Z;
            }
        }

        return new BoundingBox(min, max);
    }

    /// <summary>
    /// transforms a direction by the inverse object transform and normalizes it
    /// </summary>
    /// <param name="vec">3d direction</param>
    public Vector3 TransformVertex(Vector3 vec)
    {
        // The result is normalized, so only the direction survives. TransformVertexTo uses the
        // same matrix without normalizing.
        return Vector3.TransformNormal(vec, inverseTransform).Normalized();
    }

    /// <summary>
    /// transforms a direction by the inverse object transform
    /// </summary>
    /// <param name="vec">3d direction</param>
    /// <param name="val">transformed direction</param>
    public void TransformVertexTo(ref Vector3 vec, out Vector3 val)
    {
        Vector3.TransformNormal(ref vec, ref inverseTransform, out val);
    }

    /// <summary>
    /// gets the transformed normal of a triangle
    /// </summary>
    public Vector3 GetTransformedNormal(int p)
    {
        return TransformVertex(GetTriangleNormal(p));
    }

    /// <summary>
    /// Gets the averaged normal of a vertex in local coords
    /// </summary>
    /// <param name="vertexIdx">vertex index</param>
    /// <returns></returns>
    public Vector3 GetVertexNormal(int vertexIdx)
    {
        // Does not build adjacency: until EnsureNeighbors or BuildAdjacency has run, every vertex
        // reports -Z.
        if(vertexNormals != null)
        {
            return vertexNormals[vertexIdx];
        }

        return -Vector3.UnitZ;
    }

    #region accessors

    public Vector3 GetTransformedVertexNormal(int p)
    {
        return TransformVertex(GetVertexNormal(p));
    }

    public Vector3[] GetTransformedVertices()
    {
        // Returns one entry per triangle, not per vertex. Each entry is the stored face normal
        // dotted with rows 0 to 2 of inverseTransform, which multiplies it by the transpose of the
        // inverse, the usual way to carry normals through a transform.
        Vector3[] result = new Vector3[GetTriangles().Length];
        Vector3 store = Vector3.Zero2;
        Matrix4 tf = inverseTransform;
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            store = GetTriangles()[i].Normal;

            result[i].X = store.X * tf.Row0.X + store.Y * tf.Row0.Y + store.Z * tf.Row0.Z;
            result[i].Y = store.X * tf.Row1.X + store.Y * tf.Row1.Y + store.Z * tf.Row1.Z;
            result[i].Z = store.X * tf.Row2.X + store.Y * tf.Row2.Y + store.Z * tf.Row2.Z;
        }

        // Renormalizes only when the inverse carries scale. With a uniform scale of 2, the inverse
        // halves each normal, so they are brought back to unit length. A pure rotation leaves them
        // at unit length already.
        if(tf.ScaleX() != 1f || tf.ScaleY() != 1f || tf.ScaleZ() != 1f)
        {
            for(int i = 0; i < GetTriangles().Length; i++)
            {
                result[i] = result[i].Normalized();
            }
        }
        return result;
    }

    public Triangle CreateFace(int i, Guid guid)
    {
        Vector3[] vertices = GetTriangleCorners(i);

        // The Triangle gets the world corners, gray, the given guid and index i. firstIndex to
        // thirdIndex carry the neighbour triangles, and fourthIndex to sixthIndex carry the vertex
        // indices.
        Triangle triangle = new Triangle(vertices[0], vertices[1], vertices[2], SKColors.Gray, guid, i);
        triangle.firstIndex = GetTriangles()[i].NeighborIndices[0];
        triangle.secondIndex = GetTriangles()[i].NeighborIndices[1];
        triangle.thirdIndex = GetTriangles()[i].NeighborIndices[2];
        triangle.fourthIndex = GetTriangles()[i].VertexIndices[0];
        triangle.fifthIndex = GetTriangles()[i].VertexIndices[1];
        triangle.sixthIndex = GetTriangles()[i].VertexIndices[2];

        return triangle;
    }

    public Vector3 GetFaceVertex(int i, int j)
    {
        // Uses the shared lock to choose a source that does not block. During a busy phase it
        // reads the per-corner snapshot at i * 3 + j (triangle 2, corner 1 is entry 7) or the raw
        // arrays. Otherwise it uses the waiting getters, which return at once because busy cannot
        // change while the lock is held.
        lock(syncRoot)
        {
            if(IsBusy())
            {
                if(GetPublishedVertices() != null)
                {
                    return GetPublishedVertices()[i * 3 + j];
                }
                else
                    return Vertices[Triangles[i].VertexIndices[j]];
            }
            else
                return GetVertices()[GetTriangles()[i].VertexIndices[j]];
        }
    }

    public float GetTriangleArea(int i)
    {
        // Passes the world corners and the transformed normal to the triangle's ComputeSolidAngle.
        // GetTriangleMeasure does the same with the local corners and the stored normal.
        Vector3[] tmp0 = GetTriangleCorners(i);
        Vector3 tmp1 = GetTransformedNormal(i);
        return GetTriangles()[i].ComputeSolidAngle(tmp0[0], tmp0[1], tmp0[2], tmp1);
    }

    public float GetTriangleMeasure(int i)
    {
        ref Triangle2 triangle = ref GetTriangles()[i];
        return triangle.ComputeSolidAngle(GetVertices()[GetTriangles()[i].VertexIndices[0]], GetVertices()[GetTriangles()[i].VertexIndices[1]], GetVertices()[GetTriangles()[i].VertexIndices[2]], GetTriangles()[i].Normal);
    }

    public Vector3 GetTriangleCentroid(int p)
    {
        // Average of the three local corners. Callers that need world space pass it through
        // TransformPoint, as BuildFaceInfos does.
        return (GetVertices()[GetTriangles()[p].VertexIndices[0]] + GetVertices()[GetTriangles()[p].VertexIndices[1]] + GetVertices()[GetTriangles()[p].VertexIndices[2]]) / 3f;
    }

    /// <summary>
    /// transform a vertex with object gizmos
    /// </summary>
    /// <param name="vec">vector to be transformed</param>
    /// <returns>transformed vector</returns>
    public Vector3 TransformPoint(Vector3 vec)
    {
        Vector3 temp = vec;
        temp = Vector3.Rotate(temp, BaseTransform);
        return temp;
    }

    public Vector3 GetTransformedVertex(int idx)
    {
        return TransformPoint(GetVertices()[idx]);
    }

    public Vector3[] GetTriangleCorners(int p)
    {
        // World corners through TransformPoint, used by picking, closest-point search and
        // CreateFace.
        Vector3 a = TransformPoint(GetVertices()[GetTriangles()[p].VertexIndices[0]]);
        Vector3 b = TransformPoint(GetVertices()[GetTriangles()[p].VertexIndices[1]]);
        Vector3 c = TransformPoint(GetVertices()[GetTriangles()[p].VertexIndices[2]]);
        return new Vector3[3] { a, b, c };
    }

    public Vector3[] GetWorldVertices()
    {
        // Computes v * M including the translation: each output component sums rows 0 to 2 scaled
        // by x, y and z, plus Row3. Under a pure translation by (5, 0, 0), the point (1, 0, 0)
        // becomes (6, 0, 0).
        Vector3[] ret_arr = new Vector3[GetVertices().Length];
        Matrix4 tmp_ctrafo = BaseTransform;
        for(int i = 0; i < GetVertices().Length; ++i)
        {
            Vector3 tmp_vert = GetVertices()[i];
            Vector3 ret_Vec = Vector3.Zero2;
            ret_Vec.X = tmp_vert.X * tmp_ctrafo.Row0.X + tmp_vert.Y * tmp_ctrafo.Row1.X + tmp_vert.Z * tmp_ctrafo.Row2.X + tmp_ctrafo.Row3.X;
            ret_Vec.Y = tmp_vert.X * tmp_ctrafo.Row0.Y + tmp_vert.Y * tmp_ctrafo.Row1.Y + tmp_vert.Z * tmp_ctrafo.Row2.Y + tmp_ctrafo.Row3.Y;
            ret_Vec.Z = tmp_vert.X * tmp_ctrafo.Row0.Z + tmp_vert.Y * tmp_ctrafo.Row1.Z + tmp_vert.Z * tmp_ctrafo.Row2.Z + tmp_ctrafo.Row3.Z;
            ret_arr[i] = ret_Vec;
        }
        return ret_arr;
    }

    public Vector3? PickPoint(Ray ray)
    {
        var hitList = new List<float>();

        for(int i = 0; i < GetTriangles().Length; i++)
        {
            Vector3[] trianglePointsPlane = GetTriangleCorners(i);
            // The plane's normal from the world corners, as FindClosestPoint takes it (the transformed stored normal is off on a scaled mesh).
            AxiralleToor triangle = new AxiralleToor(Vector3.Cross(trianglePointsPlane[1] - trianglePointsPlane[0], trianglePointsPlane[2] - trianglePointsPlane[0]).Normalized(), trianglePointsPlane[0]);

            // IntersectLine returns the ray parameter of the plane hit. Negative values lie behind
            // the ray origin and are dropped.
            float parameter = triangle.IntersectLine(ray);

            if(!(parameter < 0f))
            {
                Vector3 hitPointPlane = ray.StepFrom(parameter);

                // A plane hit counts only if it falls inside the triangle's world corners.
                if(GeometryIntersection.IsPointInTriangle(hitPointPlane, trianglePointsPlane[0], trianglePointsPlane[1], trianglePointsPlane[2]))
                {
                    hitList.Add(parameter);
                }
            }
        }

        if(hitList.Count == 0)
            return null;

        // Sorting in descending order and taking the last element picks the smallest parameter,
        // the hit nearest the ray origin. Hits 5, 2 and 9 sort to 9, 5, 2 and yield 2.
        float nearestHit = hitList.OrderByDescending(hit => hit).Last();

        return ray.StepFrom(nearestHit);
    }

    #endregion
    /// <summary>
    /// bakes the transform into the vertices, flips the winding of all triangles and recalculates normals and boundingbox after
    /// </summary>
    public void FlipWinding()
    {
        // Vertices are baked into world space and the transforms reset first, so the flip and the
        // new normals work on the final positions.
        SetVertices(GetWorldVertices());
        ResetTransforms();

        for(int i = 0; i < GetTriangles().Length; ++i)
        {
            // Swapping corners 1 and 2 reverses the winding. Edge j runs from corner j to corner
            // j+1, so (v0, v1, v2) becoming (v0, v2, v1) turns old edge 2 (v2, v0) into edge 0 and
            // old edge 0 into edge 2, while edge 1 keeps its pair. Swapping neighbours 0 and 2
            // keeps each neighbour on its edge.
            int swi = GetTriangles()[i].VertexIndices[1];
            GetTriangles()[i].VertexIndices[1] = GetTriangles()[i].VertexIndices[2];
            GetTriangles()[i].VertexIndices[2] = swi;

            int _sw = GetTriangles()[i].NeighborIndices[0];
            GetTriangles()[i].NeighborIndices[0] = GetTriangles()[i].NeighborIndices[2];
            GetTriangles()[i].NeighborIndices[2] = _sw;
        }
        // Normals are recomputed from the new winding, adjacency is rebuilt, bounds are
        // recalculated, and Finish marks the buffers for upload.
        RecomputeNormals();
        BuildAdjacency();

        RecalculateBounds();
        Finish();
    }

    /// <summary>
    /// transform a vertex with the inverse object gizmos
    /// </summary>
    /// <param name="vec">vector to be transformed</param>
    /// <returns>transformed vector</returns>
    public Vector3 InverseTransformVertex(Vector3 vec)
    {
        Vector3 ret_vec = vec;
        ret_vec = Vector3.Rotate(ret_vec, inverseTransform);
        return ret_vec;
    }

    public Vector3 GetBoundsCenter()
    {
        // Centre of the local bounding box, passed through TransformPoint.
        return TransformPoint(GetBounds().Center());
    }

    public List<Vector2> GetVertexPositions()
    {
        List<Vector2> ret_list = new List<Vector2>();

        // Drops Z after TransformPoint, giving one XY point per vertex in vertex order.
        for(int i = 0; i < GetVertices().Length; i++)
        {
            Vector3 temp_vert = TransformPoint(GetVertices()[i]);
            ret_list.Add(new Vector2(temp_vert.X, temp_vert.Y));
        }
        return ret_list;
    }

    public List<Triangle> CollectFaces(int p, SKColor c, Guid g, float deltaZ, bool boundary, List<List<IndexPair>> boundaryContours)
    {
        List<int> linTriangles = new List<int>();
        List<IndexPair> tempBoundaries = new List<IndexPair>();

        //determine candidates
        if(IsFacingPlane(p, deltaZ))
            linTriangles.Add(p);

        // The seed is enqueued even when it fails IsFacingPlane, so its qualifying neighbours are
        // still reached. Only triangles that pass the test are added to the result.
        Queue<int> trianglesQueue = new Queue<int>();
        trianglesQueue.Enqueue(p);

        while(trianglesQueue.Count > 0)
        {
            int idxT = trianglesQueue.Dequeue();
            // look from current triangle towards each of the 3 other candidates
            for(int j = 0; j < 3; j++)
            {
                // An edge bounds the region when its neighbour fails the test or when it has no
                // neighbour. Such edges are collected only when boundary is true.
                int currTriNeighbour = GetTriangles()[idxT].NeighborIndices[j];

                if(currTriNeighbour != -1)
                {
                    if(IsFacingPlane(currTriNeighbour, deltaZ))
                    {
                        // found next triangle
                        if(!linTriangles.Contains(currTriNeighbour))
                        {
                            linTriangles.Add(currTriNeighbour);
                            trianglesQueue.Enqueue(currTriNeighbour);
                        }
                    }
                    else if(boundary)
                    {
                        // got a boundary edge, and there is another triangle over this edge
                        tempBoundaries.Add(GetTriangles()[idxT].GetTraversalEdge(j));
                    }
                }
                else if(boundary)
                {
                    // got a boundary edge and there is nothing over this edge
                    tempBoundaries.Add(GetTriangles()[idxT].GetTraversalEdge(j));
                }
            }
        }

        if(boundary && boundaryContours != null)
        {
            // if we have boundaries we can resort them into contours
            var currentEdgeContour = new List<IndexPair>();
            // Chains boundary edges into closed contours: an open contour grows by the first
            // remaining edge whose Start equals the contour's last End. With (1,2), (2,3), (3,1),
            // the contour closes after three steps and is stored reversed as (3,1), (2,3), (1,2).
            while(tempBoundaries.Count > 0)
            {
                // if current contour is empty add new entry from remaining edges
                if(currentEdgeContour.Count == 0)
                {
                    var currEdge = tempBoundaries[0];
                    currentEdgeContour.Add(currEdge);
                    tempBoundaries.RemoveAt(0);
                }
                else
                {// search next match
                    var tempEdge = tempBoundaries.FirstOrDefault(e => e.Start == currentEdgeContour.Last().End);

                    // When no edge matches, FirstOrDefault returns the default pair with Start and
                    // End 0. The open contour is then dropped, and its edges stay out of the pool.
                    if(tempEdge.Start == 0 && tempEdge.End == 0)
                    {
                        // not finishing a closed path, forgetting path
                        currentEdgeContour.Clear();
                    }
                    else
                    {
                        currentEdgeContour.Add(tempEdge);
                        tempBoundaries.Remove(tempEdge);

                        if(currentEdgeContour.Last().End == currentEdgeContour.First().Start)
                        {// closed path, saving in list and resetting current contour
                            currentEdgeContour.Reverse();
                            boundaryContours.Add(currentEdgeContour);
                            currentEdgeContour = new List<IndexPair>();
                        }
                    }
                }
            }
        }

        // Result triangles use world corners read through GetFaceVertex, so they follow the
        // published snapshot during a busy phase.
        var animPainted_vertices_indices = new List<Triangle>();

        // convert into format for viewer
        foreach(int animIndex in linTriangles)
            animPainted_vertices_indices.Add(new Triangle(TransformPoint(GetFaceVertex(animIndex, 0)), TransformPoint(GetFaceVertex(animIndex, 1)), TransformPoint(GetFaceVertex(animIndex, 2)), c, g, animIndex));

        return animPainted_vertices_indices;
    }

    public List<Triangle> CollectConnectedFaces(int p)
    {
        // Here p is a vertex index. Every upward-facing face around it seeds the flood, which then
        // spreads to neighbours that also face upward within 10 degrees. Output triangles carry
        // the mesh colour and a default guid.
        EnsureNeighbors();

        int j;
        List<int> linTriangles = new List<int>();

        Queue<int> trianglesQueue = new Queue<int>();
        foreach(int neighborId in vertexFaces[p])
        {
            if(IsFaceUpward(neighborId))
            {
                trianglesQueue.Enqueue(neighborId);
                linTriangles.Add(neighborId);
            }
        }

        while(trianglesQueue.Count > 0)
        {
            int idxT = trianglesQueue.Dequeue();
            // look from current triangle towards each of the 3 other candidates
            for(j = 0; j < 3; j++)
            {
                if(GetTriangles()[idxT].NeighborIndices[j] != -1)
                {
                    int neighId = GetTriangles()[idxT].NeighborIndices[j];
                    // found next triangle
                    if(IsFaceUpward(neighId) && !linTriangles.Contains(neighId))
                    {
                        linTriangles.Add(neighId);
                        trianglesQueue.Enqueue(neighId);
                    }
                }
            }
        }

        var animPainted_vertices_indices = new List<Triangle>();

        // convert into format for viewer
        foreach(int animIndex in linTriangles)
            animPainted_vertices_indices.Add(new Triangle(TransformPoint(GetFaceVertex(animIndex, 0)), TransformPoint(GetFaceVertex(animIndex, 1)), TransformPoint(GetFaceVertex(animIndex, 2)), GetColor(), default(Guid), animIndex));

        return animPainted_vertices_indices;
    }

    public FoldResult TraceFolds(int start, HashSet<IndexPair> excludedEdges, bool[] visited, float maxHeight, Vector3[] normals, Vector3[] positions, List<Stopwatch> timers)
    {
        // A breadth-first walk over triangles from start; result.GetVertices collects triangle
        // indices. visited is indexed by triangle and belongs to the caller, so several calls do
        // not revisit faces. timers must hold at least nine stopwatches, indexed 0 to 8.
        timers[0].Start();
        FoldResult result = new FoldResult();
        result.GetVertices().Add(start);
        visited[start] = true;
        HashSet<GridPosition> boundaries = new HashSet<GridPosition>();
        Queue<int> queue = new Queue<int>();
        queue.Enqueue(start);
        timers[0].Stop();

        while(queue.Count > 0)
        {
            int current = queue.Dequeue();
            for(int j = 0; j < 3; j++)
            {
                timers[1].Start();
                // An open edge becomes a boundary entry carrying this triangle and -1. The
                // boundaries set stays local and is not returned.
                if(GetTriangles()[current].NeighborIndices[j] == -1)
                {
                    GridPosition boundaryEdge = GetTriangles()[current].GetEdgeForVertex(j);
                    boundaryEdge.rowSpan = current;
                    boundaryEdge.columnSpan = -1;
                    boundaryEdge.position = GetTriangles()[current].Normal;
                    TransformVertexTo(ref boundaryEdge.Origin, out boundaryEdge.Extent);
                    boundaries.Add(boundaryEdge);
                }
                else
                {
                    timers[1].Stop();
                    timers[2].Start();
                    int neighbor = GetTriangles()[current].NeighborIndices[j];
                    timers[6].Start();
                    // A neighbour whose caller-supplied normal has Z below maxHeight joins the
                    // region; otherwise the shared edge is tested as a fold.
                    bool below = normals[neighbor].Z < maxHeight;
                    timers[6].Stop();
                    if(below)
                    {
                        if(!visited[neighbor])
                        {
                            visited[neighbor] = true;
                            timers[7].Start();
                            result.GetVertices().Add(neighbor);
                            timers[7].Stop();
                            timers[8].Start();
                            queue.Enqueue(neighbor);
                            timers[8].Stop();
                        }
                    }
                    else
                    {
                        timers[2].Stop();
                        timers[3].Start();
                        GridPosition fold = GetTriangles()[current].GetEdgeForVertex(j);
                        fold.rowSpan = current;
                        fold.columnSpan = neighbor;
                        fold.position = (GetTriangles()[current].Normal + GetTriangles()[neighbor].Normal) / 2f;
                        TransformVertexTo(ref fold.Origin, out fold.Extent);
                        Vector3 normal = normals[current];
                        // firstIndex and secondIndex are the vertices that ChooseComponent picks
                        // from each triangle for the edge's row and column. The angle between the
                        // current normal and the direction from the first to the second decides
                        // whether the fold counts.
                        int firstIndex = GetTriangles()[fold.rowSpan].VertexIndices.ChooseComponent(fold.row, fold.column);
                        int secondIndex = GetTriangles()[fold.columnSpan].VertexIndices.ChooseComponent(fold.row, fold.column);
                        timers[3].Stop();
                        timers[4].Start();
                        Vector3 across = positions[secondIndex] - positions[firstIndex];
                        Vector3 direction = across.Normalized();
                        float angle = MathUtil.ArcCosineClamped(Vector3.DotProduct(normal, direction)) * MathUtil.RadToDeg;
                        timers[4].Stop();
                        timers[5].Start();
                        // A fold is kept when the angle exceeds 80 degrees and the edge is not in
                        // excludedEdges in either direction.
                        if(angle > 80f && !excludedEdges.Contains(GetTriangles()[current].GetTraversalEdge(j)) && !excludedEdges.Contains(GetTriangles()[current].GetReverseEdge(j)))
                        {
                            result.GetEdges().Add(fold);
                        }
                        timers[5].Stop();
                    }
                }
            }
        }
        return result;
    }

    public NodeBase[] BuildFaceInfos()
    {
        // Builds one node per triangle with world-space bounds, the world centroid, the global
        // pick id, the transformed normal and the world corners. The start values of ±1e30 are
        // replaced by the first corner.
        NodeBase[] nodes = new NodeBase[GetTriangles().Length];
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            Vector3 min = new Vector3(1e+30f);
            Vector3 max = new Vector3(-1e+30f);
            for(int j = 0; j < 3; j++)
            {
                Vector3 XYZ = TransformPoint(GetFaceVertex(i, j));
                if(XYZ.X < min.X) min.X = XYZ.X;
                if(XYZ.Y < min.Y) min.Y = XYZ.Y;
                if(XYZ.Z < min.Z) min.Z = XYZ.Z;
                if(XYZ.X > max.X) max.X = XYZ.X;
                if(XYZ.Y > max.Y) max.Y = XYZ.Y;
                if(XYZ.Z > max.Z) max.Z = XYZ.Z;
            }
            nodes[i] = new NodeBase(max, min, i, TransformPoint(GetTriangleCentroid(i)), GetGlobalIndex(i), TransformVertex(GetTriangleNormal(i)), TransformPoint(GetFaceVertex(i, 0)), TransformPoint(GetFaceVertex(i, 1)), TransformPoint(GetFaceVertex(i, 2)));
        }
        return nodes;
    }

    public Entity[] BuildBoundingBoxes()
    {
        // Boxes are in local coordinates, read through GetFaceVertex, unlike BuildFaceInfos, which
        // transforms the corners. Each Entity keeps the triangle index and this mesh.
        Entity[] boxes = new Entity[GetTriangles().Length];
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            Vector3 min = new Vector3(1e+30f);
            Vector3 max = new Vector3(-1e+30f);
            for(int j = 0; j < 3; j++)
            {
                Vector3 vertex = GetFaceVertex(i, j);
                min = Vector3.ComponentMin(min, vertex);
                max = Vector3.ComponentMax(max, vertex);
            }
            boxes[i] = new Entity(max, min, i, this);
        }
        return boxes;
    }

    public void FillBounds(float[] min, float[] max)
    {
        // Both arrays need three slots per triangle, laid out as min[i * 3 + axis], so triangle 2
        // uses slots 6, 7 and 8. Mismatched or wrong lengths throw ArgumentException before
        // anything is written. Values are local coordinates.
        if(min.Length != max.Length)
            throw new ArgumentException(ResourceStrings.GetString(1582530418));
        if(min.Length != GetTriangles().Length * 3)
            throw new ArgumentException(ResourceStrings.GetString(1582530322));

        for(int i = 0; i < min.Length; i++)
        {
            min[i] = float.MaxValue;
            max[i] = float.MinValue;
        }

        float x = 0f;
        float y = 0f;
        float z = 0f;
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                x = GetVertices()[GetTriangles()[i].VertexIndices[j]].X;
                y = GetVertices()[GetTriangles()[i].VertexIndices[j]].Y;
                z = GetVertices()[GetTriangles()[i].VertexIndices[j]].Z;
                if(x < min[i * 3]) min[i * 3] = x;
                if(y < min[i * 3 + 1]) min[i * 3 + 1] = y;
                if(z < min[i * 3 + 2]) min[i * 3 + 2] = z;
                if(x > max[i * 3]) max[i * 3] = x;
                if(y > max[i * 3 + 1]) max[i * 3 + 1] = y;
                if(z > max[i * 3 + 2]) max[i * 3 + 2] = z;
            }
        }
    }

    public Entity GetTriangleBox(int i)
    {
        // Local-space box of one triangle, the same as one element of BuildBoundingBoxes.
        Vector3 min = new Vector3(1e+30f);
        Vector3 max = new Vector3(-1e+30f);
        for(int j = 0; j < 3; j++)
        {
            Vector3 vertex = GetFaceVertex(i, j);
            min = Vector3.ComponentMin(min, vertex);
            max = Vector3.ComponentMax(max, vertex);
        }
        return new Entity(max, min, i, this);
    }

    public Vector3 FindClosestPoint(Vector3 point)
    {
        // Checks every triangle in world space and keeps the nearest candidate; on a tie the
        // earlier triangle wins. With no triangles it returns the default vector.
        float bestDistance = float.MaxValue;
        Vector3 closest = default(Vector3);
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            Vector3[] corners = GetTriangleCorners(i);
            // The plane's normal from the world corners: the stored normal through TransformVertex is off on a scaled mesh (a support's beam).
            Vector3 normal = Vector3.Cross(corners[1] - corners[0], corners[2] - corners[0]).Normalized();
            Vector3 candidate = GetTriangles()[i].ClosestPoint(corners[0], corners[1], corners[2], point, normal);
            float distance = (candidate - point).Length();
            if(distance < bestDistance)
            {
                bestDistance = distance;
                closest = candidate;
            }
        }
        return closest;
    }

    public bool IsFacingPlane(int i, float angle)
    {
        // Tests the transformed normal with the triangle's IsFacingDownWithinAngle and the given
        // angle. IsFaceUpward uses IsFacingUpWithinAngle with a fixed 10.
        Vector3 normal = TransformVertex(GetTriangleNormal(i));
        return GetTriangles()[i].IsFacingDownWithinAngle(normal, angle);
    }

    public bool IsFaceUpward(int i)
    {
        Vector3 normal = TransformVertex(GetTriangleNormal(i));
        return GetTriangles()[i].IsFacingUpWithinAngle(normal, 10f);
    }

    public int GetVertexIndex(uint index)
    {
        // Maps a global pick id to a triangle index, or returns -1 outside the mesh's range. With
        // base 1000, id 1007 gives 7. GetGlobalIndex is the reverse mapping.
        if(index < GetBaseIndex() || index >= (long)GetBaseIndex() + CountTriangles())
            return -1;
        return (int)(index - GetBaseIndex());
    }

    public uint GetGlobalIndex(int index)
    {
        return (uint)(index + (int)GetBaseIndex());
    }

    public bool IsMirrored()
    {
        return !GeometryExtensions.ContainsNaN(BaseTransform);
    }

    #region transforms

    public void ApplyTransform(Vector3 a, Vector3 b, Vector3 c, bool p)
    {
        // Applies the rotation that MatrixFactory.AlignVectorsRotation builds from the three
        // vectors; the flag is not read.
        ApplyMatrix(MatrixFactory.AlignVectorsRotation(a, b, c));
    }

    public void ApplyTransform(float x, float y, float z, Vector3 center, bool p)
    {
        // When all three angles are zero, no matrix is applied.
        if(x != 0f || y != 0f || z != 0f)
            ApplyMatrix(MatrixFactory.RotateAroundAxis(x, y, z, center));
    }

    public void Translate(Vector3 vec)
    {
        Translate(vec.X, vec.Y, vec.Z);
    }

    public virtual void Translate(float x, float y, float z)
    {
        ApplyMatrix(MatrixFactory.FromTranslation(x, y, z));
    }

    public void ScaleBy(float x, float y, float z, Vector3 center)
    {
        ApplyMatrix(MatrixFactory.CenterTransform(x, y, z, center));
        // Within 0.001 of a uniform scale, the cached measures are scaled directly: volume by x
        // cubed and area by x squared. For example, x = 2 turns volume 10 into 80 and area 5 into
        // 20. Otherwise both are marked dirty for recomputation.
        if(GeometryExtensions.IsWithinTolerance(x, y, 0.001f))
        {
            if(GeometryExtensions.IsWithinTolerance(y, z, 0.001f))
            {
                SetVolume(GetVolume() * x * x * x);
                SetArea(GetArea() * x * x);
                return;
            }
        }
        areaDirty = true;
        volumeDirty = true;
    }

    public void ResetTransforms()
    {
        // Sets all four matrices to Matrix4.None2, which also discards any pending transform.
        BaseTransform = Matrix4.None2;
        inverseTransform = Matrix4.None2;
        pendingTransform = Matrix4.None2;
        pendingInverseTransform = Matrix4.None2;
    }

    public void ApplyMatrix(Matrix4 matrix)
    {
        // While the view is engaged or slicing, changes collect in pendingTransform and
        // BaseTransform stays as it is; otherwise they go straight into BaseTransform. Both paths
        // right-multiply, so with row vectors the new matrix acts after the existing ones, and
        // each path refreshes its own inverse.
        if(AppSettings.ViewOptions.IsEngaged || AppSettings.IsSliceEnabled)
        {
            pendingTransform *= matrix;
            pendingInverseTransform = pendingTransform.Inverted();
            return;
        }
        BaseTransform *= matrix;
        inverseTransform = BaseTransform.Inverted();
    }

    public Matrix4 GetActiveTransform(bool inverse)
    {
        if(inverse)
            return inverseTransform;
        return BaseTransform;
    }

    public Matrix4 GetCombinedTransform()
    {
        // BaseTransform followed by pendingTransform, the placement that Render shows while a
        // transform is pending.
        return BaseTransform * pendingTransform;
    }

    public Matrix4 TakePendingTransform()
    {
        // Returns Matrix4.Zero when nothing is pending, which callers can tell apart from a real
        // transform. Otherwise it returns the pending matrix and resets both pending matrices.
        Matrix4 result = Matrix4.Zero;
        if(pendingTransform != Matrix4.None2)
        {
            result = pendingTransform;
            pendingTransform = Matrix4.None2;
            pendingInverseTransform = Matrix4.None2;
        }
        return result;
    }
    #endregion

    #region rendering

    public void ResetRenderState()
    {
        // Forgets the GL handles without deleting them and suspends the crease renderer. Suspend
        // is the variant that deletes the objects first.
        vertexBuffer = -1;
        normalBuffer = -1;
        extraBuffer = -1;
        vertexArray = -1;
        TriangleCount = 0;
        if(creaseRenderer != null)
            creaseRenderer.Suspend();
    }

    public virtual void Suspend()
    {
        // Deletes only the objects that exist, then resets the handles, so a second call does
        // nothing further.
        if(vertexBuffer != -1)
            AppHost.GetGl().DeleteBuffer(vertexBuffer);
        if(normalBuffer != -1)
            AppHost.GetGl().DeleteBuffer(normalBuffer);
        if(extraBuffer != -1)
            AppHost.GetGl().DeleteBuffer(extraBuffer);
        if(vertexArray != -1)
            AppHost.GetGl().DeleteVertexArray(vertexArray);
        if(creaseRenderer != null && creaseRenderer.HasHandle())
            creaseRenderer.Suspend();
        ResetRenderState();
    }

    public bool HasNoVertexBuffer()
    {
        return vertexBuffer == -1;
    }

    public void Finish()
    {
        needsUpload = true;
    }

    public virtual void Begin()
    {
        // An existing vertex array is deleted first, so repeated uploads do not leave old GL
        // objects behind.
        if(vertexArray > -1)
            Suspend();

        TriangleCount = Triangles.Length;
        Vector3[] positions;
        Vector3[] normals = new Vector3[Triangles.Length * 3];
        positions = null;
        // During a busy phase the published snapshot, already in per-corner order, is uploaded as
        // it is. Otherwise positions are expanded from the index triangles, with corner j of
        // triangle i at i * 3 + j.
        if(IsBusy())
        {
            if(GetPublishedVertices() != null)
                positions = GetPublishedVertices();
        }
        if(positions == null)
        {
            positions = new Vector3[GetTriangles().Length * 3];
            for(int i = 0; i < GetTriangles().Length; i++)
            {
                for(int j = 0; j < 3; j++)
                {
                    positions[i * 3 + j] = GetVertices()[GetTriangles()[i].VertexIndices[j]];
                }
            }
        }
        // Each face normal is repeated on its three corners, which gives flat shading.
        for(int i = 0; i < Triangles.Length; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                normals[i * 3 + j] = Triangles[i].Normal;
            }
        }

        // Attribute 0 holds positions and attribute 1 holds normals, with the normalized flag set.
        // Both are unbound at the end, and needsUpload is cleared.
        AppHost.GetGl().GenVertexArrays(1, out vertexArray);
        AppHost.GetGl().BindVertexArray(vertexArray);
        vertexBuffer = AppHost.GetGl().GenBuffer();
        normalBuffer = AppHost.GetGl().GenBuffer();

        AppHost.GetGl().BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
        AppHost.GetGl().BufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(positions.Length * Vector3.SizeInBytes), positions, BufferUsage.StaticDraw);
        AppHost.GetGl().VertexAttribPointer(0, 3, ArrayUniform.Float, false, Vector3.SizeInBytes, 0);
        AppHost.GetGl().EnableVertexAttribArray(0);

        AppHost.GetGl().BindBuffer(BufferTarget.ArrayBuffer, normalBuffer);
        AppHost.GetGl().BufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(normals.Length * Vector3.SizeInBytes), normals, BufferUsage.StaticDraw);
        AppHost.GetGl().VertexAttribPointer(1, 3, ArrayUniform.Float, true, Vector3.SizeInBytes, 0);
        AppHost.GetGl().EnableVertexAttribArray(1);

        AppHost.GetGl().BindVertexArray(0);
        AppHost.GetGl().BindBuffer(BufferTarget.ArrayBuffer, 0);
        needsUpload = false;
    }

    public virtual void Render(SliceHeader? slice, GlTexture texture)
    {
        // While a transform is pending in engaged view, BaseTransform temporarily includes it, so
        // the mesh draws at the new placement. The ghost block below multiplies by
        // pendingInverseTransform to restore the old placement. The two blocks must stay paired,
        // or BaseTransform keeps the pending step.
        if(AppSettings.ViewOptions.IsEngaged && pendingTransform != Matrix4.None2 && !AppSettings.IsSliceUpdating)
        {
            BaseTransform *= pendingTransform;
            inverseTransform = BaseTransform.Inverted();
        }

        // Blending is enabled here and disabled again in RenderEffects under the same test.
        if(ShouldDrawOutline())
            AppHost.GetGl().Enable(BufferBinding.Blend);

        Graphics2.GetMeshShader().Apply(GetActiveTransform(false), GetActiveTransform(true), BitmapHelpers.ToNormalizedColor(GetColor()), AppSettings.RenderStyle, GetScale(), IsHighlighted(), IsVisibleInView(), default(Color4?), slice);

        // The texture is applied only outside engaged view.
        if(!AppSettings.ViewOptions.IsEngaged)
            texture?.Apply(true);

        DrawTriangles();
        texture?.Unbind();

        // Draws the old placement as a gray, half-tone ghost with blending, then turns blending
        // off.
        if(AppSettings.ViewOptions.IsEngaged && pendingTransform != Matrix4.None2 && !AppSettings.IsSliceUpdating)
        {
            // draw the original position as a ghost
            BaseTransform *= pendingInverseTransform;
            inverseTransform = BaseTransform.Inverted();
            AppHost.GetGl().Enable(BufferBinding.Blend);
            Graphics2.GetMeshShader().Apply(GetActiveTransform(false), GetActiveTransform(true), BitmapHelpers.ToNormalizedColor(new SKColor(127, 127, 127)), ViewStyle.Default, 1f, false, false, new Color4(0.5f, 0.5f, 0.5f, 1f), default(SliceHeader?));
            DrawTriangles();
            AppHost.GetGl().Disable(BufferBinding.Blend);
        }

        RenderEffects();

        // Children and debug overlays are skipped when a raft is enabled.
        if(!AppSettings.IsRaftEnabled)
        {
            RenderChildren();
            DrawDebugOverlays();
        }
    }

    public virtual void RenderPicks()
    {
        DrawContext context = Graphics2.GetPickContext();
        // Draws into the pick context with this mesh's base index, the same base that
        // ContainsIndex and GetVertexIndex use to map ids back.
        context.BeginPick(BaseTransform, PickTarget.Faces, GetBaseIndex(), true);
        DrawTriangles();
        RenderChildren();
        Graphics2.GetPickContext().EndPick();
    }

    public bool ShouldDrawOutline()
    {
        // True when the scale is below 1, when the mesh is hovered, or when the view style is the
        // default.
        if(GetScale() < 1f)
            return true;
        if(IsVisibleInView())
            return true;
        return AppSettings.RenderStyle == ViewStyle.Default;
    }

    public bool IsVisibleInView()
    {
        // Returns false in the default style, and false for a FaceMesh under a custom tool.
        // Otherwise it is true when the viewport's hovered pick id falls in this mesh's range.
        if(AppSettings.RenderStyle == ViewStyle.Default)
            return false;

        if(this is FaceMesh)
        {
            if(AppSettings.HasCustomTool())
                return false;
            return ContainsIndex(AppHost.GetViewport().PickResult.HoveredId);
        }

        return ContainsIndex(AppHost.GetViewport().PickResult.HoveredId);
    }

    public virtual void DrawTriangles()
    {
        // Uploads lazily: if there is no vertex array yet or Finish has requested an upload, Begin
        // runs before the draw call.
        if(vertexArray == -1 || needsUpload)
            Begin();

        AppHost.GetGl().BindVertexArray(vertexArray);
        AppHost.GetGl().DrawArrays(DrawCall.Triangles, 0, TriangleCount * 3);
        AppHost.GetGl().BindVertexArray(0);
    }

    public virtual void DrawDebugOverlays()
    {
        // Draws nothing while drain or multi-material is on, or while an active view is set.
        if(AppSettings.IsDrainEnabled || AppSettings.IsMultiMaterial)
            return;
        if(AppSettings.GetActiveView() != null)
            return;

        AppHost.GetGl().LineWidth(2f);

        if(AppSettings.IsMeasuring && CreaseEdges != null)
        {
            AppHost.GetGl().Disable(BufferBinding.DepthTest);
            foreach(IndexPair edge in CreaseEdges)
            {
                WireMesh.DrawLine(GetTransformedVertex(edge.Start), GetTransformedVertex(edge.End), BitmapHelpers.ToNormalizedColor(SKColors.Pink), 2f);
            }
            AppHost.GetGl().Enable(BufferBinding.DepthTest);
        }

        // paletteIndex is shared, so the first gap chain takes the palette slot after the last
        // chain group.
        int paletteIndex = 0;
        if(AppSettings.IsSnapping)
        {
            if(ChainGroups != null)
            {
                AppHost.GetGl().Disable(BufferBinding.DepthTest);
                foreach(List<IndexPair> chain in ChainGroups)
                {
                    SKColor chainColor = AppSettings.GetPaletteColor(paletteIndex);
                    foreach(IndexPair edge in chain)
                    {
                        WireMesh.DrawLine(GetTransformedVertex(edge.Start), GetTransformedVertex(edge.End), BitmapHelpers.ToNormalizedColor(chainColor), 2f);
                    }
                    paletteIndex++;
                }
                AppHost.GetGl().Enable(BufferBinding.DepthTest);
            }
        }

        if(AppSettings.IsPreviewing && GapChains != null)
        {
            AppHost.GetGl().Disable(BufferBinding.DepthTest);
            foreach(List<IndexPair> chain in GapChains)
            {
                SKColor chainColor = AppSettings.GetPaletteColor(paletteIndex);
                foreach(IndexPair edge in chain)
                {
                    WireMesh.DrawLine(GetTransformedVertex(edge.Start), GetTransformedVertex(edge.End), BitmapHelpers.ToNormalizedColor(chainColor), 2f);
                }
                paletteIndex++;
            }
            AppHost.GetGl().Enable(BufferBinding.DepthTest);
        }

        if(AppSettings.IsMoving && SeamEdges != null)
        {
            AppHost.GetGl().Disable(BufferBinding.DepthTest);
            foreach(IndexPair edge in SeamEdges)
            {
                WireMesh.DrawLine(GetTransformedVertex(edge.Start), GetTransformedVertex(edge.End), BitmapHelpers.ToNormalizedColor(SKColors.Purple), 2f);
            }
            AppHost.GetGl().Enable(BufferBinding.DepthTest);
        }

        if(AppSettings.IsRotating && PairedFaces != null)
        {
            foreach(PairIndex pair in PairedFaces)
            {
                GridIndex first = GetTriangles()[pair.Row].VertexIndices;
                GridIndex second = GetTriangles()[pair.Column].VertexIndices;
                // j runs one step ahead of i and wraps to 0, which gives the edges (0,1), (1,2)
                // and (2,0) of each triangle.
                for(int i = 0, j = 1; i < 3; i++, j++)
                {
                    if(j == 3)
                        j = 0;
                    WireMesh.DrawLine(TransformPoint(GetVertices()[first[i]]), TransformPoint(GetVertices()[first[j]]), BitmapHelpers.ToNormalizedColor(SKColors.LightPink), 2f);
                    WireMesh.DrawLine(TransformPoint(GetVertices()[second[i]]), TransformPoint(GetVertices()[second[j]]), BitmapHelpers.ToNormalizedColor(SKColors.LightPink), 2f);
                }
            }
        }

        if(AppSettings.IsScaling && FlaggedFaces != null)
        {
            AppHost.GetGl().Disable(BufferBinding.DepthTest);
            foreach(int face in FlaggedFaces)
            {
                for(int i = 0, j = 1; i < 3; i++, j++)
                {
                    if(j == 3)
                        j = 0;
                    WireMesh.DrawLine(GetTransformedVertex(GetTriangles()[face].VertexIndices[i]), GetTransformedVertex(GetTriangles()[face].VertexIndices[j]), BitmapHelpers.ToNormalizedColor(SKColors.GreenYellow), 2f);
                }
            }
            AppHost.GetGl().Enable(BufferBinding.DepthTest);
        }

        if(AppSettings.IsSelecting && FaceTriples != null)
        {
            AppHost.GetGl().Disable(BufferBinding.DepthTest);
            foreach(int[] triple in FaceTriples)
            {
                // A triple with all three indices equal marks a single vertex and is drawn as a
                // point.
                if(triple[0] == triple[1] && triple[2] == triple[1])
                {
                    PointRenderer.RenderStatic(TransformPoint(GetVertices()[triple[0]]), BitmapHelpers.ToNormalizedColor(SKColors.HotPink), 10f);
                }
                else
                {
                    for(int i = 0, j = 1; i < 3; i++, j++)
                    {
                        if(j == 3)
                            j = 0;
                        WireMesh.DrawLine(TransformPoint(GetVertices()[triple[i]]), TransformPoint(GetVertices()[triple[j]]), BitmapHelpers.ToNormalizedColor(SKColors.HotPink), 4f);
                    }
                }
            }
            AppHost.GetGl().Enable(BufferBinding.DepthTest);
        }

        if(AppSettings.IsDirty && SelectedFaces != null)
        {
            AppHost.GetGl().Disable(BufferBinding.DepthTest);
            foreach(int face in SelectedFaces)
            {
                GridIndex corners = GetTriangles()[face].VertexIndices;
                if(corners[0] == corners[1] && corners[2] == corners[1])
                {
                    PointRenderer.RenderStatic(TransformPoint(GetVertices()[corners[0]]), BitmapHelpers.ToNormalizedColor(SKColors.Magenta), 10f);
                }
                else
                {
                    for(int i = 0, j = 1; i < 3; i++, j++)
                    {
                        if(j == 3)
                            j = 0;
                        WireMesh.DrawLine(TransformPoint(GetVertices()[corners[i]]), TransformPoint(GetVertices()[corners[j]]), BitmapHelpers.ToNormalizedColor(SKColors.Magenta), 4f);
                    }
                }
            }
            AppHost.GetGl().Enable(BufferBinding.DepthTest);
        }
    }

    public virtual void RenderChildren()
    {
        // Only a FaceMesh draws children, and not while models are loading. The owning model is
        // the loaded one whose first mesh has this mesh's id.
        if(!(this is FaceMesh))
            return;
        if(AppSettings.GetIsLoading())
            return;

        RenderContext context = AppSettings.LoadedModels
            .Where(m => m.GetMeshes().Count > 0)
            .ToList()
            .FirstOrDefault(m => m.GetMeshes().First().GetId().Equals(GetId()));
        if(context == null)
            return;
        if(context.overlay == null)
            return;

        // With the selection task, visible items are bound to this mesh and refreshed, and the
        // active element is drawn. With the support refresh tool, every element is drawn and items
        // are refreshed unless drain is on. With no custom tool, only the active element is drawn.
        if(AppSettings.IsToolOfType(typeof(ObjectSelectionTask)))
        {
            foreach(IIdentifiedItem item in context.overlay.GetItems().Where(i => i.IsVisible))
            {
                item.SetTarget(this);
                item.Refresh();
            }
            if(context.overlay.GetActiveElement() != null)
            {
                context.overlay.GetActiveElement().Draw(this);
                return;
            }
        }
        else if(AppSettings.IsToolOfType(typeof(SupportRefreshTool)))
        {
            foreach(DrawableElement element in context.overlay.GetElements())
            {
                element.Draw(this);
            }
            if(!AppSettings.IsDrainEnabled)
            {
                foreach(IIdentifiedItem item in context.overlay.GetItems().Where(i => i.IsVisible))
                {
                    item.SetTarget(this);
                    item.Refresh();
                }
            }
        }
        else if(!AppSettings.HasCustomTool() && context.overlay.GetActiveElement() != null)
        {
            context.overlay.GetActiveElement().Draw(this);
        }
    }

    public virtual void RenderEffects()
    {
        // The shader program is reset to 0 before the creases are drawn when shaders are in use.
        if(AppSettings.GetSettings().UseShader)
            AppHost.GetGl().UseProgram(0);

        DrawCreases();

        if(ShouldDrawOutline())
            AppHost.GetGl().Disable(BufferBinding.Blend);
    }

    public virtual void DrawCreases()
    {
        // Creases are drawn only for an unlocked FaceMesh with crease drawing enabled, the view
        // not engaged, no active slice and at least one edge.
        if(IsLocked)
            return;
        if(!AppSettings.GetSettings().DrawCreases || AppSettings.ViewOptions.IsEngaged)
            return;
        if(!(this is FaceMesh))
            return;
        if(AppSettings.isSliceActive)
            return;
        if(GetEdges() == null || GetEdges().Length == 0)
            return;

        // The line list is built once from local vertices, two per edge, and cached. It is rebuilt
        // only when the renderer is missing or has lost its handle, so after edges or vertices
        // change, the renderer must be suspended or dropped. BaseTransform is applied at draw
        // time.
        if(creaseRenderer == null || !creaseRenderer.HasHandle())
        {
            creaseRenderer = new ContourRenderer(ResourceStrings.GetString(1582530521));
            Vector3[] lines = new Vector3[GetEdges().Length * 2];
            for(int i = 0; i < GetEdges().Length; i++)
            {
                lines[i * 2] = GetVertices()[GetEdges()[i].Start];
                lines[i * 2 + 1] = GetVertices()[GetEdges()[i].Stop];
            }
            creaseRenderer.SetVertices(lines);
        }
        creaseRenderer.RenderWithTransform(GetActiveTransform(false), BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().CreaseColor));
    }
    #endregion

    #region folds

    public List<List<Bounds>> FindFoldChains(List<BoundsRect>[] edgesByVertex, bool[] visited, int vertex, bool ascendingOnly, float maxAngle, float tolerance, Vector3[] positions, Vector3[] normals)
    {
        List<List<Bounds>> chains = new List<List<Bounds>>();
        // Starts a chain from each crease edge at the vertex that CreateFoldEdge marks both locked
        // and selected. With ascendingOnly, the edge must not descend in Z from its start to its
        // end. An edge whose end vertex is already visited starts nothing.
        foreach(BoundsRect edge in edgesByVertex[vertex])
        {
            GridPosition fold = CreateFoldEdge(edge.Start, edge.Stop, edge.AltStart, edge.AltStop, normals, positions, maxAngle, tolerance);
            if(!fold.isLocked)
                continue;

            if(fold.isSelected)
            {
                if(!ascendingOnly || !(fold.GetMaxSize().Z < fold.GetMinSize().Z))
                {
                    if(!visited[fold.column])
                        TraceChain(chains, edgesByVertex, fold, visited, ascendingOnly, maxAngle, tolerance, positions, normals);
                }
            }
        }
        return chains;
    }

    public void TraceChain(List<List<Bounds>> chains, List<BoundsRect>[] edgesByVertex, GridPosition start, bool[] visited, bool ascendingOnly, float maxAngle, float tolerance, Vector3[] positions, Vector3[] normals)
    {
        // Walks from the start edge vertex by vertex, marking each edge's start as visited. At
        // each vertex, edges leading back to previous are ignored and the rest are tested as in
        // FindFoldChains. One candidate extends the chain, none ends it, and several end it and
        // recurse into each branch, so a Y junction yields three chains. Reaching a visited vertex
        // closes the chain, and the walk stops after 1000 steps.
        List<Bounds> chain = new List<Bounds>();
        chain.Add(new Bounds(start));
        visited[start.row] = true;
        if(visited[start.column])
        {
            chains.Add(chain);
            return;
        }

        bool tracing = true;
        int current = start.column;
        int previous = start.row;
        int steps = 0;
        while(tracing && steps < 1000)
        {
            steps++;
            List<GridPosition> candidates = new List<GridPosition>();
            foreach(BoundsRect edge in edgesByVertex[current])
            {
                if(edge.Stop != previous)
                {
                    GridPosition fold = CreateFoldEdge(edge.Start, edge.Stop, edge.AltStart, edge.AltStop, normals, positions, maxAngle, tolerance);
                    if(fold.isLocked && fold.isSelected)
                    {
                        if(!ascendingOnly || !(fold.GetMaxSize().Z < fold.GetMinSize().Z))
                            candidates.Add(fold);
                    }
                }
            }

            if(candidates.Count == 1)
            {
                GridPosition next = candidates[0];
                current = next.column;
                previous = next.row;
                chain.Add(new Bounds(next));
                visited[next.row] = true;
                if(visited[current])
                {
                    chains.Add(chain);
                    tracing = false;
                }
            }
            else if(candidates.Count == 0)
            {
                visited[current] = true;
                chains.Add(chain);
                tracing = false;
            }
            else
            {
                chains.Add(chain);
                tracing = false;
                visited[current] = true;
                foreach(GridPosition branch in candidates.ToList())
                {
                    TraceChain(chains, edgesByVertex, branch, visited, ascendingOnly, maxAngle, tolerance, positions, normals);
                }
            }
        }
    }

    public GridPosition CreateFoldEdge(int a, int b, int firstTriangle, int secondTriangle, Vector3[] normals, Vector3[] positions, float maxAngle, float tolerance)
    {
        try
        {
            // Fills a fold record for edge (a, b) between two triangles. position is the
            // normalized sum of the stored normals and origin the normalized sum of the given
            // ones. MinSize and MaxSize are the endpoints, and offsetX is the edge length.
            GridPosition fold = new GridPosition(a, b);
            fold.rowSpan = firstTriangle;
            fold.columnSpan = secondTriangle;
            Vector3 sum = GetTriangles()[fold.rowSpan].Normal + GetTriangles()[fold.columnSpan].Normal;
            fold.position = sum.Normalized();
            sum = normals[fold.rowSpan] + normals[fold.columnSpan];
            fold.origin = sum.Normalized();
            fold.SetMinSize(positions[fold.row]);
            fold.SetMaxSize(positions[fold.column]);
            Vector3 span = fold.GetMaxSize() - fold.GetMinSize();
            fold.offsetX = span.Length();
            // The direction is flipped to point upward before normalizing, so span.Z is never
            // negative and the slope below lies between 0 and 90 degrees.
            if(fold.GetMinSize().Z > fold.GetMaxSize().Z)
                span = fold.GetMinSize() - fold.GetMaxSize();
            span.Normalize();

            int firstIndex = GetTriangles()[firstTriangle].VertexIndices.ChooseComponent(a, b);
            int secondIndex = GetTriangles()[secondTriangle].VertexIndices.ChooseComponent(a, b);
            sum = positions[secondIndex] - positions[firstIndex];
            Vector3 direction = sum.Normalized();

            // isLocked is set when the angle between the first triangle's given normal and the
            // direction between the two ChooseComponent vertices exceeds 80 degrees.
            if(MathUtil.ArcCosineClamped(Vector3.DotProduct(ref normals[fold.rowSpan], ref direction)) * MathUtil.RadToDeg > 80f)
                fold.isLocked = true;
            else
                fold.isLocked = false;

            // offsetY is the edge's elevation above the horizontal: span.Z = 0.5 gives 90 - 60 =
            // 30 degrees. A value at or below maxAngle sets isHidden.
            fold.offsetY = 90f - MathUtil.ArcCosineClamped(span.Z) * MathUtil.RadToDeg;
            if(fold.offsetY <= maxAngle)
                fold.isHidden = true;
            else
                fold.isHidden = false;

            // isSelected means the averaged given normal points downward, with Z below -0.1.
            if(fold.origin.Z < -0.1)
                fold.isSelected = true;
            else
                fold.isSelected = false;

            return fold;
        }
        catch(Exception)
        {
        }
        // Any exception inside is swallowed, and default(GridPosition) is returned.
        return default(GridPosition);
    }

    public GridPosition[] BuildFoldEdges(float maxAngle)
    {
        // Applies the same per-edge tests as CreateFoldEdge to every stored crease edge. Here
        // positions come from TransformPoint and origin from the transformed normals, while
        // position still sums the stored local normals.
        GridPosition[] folds = new GridPosition[GetEdges().Length];
        for(int i = 0; i < GetEdges().Length; i++)
        {
            folds[i] = new GridPosition(GetEdges()[i].Start, GetEdges()[i].Stop);
            folds[i].rowSpan = GetEdges()[i].AltStart;
            folds[i].columnSpan = GetEdges()[i].AltStop;

            Vector3 start = TransformPoint(GetVertices()[folds[i].row]);
            Vector3 end = TransformPoint(GetVertices()[folds[i].column]);
            Vector3 firstNormal = TransformVertex(GetTriangles()[folds[i].rowSpan].Normal);
            Vector3 secondNormal = TransformVertex(GetTriangles()[folds[i].columnSpan].Normal);

            Vector3 sum = GetTriangles()[folds[i].rowSpan].Normal + GetTriangles()[folds[i].columnSpan].Normal;
            folds[i].position = sum.Normalized();
            sum = firstNormal + secondNormal;
            folds[i].origin = sum.Normalized();
            folds[i].SetMinSize(start);
            folds[i].SetMaxSize(end);

            Vector3 span = end - start;
            folds[i].offsetX = span.Length();
            if(start.Z > end.Z)
                span = start - end;
            span.Normalize();

            int firstIndex = GetTriangles()[GetEdges()[i].AltStart].VertexIndices.ChooseComponent(GetEdges()[i].Start, GetEdges()[i].Stop);
            int secondIndex = GetTriangles()[GetEdges()[i].AltStop].VertexIndices.ChooseComponent(GetEdges()[i].Start, GetEdges()[i].Stop);
            sum = TransformPoint(GetVertices()[secondIndex]) - TransformPoint(GetVertices()[firstIndex]);
            Vector3 direction = sum.Normalized();

            if(MathUtil.ArcCosineClamped(Vector3.Dot(firstNormal, direction)) * MathUtil.RadToDeg > 80f)
                folds[i].isLocked = true;
            else
                folds[i].isLocked = false;

            folds[i].offsetY = 90f - MathUtil.ArcCosineClamped(span.Z) * MathUtil.RadToDeg;
            if(folds[i].offsetY <= maxAngle)
                folds[i].isHidden = true;
            else
                folds[i].isHidden = false;

            if(folds[i].origin.Z < -0.1)
                folds[i].isSelected = true;
            else
                folds[i].isSelected = false;
        }
        return folds;
    }
    #endregion

    #region measures

    public virtual float ComputeSurfaceArea()
    {
        // Returns the cache unless areaDirty is set. Null or empty arrays return 0 and leave the
        // flag set, so a later call tries again. Faces whose transformed normal has a NaN
        // component are skipped; each other face adds the value ArrayUtil2.TetrahedronVolume
        // returns for its world corners.
        if(areaDirty)
        {
            if(GetTriangles() == null)
                return 0f;
            if(GetTriangles().Length == 0)
                return 0f;
            if(GetVertices() == null)
                return 0f;
            if(GetVertices().Length == 0)
                return 0f;

            areaDirty = false;
            SetArea(0f);
            for(int i = 0; i < GetTriangles().Length; i++)
            {
                Vector3 a = TransformPoint(GetFaceVertex(i, 0));
                Vector3 b = TransformPoint(GetFaceVertex(i, 1));
                Vector3 c = TransformPoint(GetFaceVertex(i, 2));
                Vector3 normal = GetTransformedNormal(i);
                if(!float.IsNaN(normal.X) && !float.IsNaN(normal.Y) && !float.IsNaN(normal.Z))
                    SetArea(GetArea() + ArrayUtil2.TetrahedronVolume(a, b, c, normal));
            }
        }
        return GetArea();
    }

    public virtual float ComputeVolume()
    {
        // Applies the divergence theorem: each face adds its area times the signed distance of its
        // plane from the origin (normal dot corner a), divided by three. For a unit cube at the
        // origin, only the three faces at x, y, z = 1 have distance 1, giving 3 * 1 * 1 / 3 = 1.
        // The value of ArrayUtil2.TetrahedronVolume is used as the face area, and NaN terms are
        // skipped. Caching works as in ComputeSurfaceArea.
        if(volumeDirty)
        {
            if(GetTriangles() == null)
                return 0f;
            if(GetTriangles().Length == 0)
                return 0f;
            if(GetVertices() == null)
                return 0f;
            if(GetVertices().Length == 0)
                return 0f;

            volumeDirty = false;
            SetVolume(0f);
            float distance = 0f;
            float faceArea = 0f;
            for(int i = 0; i < GetTriangles().Length; i++)
            {
                Vector3 a = TransformPoint(GetFaceVertex(i, 0));
                Vector3 b = TransformPoint(GetFaceVertex(i, 1));
                Vector3 c = TransformPoint(GetFaceVertex(i, 2));
                Vector3 normal = GetTransformedNormal(i);
                distance = normal.X * a.X + normal.Y * a.Y + normal.Z * a.Z;
                faceArea = ArrayUtil2.TetrahedronVolume(a, b, c, normal);
                if(!float.IsNaN(faceArea) && !float.IsNaN(distance))
                    SetVolume(GetVolume() + faceArea * distance / 3f);
            }
        }
        return GetVolume();
    }

    public float ComputePrintVolume()
    {
        // Sums, over faces whose transformed normal does not point up (Z below 0, or NaN), the
        // mean world height of the corners times the projected area. A face at height 3 with
        // projected area 2 adds 6.
        Vector3[] world = GetWorldVertices();
        float weighted = 0f;
        float downwardArea = 0f;
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            Vector3 normal;
            TransformVertexTo(ref GetTriangles()[i].Normal, out normal);
            if(!(normal.Z >= 0f))
            {
                Vector3 a = world[GetTriangles()[i].VertexIndices[0]];
                Vector3 b = world[GetTriangles()[i].VertexIndices[1]];
                Vector3 c = world[GetTriangles()[i].VertexIndices[2]];
                float height = 0.3333333f * (a.Z + b.Z + c.Z);
                float projected = GetTriangles()[i].ComputeProjectedArea(ref a, ref b, ref c);
                weighted += height * projected;
                downwardArea += projected;
            }
        }
        // Inkjet machines add a bottom-layer term: bottom layers times downward area times layer
        // thickness. For example, 2 layers, area 10 and 0.05 mm add 1.
        if(AppSettings.GetSelectedMachine().Type == FCore.pelleria.MachineType.Inkjet)
        {
            float bottomLayers = AppSettings.GetSelectedMachine().InkjetSupportBottomLayers * downwardArea * AppSettings.GetPrintProfile().GetLayerThicknessMm();
            weighted += bottomLayers;
        }
        return weighted;
    }

    public Vector3 ComputeCenterOfMass()
    {
        Vector3 a, b, c;
        float tetra;
        float totalVolume = 0f;
        tetra = 0f;
        Vector3 center = Vector3.Zero2;
        // Splits the solid into tetrahedra from the origin to each face. The determinant over 6 is
        // each tetrahedron's signed volume, and (a + b + c) / 4 is its centroid, since the origin
        // is the fourth corner. The weighted centroids divided by the total volume give the centre
        // in local coordinates. A total volume of zero divides by zero and yields NaN or infinite
        // components.
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            a = GetVertices()[GetTriangles()[i].VertexIndices[0]];
            b = GetVertices()[GetTriangles()[i].VertexIndices[1]];
            c = GetVertices()[GetTriangles()[i].VertexIndices[2]];
            totalVolume += tetra = (a.X * b.Y * c.Z - a.X * c.Y * b.Z - b.X * a.Y * c.Z + b.X * c.Y * a.Z + c.X * a.Y * b.Z - c.X * b.Y * a.Z) / 6f;
            center.X += (a.X + b.X + c.X) / 4f * tetra;
            center.Y += (a.Y + b.Y + c.Y) / 4f * tetra;
            center.Z += (a.Z + b.Z + c.Z) / 4f * tetra;
        }
        center /= totalVolume;
        return center;
    }

    public Vector3 GetTransformedCenter()
    {
        return TransformPoint(ComputeCenterOfMass());
    }
    #endregion

    #region editing

    public void RemoveVertices(bool[] removed, int removedCount)
    {
        // removed is indexed by vertex, and removedCount must equal its number of true entries or
        // the kept array has the wrong size. Kept vertices stay in their order, remap holds each
        // one's new index, and triangle indices are rewritten through remap.
        Vector3[] kept = new Vector3[GetVertices().Length - removedCount];
        int[] remap = new int[GetVertices().Length];
        for(int i = 0; i < GetVertices().Length; i++)
        {
            remap[i] = 0;
        }
        int next = 0;
        for(int i = 0; i < GetVertices().Length; i++)
        {
            if(!removed[i])
            {
                remap[i] = next;
                kept[next] = GetVertices()[i];
                next++;
            }
        }
        SetVertices(kept);
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                int vertex = GetTriangles()[i].VertexIndices[j];
                GetTriangles()[i].VertexIndices[j] = remap[vertex];
            }
        }
    }

    public void RemoveTriangles(bool[] removed, int removedCount)
    {
        // Compacts triangles in their order. remap is -1 for removed triangles, so a link to a
        // removed triangle becomes -1 and links to kept ones move to the new index. removedCount
        // must match the number of true entries.
        Triangle2[] kept = new Triangle2[GetTriangles().Length - removedCount];
        int[] remap = new int[GetTriangles().Length];
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            remap[i] = -1;
        }
        int next = 0;
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            if(!removed[i])
            {
                remap[i] = next;
                kept[next].Normal = GetTriangles()[i].Normal;
                kept[next].NeighborIndices = GetTriangles()[i].NeighborIndices;
                kept[next].VertexIndices = GetTriangles()[i].VertexIndices;
                next++;
            }
        }
        SetTriangles(kept);
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            for(int j = 0; j < 3; j++)
            {
                int neighbor = GetTriangles()[i].NeighborIndices[j];
                if(neighbor >= 0)
                    GetTriangles()[i].NeighborIndices[j] = remap[neighbor];
                else
                    GetTriangles()[i].NeighborIndices[j] = -1;
            }
        }
    }

    public void RemoveTriangles(List<int> indices)
    {
        // Duplicates are removed first so the kept array has the right size. Links from surviving
        // neighbours back to removed triangles are set to -1 before compaction.
        indices = indices.Distinct().ToList();
        List<int> touched = new List<int>();
        foreach(int index in indices)
        {
            Triangle2 triangle = GetTriangles()[index];
            for(int j = 0; j < 3; j++)
            {
                if(triangle.NeighborIndices[j] != -1)
                {
                    int neighbor = triangle.NeighborIndices[j];
                    for(int k = 0; k < 3; k++)
                    {
                        if(GetTriangles()[neighbor].NeighborIndices[k] == index)
                            GetTriangles()[neighbor].NeighborIndices[k] = -1;
                    }
                    if(!touched.Contains(neighbor) && !indices.Contains(neighbor))
                        touched.Add(neighbor);
                }
            }
        }

        // remap holds the new index of each kept triangle, and the kept triangles' neighbour
        // indices are run through it.
        int[] remap = new int[GetTriangles().Length];
        Triangle2[] kept = new Triangle2[GetTriangles().Length - indices.Count];
        int next = 0;
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            if(!indices.Contains(i))
            {
                kept[next] = GetTriangles()[i];
                remap[i] = next;
                next++;
            }
        }
        for(int i = 0; i < kept.Length; i++)
        {
            Triangle2 triangle = kept[i];
            for(int j = 0; j < 3; j++)
            {
                if(triangle.NeighborIndices[j] != -1)
                    triangle.NeighborIndices[j] = remap[triangle.NeighborIndices[j]];
            }
        }
        SetTriangles(kept);
    }

    public List<int> MergeVertices(List<Vector3> points)
    {
        List<int> result = new List<int>();
        List<Vector3> added = new List<Vector3>();
        Vector3[] merged;
        foreach(Vector3 point in points)
        {
            // Array.IndexOf uses exact equality, so only identical coordinates merge with existing
            // vertices. New points get indices past the current end in arrival order and are not
            // compared with each other: with 10 vertices, an existing point at 4 and the same new
            // point twice give 4, 10, 11.
            int found = Array.IndexOf(GetVertices(), point);
            if(found >= 0)
            {
                result.Add(found);
            }
            else
            {
                result.Add(GetVertices().Length + added.Count);
                added.Add(point);
            }
        }
        if(added.Count > 0)
        {
            merged = new Vector3[added.Count + GetVertices().Length];
            GetVertices().CopyTo(merged, 0);
            added.ToArray().CopyTo(merged, GetVertices().Length);
            SetVertices(merged);
        }
        return result;
    }

    public void AddFaces(List<Triangle> faces)
    {
        Triangle2[] newTriangles = new Triangle2[faces.Count];
        List<Vector3> added = new List<Vector3>();
        int next = 0;
        foreach(Triangle face in faces)
        {
            // Incoming faces are in world space. Their corners are moved to local space through
            // the inverse transform, which changes the caller's Triangle objects.
            face.SetVertexA2(InverseTransformVertex(face.GetVertexA2()));
            face.SetVertexB2(InverseTransformVertex(face.GetVertexB2()));
            face.SetVertexC2(InverseTransformVertex(face.GetVertexC()));
            face.RecomputeCenter();

            int a = -1;
            int b = -1;
            int c = -1;
            // Each corner reuses the first existing vertex within IsApproximatelyEqual, then the
            // first vertex added earlier in this call, and is otherwise appended as a new vertex.
            for(int i = 0; i < GetVertices().Length; i++)
            {
                Vector3 vertex = GetVertices()[i];
                if(a == -1 && GeometryExtensions.IsApproximatelyEqual(face.GetVertexA2(), vertex))
                    a = i;
                if(b == -1 && GeometryExtensions.IsApproximatelyEqual(face.GetVertexB2(), vertex))
                    b = i;
                if(c == -1 && GeometryExtensions.IsApproximatelyEqual(face.GetVertexC(), vertex))
                    c = i;
            }
            for(int i = 0; i < added.Count; i++)
            {
                if(a == -1 && GeometryExtensions.IsApproximatelyEqual(face.GetVertexA2(), added[i]))
                    a = i + GetVertices().Length;
                if(b == -1 && GeometryExtensions.IsApproximatelyEqual(face.GetVertexB2(), added[i]))
                    b = i + GetVertices().Length;
                if(c == -1 && GeometryExtensions.IsApproximatelyEqual(face.GetVertexC(), added[i]))
                    c = i + GetVertices().Length;
            }
            if(a == -1)
            {
                a = GetVertices().Length + added.Count;
                added.Add(face.GetVertexA2());
            }
            if(b == -1)
            {
                b = GetVertices().Length + added.Count;
                added.Add(face.GetVertexB2());
            }
            if(c == -1)
            {
                c = GetVertices().Length + added.Count;
                added.Add(face.GetVertexC());
            }
            // New triangles and vertices are appended after the existing ones, so existing indices
            // stay valid.
            newTriangles[next] = new Triangle2(a, b, c, face.GetCenter(), -1, -1, -1);
            next++;
        }

        Vector3[] mergedVertices = new Vector3[added.Count + GetVertices().Length];
        GetVertices().CopyTo(mergedVertices, 0);
        added.CopyTo(mergedVertices, GetVertices().Length);
        Triangle2[] mergedTriangles = new Triangle2[GetTriangles().Length + newTriangles.Length];
        GetTriangles().CopyTo(mergedTriangles, 0);
        newTriangles.CopyTo(mergedTriangles, GetTriangles().Length);
        SetVertices(mergedVertices);
        SetTriangles(mergedTriangles);
    }

    /// <summary>
    /// moves every vertex to the average of its neighbours and recalculates normals
    /// </summary>
    public void SmoothVertices()
    {
        EnsureNeighbors();

        // Each new position is the plain average of the old neighbour positions. All are computed
        // into a new array before any is replaced, so the result does not depend on vertex order.
        // A vertex with no neighbours becomes (0,0,0), because the loop adds nothing.
        Vector3[] new_vertices = new Vector3[Vertices.Length];

        for(int i = 0; i < new_vertices.Length; i++)
        {
            int count = vertexNeighbors[i].Count;
            float weight = 1f / count;
            Vector3 vertex = Vector3.Zero2;
            for(int j = 0; j < count; j++)
            {
                vertex += weight * GetVertices()[vertexNeighbors[i][j]];
            }
            new_vertices[i] = vertex;
        }

        SetVertices(new_vertices);

        // Only face normals are recomputed; the adjacency lists and vertexNormals keep their old
        // values.
        RecomputeNormals();
    }

    public void CollectNeighborVertices(List<int> faces)
    {
        // Gathers the distinct vertices of the given faces and smooths only those.
        List<int> vertices = new List<int>();
        foreach(int face in faces)
        {
            for(int j = 0; j < 3; j++)
            {
                GeometryExtensions.AddIfAbsent<int>(vertices, Triangles[face].VertexIndices[j]);
            }
        }
        SmoothVertexSet(vertices);
    }

    /// <summary>
    /// Recalculates vertices for indicies in list
    /// </summary>
    /// <param name="indicies"> list containing indicies </param>
    public void SmoothVertexSet(List<int> indicies)
    {
        EnsureNeighbors();

        // Computes every new position from the old ones before writing any, as SmoothVertices
        // does, then refreshes the normals of the faces around the moved vertices. A listed vertex
        // without neighbours moves to (0,0,0).
        Vector3[] new_vertices = new Vector3[indicies.Count];

        for(int i = 0; i < new_vertices.Length; i++)
        {
            int idx = indicies[i];
            int count = vertexNeighbors[idx].Count;
            float weight = 1f / count;
            Vector3 vertex = Vector3.Zero2;
            for(int j = 0; j < count; j++)
            {
                vertex += weight * GetVertices()[vertexNeighbors[idx][j]];
            }
            new_vertices[i] = vertex;
        }

        // update values for the newly processed vertices
        for(int i = 0; i < new_vertices.Length; i++)
        {
            GetVertices()[indicies[i]] = new_vertices[i];
        }

        // recalc triangles normals which belong to the newly processed vertices
        RecomputeNormals(indicies);
    }
    #endregion

    #region topology

    public int[] GetFoldLabels(int depth)
    {
        EnsureNeighbors();
        // Labels each vertex with its ring distance from the Start vertices of ChainGroups and
        // GapChains, or -1 where none applies; both lists must be non-null. Lists are processed
        // one after another, and a vertex keeps the first label it receives.
        int[] outside_surf = new int[Vertices.Length];
        for(int j = 0; j < outside_surf.Length; j++)
        {
            outside_surf[j] = -1;
        }
        foreach(List<IndexPair> list in ChainGroups)
        {
            MarkRings(outside_surf, list, depth);
        }
        foreach(List<IndexPair> list in GapChains)
        {
            MarkRings(outside_surf, list, depth);
        }
        return outside_surf;
    }

    private void MarkRings(int[] outside_surf, List<IndexPair> list, int depth)
    {
        EnsureNeighbors();
        // Iteration k gives label k to unlabelled vertices reached through a path labelled 1, 2,
        // ..., k-1 from a chain start. Only Start vertices seed ring 0, and depths above 5 add
        // nothing beyond ring 5. With depth 2, starts get 0, their neighbours 1, and the
        // neighbours of those 2.
        for(int iterations = 0; iterations < depth + 1; iterations++)
        {
            foreach(IndexPair edge in list)
            {
                int i = edge.Start;
                if(iterations == 0)
                {
                    if(outside_surf[i] == -1)
                    {
                        outside_surf[i] = 0;
                    }
                }
                else if(iterations == 1)
                {
                    foreach(int j in vertexNeighbors[i])
                    {
                        if(outside_surf[j] == -1)
                        {
                            outside_surf[j] = 1;
                        }
                    }
                }
                else if(iterations == 2)
                {
                    foreach(int j in vertexNeighbors[i])
                    {
                        if(outside_surf[j] == 1)
                        {
                            foreach(int k in vertexNeighbors[j])
                            {
                                if(outside_surf[k] == -1)
                                {
                                    outside_surf[k] = 2;
                                }
                            }
                        }
                    }
                }
                else if(iterations == 3)
                {
                    foreach(int j in vertexNeighbors[i])
                    {
                        if(outside_surf[j] == 1)
                        {
                            foreach(int k in vertexNeighbors[j])
                            {
                                if(outside_surf[k] == 2)
                                {
                                    foreach(int l in vertexNeighbors[k])
                                    {
                                        if(outside_surf[l] == -1)
                                        {
                                            outside_surf[l] = 3;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if(iterations == 4)
                {
                    foreach(int j in vertexNeighbors[i])
                    {
                        if(outside_surf[j] == 1)
                        {
                            foreach(int k in vertexNeighbors[j])
                            {
                                if(outside_surf[k] == 2)
                                {
                                    foreach(int l in vertexNeighbors[k])
                                    {
                                        if(outside_surf[l] == 3)
                                        {
                                            foreach(int m in vertexNeighbors[l])
                                            {
                                                if(outside_surf[m] == -1)
                                                {
                                                    outside_surf[m] = 4;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if(iterations == 5)
                {
                    foreach(int j in vertexNeighbors[i])
                    {
                        if(outside_surf[j] == 1)
                        {
                            foreach(int k in vertexNeighbors[j])
                            {
                                if(outside_surf[k] == 2)
                                {
                                    foreach(int l in vertexNeighbors[k])
                                    {
                                        if(outside_surf[l] == 3)
                                        {
                                            foreach(int m in vertexNeighbors[l])
                                            {
                                                if(outside_surf[m] == 4)
                                                {
                                                    foreach(int n in vertexNeighbors[m])
                                                    {
                                                        if(outside_surf[n] == -1)
                                                        {
                                                            outside_surf[n] = 5;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public int GetPairIndex(List<int> indicies)
    {
        return -1;
    }

    public void BuildAdjacency()
    {
        // Fills neighbour lists, face lists and summed normals in one pass over the triangles.
        // Duplicate neighbours are skipped, so each neighbour appears once per vertex.
        vertexNeighbors = new List<int>[Vertices.Length];
        vertexFaces = new List<int>[Vertices.Length];

        for(int i = 0; i < Vertices.Length; i++)
        {
            vertexNeighbors[i] = new List<int>(6);
            vertexFaces[i] = new List<int>(6);
        }

        vertexNormals = new Vector3[Vertices.Length];

        for(int triangleInd = 0; triangleInd < Triangles.Length; triangleInd++)
        {
            int v0 = Triangles[triangleInd].VertexIndices[0];
            int v1 = Triangles[triangleInd].VertexIndices[1];
            int v2 = Triangles[triangleInd].VertexIndices[2];

            if(!vertexNeighbors[v0].Contains(v1))
                vertexNeighbors[v0].Add(v1);
            if(!vertexNeighbors[v0].Contains(v2))
                vertexNeighbors[v0].Add(v2);

            if(!vertexNeighbors[v1].Contains(v0))
                vertexNeighbors[v1].Add(v0);
            if(!vertexNeighbors[v1].Contains(v2))
                vertexNeighbors[v1].Add(v2);

            if(!vertexNeighbors[v2].Contains(v0))
                vertexNeighbors[v2].Add(v0);
            if(!vertexNeighbors[v2].Contains(v1))
                vertexNeighbors[v2].Add(v1);

            vertexFaces[v0].Add(triangleInd);
            vertexFaces[v1].Add(triangleInd);
            vertexFaces[v2].Add(triangleInd);

            vertexNormals[v0].X += Triangles[triangleInd].Normal.X;
            vertexNormals[v0].Y += Triangles[triangleInd].Normal.Y;
            vertexNormals[v0].Z += Triangles[triangleInd].Normal.Z;

            vertexNormals[v1].X += Triangles[triangleInd].Normal.X;
            vertexNormals[v1].Y += Triangles[triangleInd].Normal.Y;
            vertexNormals[v1].Z += Triangles[triangleInd].Normal.Z;

            vertexNormals[v2].X += Triangles[triangleInd].Normal.X;
            vertexNormals[v2].Y += Triangles[triangleInd].Normal.Y;
            vertexNormals[v2].Z += Triangles[triangleInd].Normal.Z;
        }

        for(int v = 0; v < vertexNormals.Length; v++)
        {
            // The normal sum is divided by the neighbour count and is not normalized. A vertex
            // used by no triangle divides 0 by 0 and gets NaN.
            vertexNormals[v] = vertexNormals[v] / (float)vertexNeighbors[v].Count;
        }

        // Lists start with capacity 6 and are trimmed afterwards.
        foreach(var v in vertexNeighbors) v.TrimExcess();
        foreach(var v in vertexFaces) v.TrimExcess();
    }

    public bool IsManifold(bool[] deleteArray)
    {
        // Checks that every neighbour link is mutual: for edge j, from corner j to corner j+1, the
        // neighbour's matching edge must point back. deleteArray is indexed by triangle; deleted
        // triangles are skipped, and a live triangle linked to a deleted one fails the check.
        for(int i = 0; i < Triangles.Length; i++)
        {
            if(deleteArray != null && deleteArray[i])
            {
                continue;
            }

            for(int j = 0; j < 3; j++)
            {
                int n = Triangles[i].NeighborIndices[j];
                if(n < 0)
                {
                    continue;
                }

                if(deleteArray != null && deleteArray[n])
                {
                    return false;
                }

                int v0 = Triangles[i].VertexIndices[j];
                int v1 = Triangles[i].VertexIndices[(j + 1) % 3];

                int nTri = Triangles[n].FindEdgeIndex(v0, v1);
                if(Triangles[n].NeighborIndices[nTri] != i)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public bool IsClosedSurface(bool[] deleteArray)
    {
        // Requires vertexNeighbors to be built already and deleteArray, indexed by vertex, to be
        // non-null. Fails when a kept vertex neighbours a deleted one or when a neighbour relation
        // is one-sided.
        for(int i = 0; i < GetVertices().Length; i++)
        {
            if(deleteArray[i])
            {
                continue;
            }

            foreach(int n in vertexNeighbors[i])
            {
                if(deleteArray[n])
                {
                    return false;
                }

                if(!vertexNeighbors[n].Contains(i))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public List<BoundsRect>[] BuildEdgeFaces()
    {
        // Replaces vertexNeighbors, leaving vertexFaces and vertexNormals as they are. For each
        // vertex it lists the edges whose two triangles have normals that
        // VertexWelder.NormalsDiffer. An edge is considered only the first time its vertex pair is
        // met from that vertex's side, so each directed edge appears at most once. Each entry
        // records start, end, this triangle and the neighbour across the edge.
        vertexNeighbors = new List<int>[Vertices.Length];

        int v0edge, v1edge, v2edge;
        int n0edge, n1edge, n2edge;

        List<BoundsRect>[] crs = new List<BoundsRect>[Vertices.Length];

        for(int i = 0; i < Vertices.Length; ++i)
        {
            vertexNeighbors[i] = new List<int>(6);
            crs[i] = new List<BoundsRect>(6);
        }

        for(int triangleInd = 0; triangleInd < Triangles.Length; triangleInd++)
        {
            v0edge = Triangles[triangleInd].VertexIndices[0];
            v1edge = Triangles[triangleInd].VertexIndices[1];
            v2edge = Triangles[triangleInd].VertexIndices[2];

            n0edge = Triangles[triangleInd].NeighborIndices[0];
            n1edge = Triangles[triangleInd].NeighborIndices[1];
            n2edge = Triangles[triangleInd].NeighborIndices[2];
            Vector3 nrm = Triangles[triangleInd].Normal;

            if(!vertexNeighbors[v0edge].Contains(v1edge))
            {
                vertexNeighbors[v0edge].Add(v1edge);
                // Edge v0-v1 is edge 0, v1-v2 is edge 1 and v2-v0 is edge 2, so each pair is
                // tested against the matching neighbour index.
                if(n0edge != -1 && VertexWelder.NormalsDiffer(ref nrm, ref Triangles[n0edge].Normal))
                    crs[v0edge].Add(new BoundsRect(v0edge, v1edge, triangleInd, n0edge));
            }
            if(!vertexNeighbors[v0edge].Contains(v2edge))
            {
                vertexNeighbors[v0edge].Add(v2edge);
                if(n2edge != -1 && VertexWelder.NormalsDiffer(ref nrm, ref Triangles[n2edge].Normal))
                    crs[v0edge].Add(new BoundsRect(v0edge, v2edge, triangleInd, n2edge));
            }

            if(!vertexNeighbors[v1edge].Contains(v0edge))
            {
                vertexNeighbors[v1edge].Add(v0edge);
                if(n0edge != -1 && VertexWelder.NormalsDiffer(ref nrm, ref Triangles[n0edge].Normal))
                    crs[v1edge].Add(new BoundsRect(v1edge, v0edge, triangleInd, n0edge));
            }
            if(!vertexNeighbors[v1edge].Contains(v2edge))
            {
                vertexNeighbors[v1edge].Add(v2edge);
                if(n1edge != -1 && VertexWelder.NormalsDiffer(ref nrm, ref Triangles[n1edge].Normal))
                    crs[v1edge].Add(new BoundsRect(v1edge, v2edge, triangleInd, n1edge));
            }

            if(!vertexNeighbors[v2edge].Contains(v0edge))
            {
                vertexNeighbors[v2edge].Add(v0edge);
                if(n2edge != -1 && VertexWelder.NormalsDiffer(ref nrm, ref Triangles[n2edge].Normal))
                    crs[v2edge].Add(new BoundsRect(v2edge, v0edge, triangleInd, n2edge));
            }
            if(!vertexNeighbors[v2edge].Contains(v1edge))
            {
                vertexNeighbors[v2edge].Add(v1edge);
                if(n1edge != -1 && VertexWelder.NormalsDiffer(ref nrm, ref Triangles[n1edge].Normal))
                    crs[v2edge].Add(new BoundsRect(v2edge, v1edge, triangleInd, n1edge));
            }
        }

        foreach(var v in vertexNeighbors) v.TrimExcess();
        foreach(var v in crs) v.TrimExcess();

        return crs;
    }

    public void ClearAdjacency()
    {
        // After this, the next EnsureNeighbors call rebuilds all three arrays.
        vertexNeighbors = null;
        vertexFaces = null;
        vertexNormals = null;
    }

    public List<int> FindSharpVertices(Vector3[] arr, Vector3[] arr2, bool[] affectedVertices)
    {
        EnsureNeighbors();
        // arr holds world positions per vertex and arr2 transformed normals per triangle; each
        // falls back to the mesh's own values when null. The result is stored in sharpVertices
        // and, when affectedVertices is given, flagged there too.
        sharpVertices = new List<int>();
        if(arr == null)
            arr = GetWorldVertices();
        if(arr2 == null)
            arr2 = GetTransformedVertices();

        Vector3 localNormal = Vector3.Zero2;
        for(int i = 0; i < GetVertices().Length; ++i)
        {
            float tis = arr[i].Z;
            int neighborsWithLowerZCount = 0;
            bool neighborsSameHeight = true;
            foreach(int neighbor in vertexNeighbors[i])
            {
                float currZ = arr[neighbor].Z;
                if(currZ < tis) ++neighborsWithLowerZCount;
                if(currZ != tis) neighborsSameHeight = false;
            }
            // Candidates are local minima in world Z: no neighbour lower and not every neighbour
            // at the same height. A vertex with no neighbours counts as same height and is
            // skipped.
            if(!neighborsSameHeight && neighborsWithLowerZCount <= 0)
            {
                // Check if near support
                bool neighborFaceInSupport = false;
                // A vertex next to a face whose normal points straight down (Z below -0.9999999)
                // is skipped.
                foreach(int i_neighborFace in vertexFaces[i])
                    if(arr2[i_neighborFace].Z < -0.9999999f)
                        neighborFaceInSupport = true;

                if(!neighborFaceInSupport)
                {
                    TransformVertexTo(ref vertexNormals[i], out localNormal);
                    // The vertex normal goes through the inverse transform. A Z that is not at
                    // least 0, including NaN, marks the vertex as sharp.
                    if(!(localNormal.Z >= 0f))
                    {
                        sharpVertices.Add(i);
                        if(affectedVertices != null)
                            affectedVertices[i] = true;
                    }
                }
            }
        }
        return sharpVertices;
    }

    public List<int> FindLowVertices(Vector3[] arr, Vector3[] arr2)
    {
        EnsureNeighbors();

        List<int> lowVertices = new List<int>();

        // Iterates over arr, so arr needs one entry per vertex and arr2 one normal per triangle,
        // and neither may be null. Uses the same local-minimum test as FindSharpVertices, but the
        // downward test sums the adjacent face normals instead of using the vertex normal, and
        // faces pointing straight down do not exclude the vertex.
        for(int i = 0; i < arr.Length; ++i)
        {
            float tis = arr[i].Z;
            int neighborsWithLowerZCount = 0;
            bool neighborsSameHeight = true;
            foreach(int neighbor in vertexNeighbors[i])
            {
                float currZ = arr[neighbor].Z;
                if(currZ < tis) ++neighborsWithLowerZCount;
                if(currZ != tis) neighborsSameHeight = false;
            }
            if(neighborsWithLowerZCount == 0 && !neighborsSameHeight)
            {
                Vector3 sumOfNormals = Vector3.Zero2;
                foreach(int neighborTriangle in vertexFaces[i])
                    sumOfNormals += arr2[neighborTriangle];

                if(sumOfNormals.Z < 0f)
                {
                    lowVertices.Add(i);
                }
            }
        }
        return lowVertices;
    }

    public int CountPeakVertices(Vector3[] arr)
    {
        int nFaces = 0;
        // Counts vertices that pass the local-minimum test and have a transformed vertex normal
        // pointing down. vertexNeighbors and vertexNormals must already be built, because this
        // method does not call EnsureNeighbors.
        for(int i = 0; i < GetVertices().Length; ++i)
        {
            float tis = arr[i].Z;
            int neighborsWithLowerZCount = 0;
            bool neighborsSameHeight = true;
            foreach(int neighbor in vertexNeighbors[i])
            {
                float currZ = arr[neighbor].Z;
                if(currZ < tis) ++neighborsWithLowerZCount;
                if(currZ != tis) neighborsSameHeight = false;
            }
            if(neighborsWithLowerZCount == 0 && !neighborsSameHeight && TransformVertex(vertexNormals[i]).Z < 0f)
            {
                ++nFaces;
            }
        }

        return nFaces;
    }

    /// <summary>
    /// Applies the same minimum and straight-down-face tests as FindSharpVertices and returns every
    /// passing vertex with its world and local positions, sorted by world Z ascending. isOverhang
    /// is set when the vertex normal points down.
    /// </summary>
    public List<PlaneSpan> GetRidgeVertices(Vector3[] arr)
    {
        EnsureNeighbors();
        var overhangs = new List<PlaneSpan>();

        // Uses the mesh's own per-triangle transformed normals. Unlike FindSharpVertices, it keeps
        // vertices whose normal points up and only sets isOverhang for the downward ones.
        Vector3[] avgNormalsPerTriangle = GetTransformedVertices();
        Vector3 localVertexNormal = Vector3.Zero2;

        for(int i = 0; i < GetVertices().Length; ++i)
        {
            float tis = arr[i].Z;
            int neighborsWithLowerZCount = 0;
            bool neighborsSameHeight = true;
            foreach(int neighbor in vertexNeighbors[i])
            {
                float currZ = arr[neighbor].Z;
                if(currZ < tis) ++neighborsWithLowerZCount;
                if(currZ != tis) neighborsSameHeight = false;
            }
            if(!neighborsSameHeight && neighborsWithLowerZCount <= 0)
            {
                bool neighborFaceInSupport = false;
                foreach(int i_neighborFace in vertexFaces[i])
                {
                    if(avgNormalsPerTriangle[i_neighborFace].Z < -0.9999999f)
                    {
                        neighborFaceInSupport = true;
                    }
                }

                if(!neighborFaceInSupport)
                {
                    TransformVertexTo(ref vertexNormals[i], out localVertexNormal);
                    bool isOverhang = false;
                    if(localVertexNormal.Z < 0f)
                        isOverhang = true;

                    overhangs.Add(new PlaneSpan(i, arr[i], GetVertices()[i], isOverhang));
                }
            }
        }
        return overhangs.OrderBy(span => span.Start.Z).ToList();
    }

    public List<List<IndexPair>> FindBoundaryLoops()
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        // Works with per-triangle transformed normals. An edge between two triangles whose normals
        // have Z of opposite sign is drawn as a red debug line between its local vertices, and
        // each shared edge is seen from both triangles. The elapsed milliseconds are logged, and
        // an empty list is returned.
        Vector3[] arr = GetTransformedVertices();

        bool[,] visitedTriangleEdges = new bool[GetTriangles().Length, 3];
        for(int i = 0; i < GetTriangles().Length; ++i)
        {
            for(int j = 0; j < 3; ++j)
            {
                if(!visitedTriangleEdges[i, j])
                {
                    visitedTriangleEdges[i, j] = true;
                    // FOR THIS TO WORK PROPERLY NEIGHBOURS MUST BE CALCULATED CORRECTLY !
                    if(GetTriangles()[i].NeighborIndices[j] != -1)
                    {
                        Vector3 v0Normal = arr[i];
                        Vector3 v1Normal = arr[GetTriangles()[i].NeighborIndices[j]];
                        int v0 = GetTriangles()[i].VertexIndices[j];
                        int v1 = GetTriangles()[i].VertexIndices[0];
                        if(j < 2)
                            v1 = GetTriangles()[i].VertexIndices[j + 1];

                        if((v0Normal.Z < 0f && v1Normal.Z > 0f) || (v0Normal.Z > 0f && v1Normal.Z < 0f))
                        {
                            DebugDrawing.AddLine(new ArrowLine(GetVertices()[v0], GetVertices()[v1], SKColors.Red, null, 3f, false, false));
                        }
                    }
                }
            }
        }
        sw.Stop();
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582530500) + sw.ElapsedMilliseconds.ToString());

        return new List<List<IndexPair>>();
    }

    public void LinkTriangles()
    {
        EnsureNeighbors();

        int currTriangle = 0, refVertex = 0, refNeighbour = 0, tmp_neighIdx = -1;

        #region find neighbours

        for(int i = 0; i < GetTriangles().Length; ++i)
        {
            for(int j = 0; j < 3; ++j)
            {
                // All links are cleared first, so the result depends only on shared vertices.
                GetTriangles()[i].NeighborIndices[j] = -1;
            }
        }

        for(currTriangle = 0; currTriangle < GetTriangles().Length; ++currTriangle)
        {
            for(int currFaceEdge = 0; currFaceEdge < 3; ++currFaceEdge)
            {
                // An edge already set by its partner is skipped. Otherwise the neighbour is the
                // first triangle in vertexFaces order, which is ascending, that uses both edge
                // vertices, and the link is written on both sides. At an edge shared by three or
                // more triangles, the lowest-indexed other triangle is chosen.
                if(GetTriangles()[currTriangle].NeighborIndices[currFaceEdge] == -1)
                {
                    refVertex = GetTriangles()[currTriangle].VertexIndices[currFaceEdge];

                    if(currFaceEdge == 2)
                    {
                        refNeighbour = GetTriangles()[currTriangle].VertexIndices[0];
                    }
                    else
                    {
                        refNeighbour = GetTriangles()[currTriangle].VertexIndices[currFaceEdge + 1];
                    }

                    GetTriangles()[currTriangle].GetOppositeVertex(refVertex, refNeighbour);

                    tmp_neighIdx = -1;
                    foreach(int faceCandidate in vertexFaces[refVertex])
                    {
                        if(faceCandidate != currTriangle)
                        {
                            foreach(int faceRefVertex in vertexFaces[refNeighbour])
                            {
                                // triangle which uses both vertices of the edge
                                if(faceRefVertex != currTriangle && faceCandidate == faceRefVertex && tmp_neighIdx == -1)
                                {
                                    tmp_neighIdx = faceCandidate;
                                }
                            }
                        }
                    }

                    if(tmp_neighIdx != -1)
                    {
                        // adds the neighbour for the currentTriangle index
                        GetTriangles()[currTriangle].NeighborIndices[currFaceEdge] = tmp_neighIdx;
                        int refIdx = GetTriangles()[tmp_neighIdx].FindEdgeIndex(refVertex, refNeighbour);
                        GetTriangles()[tmp_neighIdx].NeighborIndices[refIdx] = currTriangle;
                    }
                }
            }
        }
        #endregion
    }

    public List<BoundsTracker> FindComponents(Vector3[] positions, Vector3[] normals, float minArea)
    {
        List<BoundsTracker> components = new List<BoundsTracker>();
        bool[] visited = new bool[GetTriangles().Length];
        Queue<int> queue = new Queue<int>();
        // Floods triangles across edges whose normals VertexWelder.NormalsDiffer does not
        // separate, which groups similarly oriented faces. visited is set when a face is enqueued,
        // so no face is queued twice.
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            if(!visited[i])
            {
                queue.Enqueue(i);
                visited[i] = true;
                BoundsTracker component = new BoundsTracker();
                while(queue.Count > 0)
                {
                    int current = queue.Dequeue();
                    component.GetIndices().Add(current);
                    for(int j = 0; j < 3; j++)
                    {
                        int neighbor = GetTriangles()[current].NeighborIndices[j];
                        if(neighbor != -1 && !visited[neighbor] && !VertexWelder.NormalsDiffer(ref Triangles[current].Normal, ref Triangles[neighbor].Normal))
                        {
                            queue.Enqueue(neighbor);
                            visited[neighbor] = true;
                        }
                    }
                }
                // Padding sums each face's ComputeSolidAngle value using the given normals, Offset
                // is the normalized sum of those normals, and MaxPoint is the component-wise
                // maximum corner. Only components whose Padding exceeds minArea are kept.
                component.MaxPoint = positions[GetTriangles()[i].VertexIndices[0]];
                foreach(int face in component.GetIndices())
                {
                    component.Padding += GetTriangles()[face].ComputeSolidAngle(positions, normals[face]);
                    component.Offset += normals[face];
                    for(int k = 0; k < 3; k++)
                    {
                        component.MaxPoint = Vector3.ComponentMax(component.MaxPoint, positions[GetTriangles()[face].VertexIndices[k]]);
                    }
                }
                component.Offset.Normalize();
                if(component.Padding > minArea)
                    components.Add(component);
            }
        }
        return components;
    }

    /// <summary>
    /// generalized winding number of a point relative to the mesh
    /// </summary>
    public double ComputeSolidAngle(Vector3 point)
    {
        // For each triangle seen from point, atan2 of the triple product over la*lb*lc + (a·b)lc +
        // (c·b)la + (a·c)lb gives half its signed solid angle. The sum, doubled and divided by 4π,
        // is the winding number, whose magnitude is about 1 for a point enclosed by a closed mesh
        // and about 0 outside. Coordinates are local.
        double total = 0d;
        for(int i = 0; i < GetTriangles().Length; i++)
        {
            Vector3 a = GetVertices()[GetTriangles()[i].VertexIndices[0]] - point;
            Vector3 b = GetVertices()[GetTriangles()[i].VertexIndices[1]] - point;
            Vector3 c = GetVertices()[GetTriangles()[i].VertexIndices[2]] - point;
            float la = a.Length();
            float lb = b.Length();
            float lc = c.Length();
            float ab = 0f;
            float cb = 0f;
            float ac = 0f;
            Vector3.Dot(ref a, ref b, out ab);
            Vector3.Dot(ref c, ref b, out cb);
            Vector3.Dot(ref a, ref c, out ac);
            double denominator = la * lb * lc + ab * lc + cb * la + ac * lb;
            double numerator = a.X * (b.Y * c.Z - c.Y * b.Z) - a.Y * (b.X * c.Z - c.X * b.Z) + a.Z * (b.X * c.Y - c.X * b.Y);
            total += Math.Atan2(numerator, denominator);
        }
        return 2d * total / 12.566370614359172;
    }

    public double ComputeTriangleSolidAngle(int index, ref Vector3 point)
    {
        // Returns the full signed solid angle of one triangle, twice the atan2 term, without
        // dividing by 4π.
        Vector3 a = GetVertices()[GetTriangles()[index].VertexIndices[0]] - point;
        Vector3 b = GetVertices()[GetTriangles()[index].VertexIndices[1]] - point;
        Vector3 c = GetVertices()[GetTriangles()[index].VertexIndices[2]] - point;
        float la = a.Length();
        float lb = b.Length();
        float lc = c.Length();
        double denominator = la * lb * lc + Vector3.Dot(a, b) * lc + Vector3.Dot(c, b) * la + Vector3.Dot(c, a) * lb;
        double numerator = a.X * (b.Y * c.Z - c.Y * b.Z) - a.Y * (b.X * c.Z - c.X * b.Z) + a.Z * (b.X * c.Y - c.X * b.Y);
        return 2d * Math.Atan2(numerator, denominator);
    }
    #endregion

    /// <summary>
    /// Result of TraceFolds: the triangle indices reached and the fold edges found.
    /// </summary>
    public sealed class FoldResult
    {
        private List<int> vertices = new List<int>();

        private List<GridPosition> edges = new List<GridPosition>();

        public FoldResult()
        {
        }

        public List<int> GetVertices()
        {
            return vertices;
        }

        public void SetVertices(List<int> p)
        {
            vertices = p;
        }

        public List<GridPosition> GetEdges()
        {
            return edges;
        }

        public void SetEdges(List<GridPosition> p)
        {
            edges = p;
        }
    }
}
