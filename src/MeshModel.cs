/*
 * Holds a triangle mesh in local coordinates: a vertex array, triangles that each store three
 * vertex indices, three neighbour-triangle links and a face normal, and crease records that pair
 * two vertices with the faces on either side. MainTransform places the mesh in the world and
 * NormalTransform is kept as its inverse. During a drag or preview, MultiplyTransform collects
 * changes in PendingTransform instead, and Render folds that in only for the draw. Geometry
 * queries read vertices through accessors that wait out an update started by BeginUpdate.
 * Per-vertex adjacency is cached by BuildAdjacency, and GPU buffers are rebuilt by DrawBuffers
 * whenever BufferDirty is set. Apart from BakeTransform, the methods that edit vertices or
 * triangles refresh none of these caches, the bounds or the cached volumes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using FCore.objects;
using SkiaSharp;

[FileType(FCore.io.FTypes.FGeometry)]
public partial class MeshModel : ISerializableSettings, IStepper, IPickable {
    /// <summary>
    /// Lowest id of this mesh's block of pick ids. HasPick and ToLocalIndex accept ids from here up
    /// to one below this value plus the triangle count, and a local triangle index is the id minus
    /// this value.
    /// </summary>
    private uint pickMask;
    /// <summary>
    /// Generation stamp: HasPick accepts ids only while this equals RenderTarget.generation, so ids
    /// from a pick pass of another generation are refused.
    /// </summary>
    private uint pickFlags;
    private Guid uniqueId;
    private Guid sourceId;
    private SKColor color;
    /// <summary>
    /// Several methods read this field directly, skipping the wait that GetVertices makes while an
    /// update is running.
    /// </summary>
    public Vector33[] Vertices;
    /// <summary>
    /// Each element holds Indices (three vertex indices), Neighbors (the triangle across each edge,
    /// -1 for none) and a face Normal. Neighbour j lies across the edge from Indices[j] to
    /// Indices[(j+1)%3], as CheckAdjacencyConsistency and RelinkTriangles use it.
    /// </summary>
    public Triangle2[] Triangles;
    /// <summary>
    /// Each record holds the edge's two vertices in FirstIndex and SecondIndex and the two faces
    /// beside it in ThirdIndex and FourthIndex, as CreateSegments reads them.
    /// </summary>
    private IndexPair2[] creases;
    public bool HideCreases;
    /// <summary>
    /// Cached results of ComputeVolume and ComputeSignedVolume; they are valid only while
    /// VolumeDirty and SignedVolumeDirty are false.
    /// </summary>
    private float volume;
    private float signedVolume;
    private BoundingBox2 bounds;
    public GumballOptions DisplayOptions;
    /// <summary>
    /// Triangle count captured when the buffers were last built. DrawBuffers draws three vertices
    /// per counted triangle, and ResetBuffers sets it to 0.
    /// </summary>
    protected int TriangleCount;
    /// <summary>
    /// Per-corner positions used while an update runs: three entries per triangle, read as triangle
    /// * 3 + corner, so no index lookup is needed.
    /// </summary>
    private Vector33[] updateVertices;
    private bool selected;
    public bool SignedVolumeDirty;
    public bool VolumeDirty;
    /// <summary>
    /// Cached by ComputeHeightMoment until HeightMomentDirty is set again.
    /// </summary>
    private float heightMoment;
    private bool frozen;
    [NonSerialized]
    private Vector33[] vertexNormals;
    [NonSerialized]
    private List<int>[] vertexNeighbors;
    [NonSerialized]
    private List<int>[] vertexFaces;
    /// <summary>
    /// BeginUpdate sets this together with the update vertices, and SetUpdating clears it.
    /// GetVertices and GetTriangles block while it is true.
    /// </summary>
    private bool updating;
    [NonSerialized]
    public HashSet<IndexPair> FoldEdges;
    [NonSerialized]
    public HashSet<IndexPair> SelectedEdges;
    [NonSerialized]
    public List<List<IndexPair>> ContourLoops;
    [NonSerialized]
    public List<List<IndexPair>> ClosedContours;
    [NonSerialized]
    public List<FacePair> FacePairs;
    [NonSerialized]
    public List<ArrowSegment> Annotations;
    [NonSerialized]
    public List<int> HighlightedFaces;
    /// <summary>
    /// Each entry holds three vertex indices; an entry with all three equal is drawn as a single
    /// point.
    /// </summary>
    [NonSerialized]
    public List<int[]> HighlightedTriangles;
    /// <summary>
    /// Face indices whose three edges DrawOverlays outlines.
    /// </summary>
    [NonSerialized]
    public HashSet<int> FlaggedFaces;
    [NonSerialized]
    public int? ActiveIndex;
    /// <summary>
    /// UpdateCreaseOverlay builds this lazily from the crease endpoints; Clone drops it so a copy
    /// builds its own.
    /// </summary>
    [NonSerialized]
    private PathRenderer2 creaseRenderer;
    /// <summary>
    /// Passed to the layer parameters at draw time; a value below 1 makes NeedsBlending turn
    /// blending on.
    /// </summary>
    private float scale = 1f;
    /// <summary>
    /// Row-vector convention: a point v maps to v times this matrix, with Rows 0 to 2 holding the
    /// axes and Row3 the offset, as GetTransformedVertices spells out.
    /// </summary>
    protected Matrix42 MainTransform = Matrix42.Identity;
    /// <summary>
    /// Equals the 13 values Serialize writes after the header. Serialize hands it to ApplyDepth, so
    /// it has to change together with the write and read lists.
    /// </summary>
    private short propertyCount = 13;
    /// <summary>
    /// Collects MultiplyTransform calls made during a drag or transform preview;
    /// PendingNormalTransform is kept as its inverse.
    /// </summary>
    public Matrix42 PendingTransform = Matrix42.Identity;
    public Matrix42 PendingNormalTransform = Matrix42.Identity;
    /// <summary>
    /// MultiplyTransform and Render keep this as the inverse of MainTransform; normal mapping and
    /// TransformNormalRef use it.
    /// </summary>
    protected Matrix42 NormalTransform = Matrix42.Identity;
    /// <summary>
    /// GPU handles, -1 while none exists. ResetBuffers forgets them, and End deletes them first.
    /// </summary>
    protected int VertexBuffer = -1;
    protected int NormalBuffer = -1;
    protected int IndexBuffer = -1;
    protected int VertexArray = -1;
    /// <summary>
    /// Set by Process. DrawBuffers rebuilds the buffers on the next draw, and Begin clears the
    /// flag.
    /// </summary>
    public bool BufferDirty = true;
    public bool HeightMomentDirty = true;

    /// <summary>
    /// Static, so one lock serves every mesh. It guards the switch between Vertices and the update
    /// vertices in SetUpdating, GetTriangleVertex and GetTransformedBounds.
    /// </summary>
    private static object syncRoot = new object();

    /// <summary>
    /// Sets only an empty bounding box. Ids stay empty Guids, creases and DisplayOptions stay at
    /// their defaults, and both volume dirty flags stay false.
    /// </summary>
    public MeshModel() {
        SetBounds(new BoundingBox2());
    }

    /// <summary>
    /// A new mesh gets fresh unique and source ids, an empty crease list and every cached measure
    /// marked dirty. The colour goes through SetVisibleColor, so a near-black colour is brightened.
    /// </summary>
    public MeshModel(SKColor color) {
        SetUniqueId(Guid.NewGuid());
        SetSourceId(Guid.NewGuid());
        SetCreases(new IndexPair2[0]);
        SignedVolumeDirty = true;
        VolumeDirty = true;
        HeightMomentDirty = true;
        SetBounds(new BoundingBox2());
        DisplayOptions = new GumballOptions(true, true, false, false);
        SetVisibleColor(color);
    }

    /// <summary>
    /// Number of pick ids the mesh takes, one per triangle, so this mesh's pick block ends at the
    /// pick mask plus this count.
    /// </summary>
    public virtual int GetPickId() {
        return Triangles.Length;
    }

    /// <summary>
    /// Example: with a pick mask of 1000 and 50 triangles, ids 1000 to 1049 pass the range checks
    /// and 1050 does not. Even an id in range is refused when the pick flags do not match the
    /// current generation.
    /// </summary>
    public bool HasPick(uint id) {
        if (id < GetPickMask()) {
            return false;
        }
        if (id >= GetPickMask() + GetPickId()) {
            return false;
        }
        return GetPickFlags() == RenderTarget.generation;
    }

    /// <summary>
    /// Maps a global pick id back to a triangle index and returns -1 outside the block. It bounds
    /// the block with GetTriangleIdCount, where HasPick uses GetPickId. Example: mask 1000 and id
    /// 1007 give 7.
    /// </summary>
    public int ToLocalIndex(uint id) {
        if (id < GetPickMask()) {
            return -1;
        }
        if (id >= GetPickMask() + GetTriangleIdCount()) {
            return -1;
        }
        return (int)(id - GetPickMask());
    }

    /// <summary>
    /// Inverse of ToLocalIndex, without range checks: index 7 with mask 1000 gives 1007.
    /// </summary>
    public uint ToGlobalId(int index) {
        return (uint)(index + (int)GetPickMask());
    }

    public uint GetPickMask() {
        return pickMask;
    }

    public void SetPickMask(uint value) {
        pickMask = value;
    }

    public uint GetPickFlags() {
        return pickFlags;
    }

    public void SetPickFlags(uint value) {
        pickFlags = value;
    }

    public Guid GetUniqueId() {
        return uniqueId;
    }

    public void SetUniqueId(Guid value) {
        uniqueId = value;
    }

    public Guid GetSourceId() {
        return sourceId;
    }

    public void SetSourceId(Guid value) {
        sourceId = value;
    }

    public SKColor GetColor() {
        return color;
    }

    public void SetColor(SKColor value) {
        color = value;
    }

    public float GetScale() {
        return scale;
    }

    public void SetScale(float value) {
        scale = value;
    }

    /// <summary>
    /// Polls every 100 ms until no update is running, so the calling thread stalls for the whole
    /// update. The thread that has to end the update with SetUpdating(false) cannot call this in
    /// the meantime.
    /// </summary>
    public Vector33[] GetVertices() {
        while (IsUpdating()) {
            Thread.Sleep(100);
        }
        return Vertices;
    }

    public void SetVertices(Vector33[] value) {
        Vertices = value;
    }

    /// <summary>
    /// Waits on the same flag as GetVertices.
    /// </summary>
    public Triangle2[] GetTriangles() {
        while (IsUpdating()) {
            Thread.Sleep(100);
        }
        return Triangles;
    }

    public void SetTriangles(Triangle2[] value) {
        Triangles = value;
    }

    public IndexPair2[] GetCreases() {
        return creases;
    }

    public void SetCreases(IndexPair2[] value) {
        creases = value;
    }

    public float GetVolume() {
        return volume;
    }

    public void SetVolume(float value) {
        volume = value;
    }

    public float GetSignedVolume() {
        return signedVolume;
    }

    public void SetSignedVolume(float value) {
        signedVolume = value;
    }

    public BoundingBox2 GetBounds() {
        return bounds;
    }

    public void SetBounds(BoundingBox2 value) {
        bounds = value;
    }

    public short PropertyCount {
        get {
            return propertyCount;
        }
    }

    public void SetPropertyCount(short value) {
        propertyCount = value;
    }

    /// <summary>
    /// Writes the ApplyDepth header and then 13 values in a fixed order that Deserialize reads back
    /// one for one, so a change here has to be made there and in the property count too. Only
    /// MainTransform is stored, so a pending drag transform is not saved. GetVertices makes the
    /// write wait for a running update.
    /// </summary>
    public void Serialize(SettingsWriter writer) {
        SerializationHelper.ApplyDepth(writer, PropertyCount);
        writer.Write(GetUniqueId());
        writer.Write(GetSourceId());
        writer.Write(GetColor());
        writer.Write(GetScale());
        writer.Write(GetVertices());
        writer.Write(GetTriangles());
        writer.Write(GetCreases());
        writer.Write(HideCreases);
        writer.Write(GetVolume());
        writer.Write(GetSignedVolume());
        writer.Write(MainTransform);
        writer.Write(GetBounds());
        writer.Write<GumballOptions>(DisplayOptions);
    }

    /// <summary>
    /// Reads the values in the order Serialize writes them.
    /// </summary>
    public void Deserialize(IValueReader reader) {
        // Each reader call is paired by position with a write in Serialize: ReadBodies yields the
        // triangles, ReadFaces the creases, ReadBounds the main transform and ReadPair the
        // bounding box.
        SerializationHelper.LoadDepth(reader);
        SetUniqueId(reader.ReadGuid());
        SetSourceId(reader.ReadGuid());
        SetColor(reader.ReadSKColor());
        SetScale(reader.ReadFloat());
        SetVertices(reader.ReadVertices());
        SetTriangles(reader.ReadBodies());
        SetCreases(reader.ReadFaces());
        HideCreases = reader.ReadFlag();
        SetVolume(reader.ReadFloat());
        SetSignedVolume(reader.ReadFloat());
        MainTransform = reader.ReadBounds();
        SetBounds(reader.ReadPair());
        DisplayOptions = reader.ReadComponent<GumballOptions>();
    }

    private Vector33[] GetUpdateVertices() {
        return updateVertices;
    }

    private void SetUpdateVertices(Vector33[] value) {
        updateVertices = value;
    }

    /// <summary>
    /// The update vertices are stored before the flag is raised, so a reader that sees the flag
    /// also finds the array. They must use the per-corner layout that GetTriangleVertex and
    /// BuildBuffers read.
    /// </summary>
    public void BeginUpdate(Vector33[] vertices) {
        SetUpdateVertices(vertices);
        SetUpdating(true);
    }

    public bool IsSelected() {
        return selected;
    }

    public void SetSelected(bool value) {
        selected = value;
    }

    /// <summary>
    /// When the mesh is selected, the selection colour from the scene settings replaces the mesh
    /// colour.
    /// </summary>
    protected SKColor GetDisplayColor() {
        if (IsSelected()) {
            return SceneState.GetSettings().SelectionColor;
        }
        return GetColor();
    }

    public bool IsFrozen() {
        return frozen;
    }

    public void SetFrozen(bool value) {
        frozen = value;
    }

    /// <summary>
    /// If any one of the three caches is missing, all of them are rebuilt, which also replaces the
    /// other two.
    /// </summary>
    public void EnsureAdjacency() {
        if (vertexNormals == null || vertexFaces == null || vertexNeighbors == null) {
            BuildAdjacency();
        }
    }

    public List<int>[] GetVertexFaces() {
        EnsureAdjacency();
        return vertexFaces;
    }

    public List<int>[] GetVertexNeighbors() {
        EnsureAdjacency();
        return vertexNeighbors;
    }

    public bool IsUpdating() {
        return updating;
    }

    /// <summary>
    /// Ending an update also drops the update vertices, under the same lock that readers take, so
    /// no reader picks up the array after the flag is cleared.
    /// </summary>
    public void SetUpdating(bool value) {
        lock (syncRoot) {
            updating = value;
            if (!value) {
                SetUpdateVertices(null);
            }
        }
    }

    /// <summary>
    /// Counts 12 bytes per vertex (three 4-byte floats) and 24 per triangle. Example: 100 vertices
    /// and 200 triangles give 1200 + 4800 = 6000 bytes.
    /// </summary>
    public long GetByteSize() {
        int vertexBytes = 4 * (3 * GetVertices().Length);
        long size = vertexBytes + 24 * GetTriangles().Length;
        return size;
    }

    public MeshModel Clone() {
        return CloneCore();
    }

    /// <summary>
    /// MemberwiseClone first copies every field, including array and list references. The steps
    /// below then replace the shared parts: a new unique id, its own crease, vertex and triangle
    /// arrays, no adjacency caches and no GPU handles. The overlay lists and sets stay shared with
    /// the source.
    /// </summary>
    protected virtual MeshModel CloneCore() {
        // GetVertices waits until an update has ended, so the copy does not take over the updating
        // flag, which nothing would clear on it.
        GetVertices();
        MeshModel copy = (MeshModel)MemberwiseClone();
        copy.SetUniqueId(Guid.NewGuid());
        copy.SetSourceId(GetSourceId());
        // Dropping the renderer makes the copy build its own crease overlay instead of drawing or
        // ending the source's.
        copy.creaseRenderer = null;
        if (GetCreases() != null) {
            copy.SetCreases(new IndexPair2[GetCreases().Length]);
            for (int i = 0; i < copy.GetCreases().Length; i++) {
                copy.GetCreases()[i] = GetCreases()[i];
            }
        }
        // Process marks the buffers dirty and ResetBuffers clears the copied GPU handles. The copy
        // therefore builds its own buffers on its first draw, and its End cannot delete the
        // source's.
        copy.Process();
        copy.ResetBuffers();
        copy.SetColor(GetColor());
        // SetVisibleColor brightens a near-black colour, as the constructor does.
        copy.SetVisibleColor(copy.GetColor());
        // Dropped so that EnsureAdjacency builds the caches from the copy's own arrays.
        copy.vertexNeighbors = null;
        copy.vertexFaces = null;
        copy.vertexNormals = null;
        // Every vertex is copied into a new array, so edits to the copy do not move the source.
        copy.SetVertices(new Vector33[GetVertices().Length]);
        for (int i = 0; i < GetVertices().Length; i++) {
            copy.GetVertices()[i] = new Vector33(GetVertices()[i]);
        }
        // The new array starts with default triangles. ResetTriangleIndices gives each one fresh
        // Indices and Neighbors triples for the loop below to copy values into.
        copy.SetTriangles(new Triangle2[GetTriangles().Length]);
        copy.ResetTriangleIndices();
        for (int i = 0; i < GetTriangles().Length; i++) {
            copy.GetTriangles()[i].Normal = new Vector33(GetTriangles()[i].Normal);
            for (int j = 0; j < 3; j++) {
                copy.GetTriangles()[i].Indices[j] = GetTriangles()[i].Indices[j];
                copy.GetTriangles()[i].Neighbors[j] = GetTriangles()[i].Neighbors[j];
            }
        }
        // A missing box is rebuilt from the copied vertices instead of cloned.
        if (GetBounds() != null) {
            copy.SetBounds(GetBounds().Clone());
        } else {
            copy.RecalcBounds();
        }
        return copy;
    }

    /// <summary>
    /// Makes the same per-triangle copy as Clone and returns it without changing the mesh.
    /// Neighbors start at -1 and are then overwritten with the source links.
    /// </summary>
    public Triangle2[] CopyTriangles() {
        Triangle2[] result = new Triangle2[GetTriangles().Length];
        for (int i = 0; i < GetTriangles().Length; i++) {
            result[i].Indices = new IntTriple(0);
            result[i].Neighbors = new IntTriple(-1);
            result[i].Normal = new Vector33(GetTriangles()[i].Normal);
            for (int j = 0; j < 3; j++) {
                result[i].Indices[j] = GetTriangles()[i].Indices[j];
                result[i].Neighbors[j] = GetTriangles()[i].Neighbors[j];
            }
        }
        return result;
    }

    /// <summary>
    /// Sets every corner to vertex 0 and every link to -1, which wipes all topology. Clone calls it
    /// only on a freshly allocated array.
    /// </summary>
    public void ResetTriangleIndices() {
        if (Triangles != null) {
            for (int i = 0; i < Triangles.Length; i++) {
                Triangles[i].Indices = new IntTriple(0);
                Triangles[i].Neighbors = new IntTriple(-1);
            }
        }
    }

    /// <summary>
    /// Only a colour with all three channels below 10 is brightened, by 40 through
    /// DrawingHelpers.Brighten. Example: (5, 5, 5) is brightened and (5, 5, 20) is kept.
    /// </summary>
    public void SetVisibleColor(SKColor value) {
        if (value.Red < 10 && value.Green < 10 && value.Blue < 10) {
            value = DrawingHelpers.Brighten(value, 40);
        }
        SetColor(value);
    }

    public void SetScaleFactor(float value) {
        SetScale(value);
    }

    public void Select() {
        SetSelected(true);
    }

    public void Deselect() {
        SetSelected(false);
    }

    /// <summary>
    /// Checks only selected edges, fold edges, highlighted triangles and highlighted faces, the
    /// same four collections BuildSummary reports. Contour loops, face pairs and flagged faces do
    /// not count.
    /// </summary>
    public bool HasMarks() {
        if (SelectedEdges != null && SelectedEdges.Count > 0) {
            return true;
        }
        if (FoldEdges != null && FoldEdges.Count > 0) {
            return true;
        }
        if (HighlightedTriangles != null && HighlightedTriangles.Count > 0) {
            return true;
        }
        if (HighlightedFaces != null && HighlightedFaces.Count > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds one line per non-empty collection, with its count, in the order HasMarks checks them.
    /// Without the header the text is empty when nothing is marked.
    /// </summary>
    public string BuildSummary(bool withHeader) {
        string output = LocalizedStrings.LocalizedText0902() + Environment.NewLine;
        if (!withHeader) {
            output = string.Empty;
        }
        if (SelectedEdges != null && SelectedEdges.Count > 0) {
            output = output + EncodedStringTable.LookupString(-2032504616) + LocalizedStrings.LocalizedText174() + EncodedStringTable.LookupString(-2032513939) + SelectedEdges.Count.ToString();
            output += Environment.NewLine;
        }
        if (FoldEdges != null && FoldEdges.Count > 0) {
            output = output + EncodedStringTable.LookupString(-2032504616) + LocalizedStrings.LocalizedText229() + EncodedStringTable.LookupString(-2032513939) + FoldEdges.Count.ToString();
            output += Environment.NewLine;
        }
        if (HighlightedTriangles != null && HighlightedTriangles.Count > 0) {
            output = output + EncodedStringTable.LookupString(-2032504616) + LocalizedStrings.LocalizedText2032496084() + EncodedStringTable.LookupString(-2032513939) + HighlightedTriangles.Count.ToString();
            output += Environment.NewLine;
        }
        if (HighlightedFaces != null && HighlightedFaces.Count > 0) {
            output = output + EncodedStringTable.LookupString(-2032504616) + LocalizedStrings.LocalizedText2032497974() + EncodedStringTable.LookupString(-2032513939) + HighlightedFaces.Count.ToString();
            output += Environment.NewLine;
        }
        return output;
    }

    /// <summary>
    /// Virtual size of the triangle id range, used by ToLocalIndex and to size the visited array in
    /// SplitIntoRegions.
    /// </summary>
    public virtual int GetTriangleIdCount() {
        return Triangles.Length;
    }

    public int GetVertexCount() {
        return GetVertices().Length;
    }

    // Its callers (the part's scale in percent, the preview's and the scale page's factors) read the
    // transform's scale under this name.
    public Vector33 GetTranslation() {
        return MainTransform.ExtractScale();
    }

    public Vector33 GetTriangleNormal(int index) {
        return GetTriangles()[index].Normal;
    }

    /// <summary>
    /// Computes normal = normalize((v1 - v0) × (v2 - v0)), so it follows the winding of Indices,
    /// and swapping two corners flips it. It reads Vertices and Triangles directly, without waiting
    /// for an update.
    /// </summary>
    public void RecalcTriangleNormals() {
        for (int i = 0; i < Triangles.Length; i++) {
            Vector33 edge1 = Vertices[Triangles[i].Indices[1]] - Vertices[Triangles[i].Indices[0]];
            Vector33 edge2 = Vertices[Triangles[i].Indices[2]] - Vertices[Triangles[i].Indices[0]];
            Triangles[i].Normal = Vector33.Cross(edge1, edge2).Normalized();
        }
    }

    /// <summary>
    /// Recomputes, with the same cross product, the normal of every face touching the listed
    /// vertices. A face shared by several listed vertices is recomputed each time, with the same
    /// result. vertexFaces has to match the current triangles.
    /// </summary>
    public void RecalcNormalsAround(List<int> vertexIndices) {
        EnsureAdjacency();
        foreach (int vertex in vertexIndices) {
            foreach (int face in vertexFaces[vertex]) {
                Vector33 edge1 = GetVertices()[GetTriangles()[face].Indices[1]] - GetVertices()[GetTriangles()[face].Indices[0]];
                Vector33 edge2 = GetVertices()[GetTriangles()[face].Indices[2]] - GetVertices()[GetTriangles()[face].Indices[0]];
                GetTriangles()[face].Normal = Vector33.Cross(edge1, edge2).Normalized();
            }
        }
    }

    /// <summary>
    /// Skips any vertex with a NaN coordinate. With no usable vertex, min stays at float.MaxValue
    /// and max at float.MinValue, so the box comes out inverted, not empty at the origin.
    /// </summary>
    public void RecalcBounds() {
        Vector33 min = new Vector33(float.MaxValue);
        Vector33 max = new Vector33(float.MinValue);
        foreach (Vector33 v in Vertices) {
            if (!float.IsNaN(v.X)) {
                if (!float.IsNaN(v.Y) && !float.IsNaN(v.Z)) {
                    if (v.X < min.X) {
                        min.X = v.X;
                    }
                    if (v.Y < min.Y) {
                        min.Y = v.Y;
                    }
                    if (v.Z < min.Z) {
                        min.Z = v.Z;
                    }
                    if (v.X > max.X) {
                        max.X = v.X;
                    }
                    if (v.Y > max.Y) {
                        max.Y = v.Y;
                    }
                    if (v.Z > max.Z) {
                        max.Z = v.Z;
                    }
                }
            }
        }
        SetBounds(new BoundingBox2(min, max));
    }

    /// <summary>
    /// Transforms each point by the 3x3 part of the matrix only and adds the Row3 offset once to
    /// min and max at the end. This gives the same box, because the offset shifts every point
    /// equally.
    /// </summary>
    public BoundingBox2 GetTransformedBounds(Matrix42? extra) {
        Vector33 min = new Vector33(float.MaxValue);
        Vector33 max = new Vector33(float.MinValue);
        Vector33 p = Vector33.Zero;
        Matrix42 m = MainTransform;
        if (extra.HasValue) {
            // With the row-vector convention, the extra matrix applies after MainTransform.
            m = MainTransform * extra.Value;
        }
        // Only the choice of array is locked. During an update the per-corner update array is
        // read; its repeated corners do not change the box.
        Vector33[] source = null;
        lock (syncRoot) {
            if (IsUpdating() && GetUpdateVertices() != null) {
                source = GetUpdateVertices();
            } else {
                source = Vertices;
            }
        }
        foreach (Vector33 v in source) {
            p.X = v.X * m.Row0.X + v.Y * m.Row1.X + v.Z * m.Row2.X;
            p.Y = v.X * m.Row0.Y + v.Y * m.Row1.Y + v.Z * m.Row2.Y;
            p.Z = v.X * m.Row0.Z + v.Y * m.Row1.Z + v.Z * m.Row2.Z;
            if (!float.IsNaN(p.X) && !float.IsNaN(p.Y) && !float.IsNaN(p.Z)) {
                if (p.X < min.X) {
                    min.X = p.X;
                }
                if (p.Y < min.Y) {
                    min.Y = p.Y;
                }
                if (p.Z < min.Z) {
                    min.Z = p.Z;
                }
                if (p.X > max.X) {
                    max.X = p.X;
                }
                if (p.Y > max.Y) {
                    max.Y = p.Y;
                }
                if (p.Z > max.Z) {
                    max.Z = p.Z;
                }
            }
        }
        min += m.Row3.Xyz();
        max += m.Row3.Xyz();
        return new BoundingBox2(min, max);
    }

    /// <summary>
    /// Boxes the corners of the listed faces in whatever space the given vertex array uses. No NaN
    /// check is made, and an empty list gives an inverted box.
    /// </summary>
    public BoundingBox2 GetFacesBounds(List<int> faces, Vector33[] vertices) {
        Vector33 min = new Vector33(float.MaxValue);
        Vector33 max = new Vector33(float.MinValue);
        Vector33 p = Vector33.Zero;
        foreach (int face in faces) {
            for (int j = 0; j < 3; j++) {
                p = vertices[GetTriangles()[face].Indices[j]];
                if (p.X < min.X) {
                    min.X = p.X;
                }
                if (p.Y < min.Y) {
                    min.Y = p.Y;
                }
                if (p.Z < min.Z) {
                    min.Z = p.Z;
                }
                if (p.X > max.X) {
                    max.X = p.X;
                }
                if (p.Y > max.Y) {
                    max.Y = p.Y;
                }
                if (p.Z > max.Z) {
                    max.Z = p.Z;
                }
            }
        }
        return new BoundingBox2(min, max);
    }

    /// <summary>
    /// Maps a local normal to world space through NormalTransform and normalizes the result.
    /// </summary>
    public Vector33 TransformNormal(Vector33 normal) {
        return Vector33.TransformNormal(normal, NormalTransform).Normalized();
    }

    /// <summary>
    /// Same mapping as the value overload but without normalizing, for callers that need only a
    /// direction or a sign.
    /// </summary>
    public void TransformNormal(ref Vector33 normal, out Vector33 result) {
        Vector33.TransformNormal(ref normal, ref NormalTransform, out result);
    }

    public Vector33 GetFaceNormal(int index) {
        return TransformNormal(GetTriangleNormal(index));
    }

    /// <summary>
    /// Returns -UnitZ until BuildAdjacency has run, instead of building the cache. Once built, the
    /// normals are the area-weighted ones from BuildAdjacency.
    /// </summary>
    public Vector33 GetVertexNormal(int index) {
        if (vertexNormals == null) {
            return -Vector33.UnitZ;
        }
        return vertexNormals[index];
    }

    /// <summary>
    /// Angle-weighted vertex normal: each face around the vertex adds its normal from faceNormals
    /// times the angle at the vertex between its two edges. Example: faces with corner angles of
    /// 90° and 45° get weights π/2 and π/4. The angles come from local vertex positions, and
    /// vertexFaces must already exist, because no EnsureAdjacency call is made.
    /// </summary>
    public void AccumulateVertexNormal(ref Vector33 result, int vertex, Vector33[] faceNormals) {
        result.X = 0f;
        result.Y = 0f;
        result.Z = 0f;
        foreach (int face in vertexFaces[vertex]) {
            Triangle2 triangle = GetTriangles()[face];
            int first, second;
            triangle.GetOtherVertices(vertex, out first, out second);
            Vector33 toFirst = GetVertices()[first] - GetVertices()[vertex];
            Vector33 toSecond = GetVertices()[second] - GetVertices()[vertex];
            toFirst.Normalize();
            toSecond.Normalize();
            float angle = MathUtil.Acos(Vector33.Dot(ref toFirst, ref toSecond));
            result = result + angle * faceNormals[face];
        }
        result.Normalize();
    }

    public Vector33 GetTransformedVertexNormal(int index) {
        return TransformNormal(GetVertexNormal(index));
    }

    /// <summary>
    /// Each normal is dotted with Rows 0 to 2 of NormalTransform, which multiplies it by the
    /// transpose of the inverse of MainTransform. That keeps normals perpendicular to their faces
    /// under non-uniform scale.
    /// </summary>
    public Vector33[] GetTransformedNormals() {
        Vector33[] result = new Vector33[GetTriangles().Length];
        Vector33 n = Vector33.Zero;
        Matrix42 m = NormalTransform;
        for (int i = 0; i < GetTriangles().Length; i++) {
            n = GetTriangles()[i].Normal;
            result[i].X = n.X * m.Row0.X + n.Y * m.Row0.Y + n.Z * m.Row0.Z;
            result[i].Y = n.X * m.Row1.X + n.Y * m.Row1.Y + n.Z * m.Row1.Z;
            result[i].Z = n.X * m.Row2.X + n.Y * m.Row2.Y + n.Z * m.Row2.Z;
        }
        // Renormalizing runs only when one of NormalTransform's axis scales differs from 1.
        if (m.GetScaleX() != 1f || m.GetScaleY() != 1f || m.GetScaleZ() != 1f) {
            for (int i = 0; i < GetTriangles().Length; i++) {
                result[i] = result[i].Normalized();
            }
        }
        return result;
    }

    /// <summary>
    /// The face carries world-space corners. Its First to Third indices take the three neighbour
    /// links, and its Fourth to Sixth indices take the three vertex indices.
    /// </summary>
    public Triangle6 CreateFace(int index, Guid groupId) {
        Vector33[] corners = GetTriangleVertices(index);
        Triangle6 face = new Triangle6(corners[0], corners[1], corners[2], SKColors.Gray, groupId, index);
        face.FirstIndex = GetTriangles()[index].Neighbors[0];
        face.SecondIndex = GetTriangles()[index].Neighbors[1];
        face.ThirdIndex = GetTriangles()[index].Neighbors[2];
        face.FourthIndex = GetTriangles()[index].Indices[0];
        face.FifthIndex = GetTriangles()[index].Indices[1];
        face.SixthIndex = GetTriangles()[index].Indices[2];
        return face;
    }

    /// <summary>
    /// During an update this reads the flat per-corner array, so triangle 4, corner 2 is element
    /// 14; otherwise it looks the corner up through Indices. It holds the lock instead of waiting
    /// like GetVertices.
    /// </summary>
    public Vector33 GetTriangleVertex(int triangle, int corner) {
        lock (syncRoot) {
            if (IsUpdating() && GetUpdateVertices() != null) {
                return GetUpdateVertices()[triangle * 3 + corner];
            }
            return Vertices[Triangles[triangle].Indices[corner]];
        }
    }

    /// <summary>
    /// World-space area: the corners and the normal both go through the transforms, so a scaled
    /// mesh reports scaled areas, unlike GetTriangleMeasure.
    /// </summary>
    public float GetTriangleArea(int index) {
        Vector33[] corners = GetTriangleVertices(index);
        Vector33 normal = GetFaceNormal(index);
        return GetTriangles()[index].GetArea(corners[0], corners[1], corners[2], normal);
    }

    /// <summary>
    /// Local-space area, from untransformed corners and the stored normal.
    /// </summary>
    public float GetTriangleMeasure(int index) {
        return GetTriangles()[index].GetArea(GetVertices()[GetTriangles()[index].Indices[0]], GetVertices()[GetTriangles()[index].Indices[1]], GetVertices()[GetTriangles()[index].Indices[2]], GetTriangles()[index].Normal);
    }

    /// <summary>
    /// Plain mean of the three corners, in local space.
    /// </summary>
    public Vector33 GetTriangleCentroid(int index) {
        return (GetVertices()[GetTriangles()[index].Indices[0]] + GetVertices()[GetTriangles()[index].Indices[1]] + GetVertices()[GetTriangles()[index].Indices[2]]) / 3f;
    }

    public Vector33 TransformPoint(Vector33 point) {
        return Vector33.TransformPosition(point, MainTransform);
    }

    public Vector33 GetTransformedVertex(int index) {
        return TransformPoint(GetVertices()[index]);
    }

    public Vector33[] GetTriangleVertices(int index) {
        Vector33 first = TransformPoint(GetVertices()[GetTriangles()[index].Indices[0]]);
        Vector33 second = TransformPoint(GetVertices()[GetTriangles()[index].Indices[1]]);
        Vector33 third = TransformPoint(GetVertices()[GetTriangles()[index].Indices[2]]);
        return new Vector33[] { first, second, third };
    }

    /// <summary>
    /// Applies MainTransform row by row: x' = x·Row0 + y·Row1 + z·Row2 + Row3, per component,
    /// reading the vertex array after any update has ended.
    /// </summary>
    public Vector33[] GetTransformedVertices() {
        Vector33[] result = new Vector33[GetVertices().Length];
        Matrix42 m = MainTransform;
        Vector4 row0 = m.Row0;
        Vector4 row1 = m.Row1;
        Vector4 row2 = m.Row2;
        Vector4 row3 = m.Row3;
        Vector33[] source = GetVertices();
        int count = GetVertices().Length;
        for (int i = 0; i < count; i++) {
            Vector33 v = source[i];
            result[i].X = v.X * row0.X + v.Y * row1.X + v.Z * row2.X + row3.X;
            result[i].Y = v.X * row0.Y + v.Y * row1.Y + v.Z * row2.Y + row3.Y;
            result[i].Z = v.X * row0.Z + v.Y * row1.Z + v.Z * row2.Z + row3.Z;
        }
        return result;
    }

    /// <summary>
    /// Intersects the ray with the plane of each triangle in world space. It keeps hit times that
    /// are not negative and whose point lies inside the triangle, then returns the point at the
    /// smallest time, or null when nothing is hit.
    /// </summary>
    public Vector33? IntersectRay(InverseRay ray) {
        List<float> hits = new List<float>();
        for (int i = 0; i < GetTriangles().Length; i++) {
            LightRay plane = new LightRay(GetFaceNormal(i), TransformPoint(GetVertices()[GetTriangles()[i].Indices[0]]));
            float time = plane.RayHitTime(ray);
            if (!(time < 0f)) {
                Vector33 point = ray.PointAt(time);
                Vector33[] corners = GetTriangleVertices(i);
                if (CurveMath.ContainsPointInTriangle(point, corners[0], corners[1], corners[2])) {
                    hits.Add(time);
                }
            }
        }
        if (hits.Count == 0) {
            return null;
        }
        // Sorting in descending order and taking the last element picks the smallest time, the hit
        // nearest the ray origin.
        float nearest = hits.OrderByDescending(h => h).Last();
        return ray.PointAt(nearest);
    }

    /// <summary>
    /// Writes world positions into the vertex array and resets all transforms to identity, so the
    /// mesh stays where it was but now has an identity placement.
    /// </summary>
    public void BakeTransform() {
        SetVertices(GetTransformedVertices());
        ResetTransforms();
        // Swapping corners 1 and 2 reverses every triangle's winding. The links follow the edges:
        // old edges 0→1, 1→2 and 2→0 become edges 2, 1 and 0 of the new order, so links 0 and 2
        // swap and link 1 stays.
        for (int i = 0; i < GetTriangles().Length; i++) {
            int index = GetTriangles()[i].Indices[1];
            GetTriangles()[i].Indices[1] = GetTriangles()[i].Indices[2];
            GetTriangles()[i].Indices[2] = index;
            int neighbor = GetTriangles()[i].Neighbors[0];
            GetTriangles()[i].Neighbors[0] = GetTriangles()[i].Neighbors[2];
            GetTriangles()[i].Neighbors[2] = neighbor;
        }
        // Normals are recomputed from the new winding, then adjacency, bounds and buffers are
        // rebuilt for the changed vertices.
        RecalcTriangleNormals();
        BuildAdjacency();
        RecalcBounds();
        Process();
    }

    /// <summary>
    /// Despite its name, this transforms a position by NormalTransform, the inverse of
    /// MainTransform, so it takes a world point back to local coordinates; AddFaces uses it that
    /// way.
    /// </summary>
    public Vector33 TransformNormalRef(ref Vector33 point) {
        Vector33 result;
        Vector33.TransformPosition(ref point, ref NormalTransform, out result);
        return result;
    }

    public Vector33 GetTransformedBoundsCenter() {
        return TransformPoint(GetBounds().GetCenter());
    }

    /// <summary>
    /// Drops Z after the world transform, giving each vertex's position as seen straight down the Z
    /// axis.
    /// </summary>
    public List<Vector2D> GetProjectedPoints() {
        List<Vector2D> points = new List<Vector2D>();
        for (int i = 0; i < GetVertices().Length; i++) {
            Vector33 p = TransformPoint(GetVertices()[i]);
            points.Add(new Vector2D(p.X, p.Y));
        }
        return points;
    }

    /// <summary>
    /// Breadth-first fill from faceIndex over neighbours that pass IsVertexAboveHeight for the
    /// given angle. The seed is always expanded but enters the result only if it passes the test
    /// itself. When collectBorder is set, every edge from a reached face to a failing neighbour or
    /// to no neighbour is collected, and the edges are chained into closed loops when a loop list
    /// is given.
    /// </summary>
    public List<Triangle6> ExtractRegion(int faceIndex, SKColor faceColor, Guid groupId, float angle, bool collectBorder, List<List<IndexPair>> loops) {
        List<int> region = new List<int>();
        List<IndexPair> border = new List<IndexPair>();
        if (IsVertexAboveHeight(faceIndex, angle)) {
            region.Add(faceIndex);
        }
        Queue<int> queue = new Queue<int>();
        queue.Enqueue(faceIndex);
        while (queue.Count > 0) {
            int current = queue.Dequeue();
            for (int i = 0; i < 3; i++) {
                int neighbor = GetTriangles()[current].Neighbors[i];
                if (neighbor != -1) {
                    if (IsVertexAboveHeight(neighbor, angle)) {
                        // List.Contains makes each membership test linear in the region size.
                        if (!region.Contains(neighbor)) {
                            region.Add(neighbor);
                            queue.Enqueue(neighbor);
                        }
                    } else if (collectBorder) {
                        border.Add(GetTriangles()[current].GetEdge(i));
                    }
                } else if (collectBorder) {
                    border.Add(GetTriangles()[current].GetEdge(i));
                }
            }
        }
        if (collectBorder && loops != null) {
            List<IndexPair> chain = new List<IndexPair>();
            // Chains border edges head to tail: each step takes an edge whose First equals the
            // chain's last Second. Example: (1,2), (2,3), (3,1) chain up, close because the last
            // Second 1 equals the first First, and are stored as (3,1), (2,3), (1,2).
            while (border.Count > 0) {
                if (chain.Count == 0) {
                    IndexPair first = border[0];
                    chain.Add(first);
                    border.RemoveAt(0);
                } else {
                    IndexPair next = border.FirstOrDefault(e => e.First == chain.Last().Second);
                    // A default pair (0,0) from FirstOrDefault means there is no continuation. The
                    // open chain is then dropped, and its edges, already removed from the border
                    // list, are not used again. A real edge from vertex 0 to vertex 0 would look
                    // the same.
                    if (next.First == 0 && next.Second == 0) {
                        chain.Clear();
                    } else {
                        chain.Add(next);
                        border.Remove(next);
                        if (chain.Last().Second == chain.First().First) {
                            // Only the order of the edges is reversed; each edge keeps its own
                            // direction.
                            chain.Reverse();
                            loops.Add(chain);
                            chain = new List<IndexPair>();
                        }
                    }
                }
            }
        }
        // Result corners come through GetTriangleVertex, so during an update they are taken from
        // the update vertices before being moved to world space.
        List<Triangle6> result = new List<Triangle6>();
        foreach (int face in region) {
            result.Add(new Triangle6(TransformPoint(GetTriangleVertex(face, 0)), TransformPoint(GetTriangleVertex(face, 1)), TransformPoint(GetTriangleVertex(face, 2)), faceColor, groupId, face));
        }
        return result;
    }

    /// <summary>
    /// Collects the overhanging faces connected to the vertex. Incident faces that pass
    /// IsVertexOverhanging seed the fill, which then spreads over neighbours that pass too. With no
    /// overhanging incident face the list is empty. Faces carry the mesh colour and an empty group
    /// id.
    /// </summary>
    public List<Triangle6> ExtractVertexRegion(int vertex) {
        EnsureAdjacency();
        List<int> region = new List<int>();
        Queue<int> queue = new Queue<int>();
        foreach (int face in vertexFaces[vertex]) {
            if (IsVertexOverhanging(face)) {
                queue.Enqueue(face);
                region.Add(face);
            }
        }
        while (queue.Count > 0) {
            int current = queue.Dequeue();
            for (int i = 0; i < 3; i++) {
                if (GetTriangles()[current].Neighbors[i] != -1) {
                    int neighbor = GetTriangles()[current].Neighbors[i];
                    if (IsVertexOverhanging(neighbor) && !region.Contains(neighbor)) {
                        region.Add(neighbor);
                        queue.Enqueue(neighbor);
                    }
                }
            }
        }
        List<Triangle6> result = new List<Triangle6>();
        foreach (int face in region) {
            result.Add(new Triangle6(TransformPoint(GetTriangleVertex(face, 0)), TransformPoint(GetTriangleVertex(face, 1)), TransformPoint(GetTriangleVertex(face, 2)), GetColor(), default(Guid), face));
        }
        return result;
    }

    /// <summary>
    /// Grows one region from start over neighbours whose normal Z lies strictly between minZ and
    /// maxZ, adding each face's area from the given vertices. Edges become boundaries when there is
    /// no neighbour, when ConeMath.IsWithinConeAngle holds for the two normals (tested before the Z
    /// range), or when Z is out of range. visited is shared with the caller, so an in-range
    /// neighbour claimed earlier is neither joined nor recorded.
    /// </summary>
    public Region BuildRegion(int start, bool[] visited, float minZ, float maxZ, Vector33[] normals, Vector33[] vertices) {
        Region region = new Region();
        region.GetFaceIds().Add(start);
        region.Area += CurveMath2.TriangleArea(ref vertices[GetTriangles()[start].Indices[0]], ref vertices[GetTriangles()[start].Indices[1]], ref vertices[GetTriangles()[start].Indices[2]]);
        visited[start] = true;
        Queue<int> queue = new Queue<int>();
        queue.Enqueue(start);
        while (queue.Count > 0) {
            int current = queue.Dequeue();
            for (int i = 0; i < 3; i++) {
                int neighbor = GetTriangles()[current].Neighbors[i];
                if (neighbor == -1) {
                    GridPosition edge = GetTriangles()[current].GetEdgePosition(i);
                    edge.FaceA = current;
                    edge.FaceB = -1;
                    edge.Normal = GetTriangles()[current].Normal;
                    TransformNormal(ref edge.Normal, out edge.TransformedNormal);
                    region.GetBoundaries().Add(edge);
                } else if (ConeMath.IsWithinConeAngle(ref normals[current], ref normals[neighbor])) {
                    GridPosition edge = GetTriangles()[current].GetEdgePosition(i);
                    edge.FaceA = current;
                    edge.FaceB = neighbor;
                    // The stored normals are averaged, not normalized: two perpendicular unit
                    // normals give a length of about 0.707.
                    edge.Normal = (GetTriangles()[current].Normal + GetTriangles()[neighbor].Normal) / 2f;
                    TransformNormal(ref edge.Normal, out edge.TransformedNormal);
                    region.GetBoundaries().Add(edge);
                } else if (normals[neighbor].Z > minZ && normals[neighbor].Z < maxZ) {
                    if (!visited[neighbor]) {
                        visited[neighbor] = true;
                        region.GetFaceIds().Add(neighbor);
                        region.Area += CurveMath2.TriangleArea(ref vertices[GetTriangles()[neighbor].Indices[0]], ref vertices[GetTriangles()[neighbor].Indices[1]], ref vertices[GetTriangles()[neighbor].Indices[2]]);
                        queue.Enqueue(neighbor);
                    }
                } else {
                    GridPosition edge = GetTriangles()[current].GetEdgePosition(i);
                    edge.FaceA = current;
                    edge.FaceB = neighbor;
                    edge.Normal = (GetTriangles()[current].Normal + GetTriangles()[neighbor].Normal) / 2f;
                    TransformNormal(ref edge.Normal, out edge.TransformedNormal);
                    region.GetBoundaries().Add(edge);
                }
            }
        }
        return region;
    }

    /// <summary>
    /// Flood-fills faces whose normal Z is at most maxZ into connected regions and sums each
    /// region's area; faces above maxZ are marked visited and left out. A NaN Z passes the seed
    /// test, which is written as "not greater than maxZ", but fails the neighbour test.
    /// </summary>
    public List<Region> SplitIntoRegions(float maxZ, Vector33[] normals, Vector33[] vertices) {
        List<Region> regions = new List<Region>();
        bool[] visited = new bool[GetTriangleIdCount()];
        Queue<int> queue = new Queue<int>();
        for (int i = 0; i < GetTriangles().Length; i++) {
            if (!visited[i]) {
                visited[i] = true;
                if (!(normals[i].Z > maxZ)) {
                    queue.Clear();
                    queue.Enqueue(i);
                    Region region = new Region();
                    while (queue.Count > 0) {
                        int current = queue.Dequeue();
                        region.GetFaceIds().Add(current);
                        region.Area += GetTriangles()[current].GetArea(vertices, normals[current]);
                        for (int j = 0; j < 3; j++) {
                            int neighbor = GetTriangles()[current].Neighbors[j];
                            if (neighbor >= 0 && !visited[neighbor] && normals[neighbor].Z <= maxZ) {
                                visited[neighbor] = true;
                                queue.Enqueue(neighbor);
                            }
                        }
                    }
                    regions.Add(region);
                }
            }
        }
        return regions;
    }

    /// <summary>
    /// Builds one axis-aligned box per triangle, in local space or from the update vertices during
    /// an update. The bounds start at ±1e30 so the first corner sets both, and MeshTriangle takes
    /// the maximum before the minimum.
    /// </summary>
    public MeshTriangle[] GetTriangleBoxes() {
        MeshTriangle[] boxes = new MeshTriangle[GetTriangles().Length];
        for (int i = 0; i < GetTriangles().Length; i++) {
            Vector33 min = new Vector33(1e+30f);
            Vector33 max = new Vector33(-1e+30f);
            for (int j = 0; j < 3; j++) {
                Vector33 corner = GetTriangleVertex(i, j);
                min = Vector33.ComponentMin(min, corner);
                max = Vector33.ComponentMax(max, corner);
            }
            boxes[i] = new MeshTriangle(max, min, i, this);
        }
        return boxes;
    }

    public MeshTriangle GetTriangleBox(int index) {
        Vector33 min = new Vector33(1e+30f);
        Vector33 max = new Vector33(-1e+30f);
        for (int j = 0; j < 3; j++) {
            Vector33 corner = GetTriangleVertex(index, j);
            min = Vector33.ComponentMin(min, corner);
            max = Vector33.ComponentMax(max, corner);
        }
        return new MeshTriangle(max, min, index, this);
    }

    /// <summary>
    /// Brute force over all triangles in world space; with no triangles the result is the zero
    /// vector.
    /// </summary>
    public Vector33 FindClosestPoint(Vector33 point) {
        float bestDistance = float.MaxValue;
        Vector33 best = default(Vector33);
        for (int i = 0; i < GetTriangles().Length; i++) {
            Vector33[] corners = GetTriangleVertices(i);
            Vector33 normal = TransformNormal(GetTriangles()[i].Normal);
            Vector33 candidate = GetTriangles()[i].GetClosestPoint(corners[0], corners[1], corners[2], point, normal);
            float distance = (candidate - point).Length();
            if (distance < bestDistance) {
                bestDistance = distance;
                best = candidate;
            }
        }
        return best;
    }

    /// <summary>
    /// Tests the face's world normal, not a vertex, against the angle through
    /// Triangle2.IsAboveAngle.
    /// </summary>
    public bool IsVertexAboveHeight(int index, float angle) {
        Vector33 normal = TransformNormal(GetTriangleNormal(index));
        return GetTriangles()[index].IsAboveAngle(normal, angle);
    }

    /// <summary>
    /// Same as IsVertexAboveHeight, but through IsOverhang with a fixed second argument of 10.
    /// </summary>
    public bool IsVertexOverhanging(int index) {
        Vector33 normal = TransformNormal(GetTriangleNormal(index));
        return GetTriangles()[index].IsOverhang(normal, 10f);
    }

    /// <summary>
    /// True when ListUtil.IsIdentity judges MainTransform to differ from identity; a pending
    /// transform is not considered.
    /// </summary>
    public bool HasTransform() {
        return !ListUtil.IsIdentity(MainTransform);
    }

    /// <summary>
    /// Multiplies by the matrix FromBasis builds from the three axes; no cached measure is marked
    /// dirty.
    /// </summary>
    public void ApplyTransform(Vector33 xAxis, Vector33 yAxis, Vector33 zAxis, bool keepPosition) {
        MultiplyTransform(Matrix42.FromBasis(xAxis, yAxis, zAxis));
    }

    /// <summary>
    /// Applies a rotation about center only when an angle is non-zero. Only x or y marks the height
    /// moment dirty, so a turn given in z alone keeps the cached value, and the volumes are never
    /// marked dirty here.
    /// </summary>
    public void ApplyTransform(float x, float y, float z, Vector33 center, bool keepPosition) {
        if (x != 0f || y != 0f || z != 0f) {
            MultiplyTransform(Matrix42.CreateRotation(x, y, z, center));
        }
        if (x != 0f || y != 0f) {
            HeightMomentDirty = true;
        }
    }

    public void ApplyScaleVector(Vector33 value) {
        ApplyScale(value.X, value.Y, value.Z);
    }

    /// <summary>
    /// Multiplies by CreateTranslation(x, y, z). Only a non-zero z marks the height moment dirty,
    /// since a shift in X or Y leaves every Z as it was.
    /// </summary>
    public virtual void ApplyScale(float x, float y, float z) {
        MultiplyTransform(Matrix42.CreateTranslation(x, y, z));
        if (z != 0f) {
            HeightMomentDirty = true;
        }
    }

    /// <summary>
    /// When all three factors agree within 0.001, the cached volumes are rescaled in place, the
    /// signed one by x³ and the other by x², instead of being marked dirty. Example: a uniform
    /// factor of 2 multiplies the signed volume by 8 and the volume by 4. A non-uniform scale marks
    /// both dirty; the height moment is marked dirty either way.
    /// </summary>
    public void ApplyScaleAroundOrigin(float x, float y, float z, Vector33 origin) {
        MultiplyTransform(Matrix42.CreateScale(x, y, z, origin));
        if (ListUtil.ApproxEqual(x, y, 0.001f)) {
            if (ListUtil.ApproxEqual(y, z, 0.001f)) {
                SetSignedVolume(GetSignedVolume() * x * x * x);
                SetVolume(GetVolume() * x * x);
                HeightMomentDirty = true;
                return;
            }
        }
        VolumeDirty = true;
        SignedVolumeDirty = true;
        HeightMomentDirty = true;
    }

    /// <summary>
    /// Sets the main, normal and pending matrices back to identity, which keeps each inverse pair
    /// consistent.
    /// </summary>
    public void ResetTransforms() {
        MainTransform = Matrix42.Identity;
        NormalTransform = Matrix42.Identity;
        PendingTransform = Matrix42.Identity;
        PendingNormalTransform = Matrix42.Identity;
    }

    /// <summary>
    /// During a drag or transform preview, changes go to PendingTransform only, leaving
    /// MainTransform untouched until the pending part is taken. With row vectors, the new matrix
    /// applies after those already multiplied in, and each call recomputes the matching inverse.
    /// </summary>
    public void MultiplyTransform(Matrix42 transform) {
        if (SceneState.objectSelection.IsDragging || SceneState.isTransformPreview) {
            PendingTransform *= transform;
            PendingNormalTransform = PendingTransform.Inverted();
            return;
        }
        MainTransform *= transform;
        NormalTransform = MainTransform.Inverted();
    }

    public Matrix42 GetRenderTransform(bool normal) {
        if (normal) {
            return NormalTransform;
        }
        return MainTransform;
    }

    /// <summary>
    /// Main followed by pending: where the mesh would be if the pending part were applied now.
    /// </summary>
    public Matrix42 GetCombinedTransform() {
        return MainTransform * PendingTransform;
    }

    /// <summary>
    /// Hands over and clears the pending part. With nothing pending it returns Matrix42.Zero, not
    /// identity, so a caller can tell the two cases apart.
    /// </summary>
    public Matrix42 TakePendingTransform() {
        Matrix42 result = Matrix42.Zero;
        if (PendingTransform != Matrix42.Identity) {
            result = PendingTransform;
            PendingTransform = Matrix42.Identity;
            PendingNormalTransform = Matrix42.Identity;
        }
        return result;
    }

    /// <summary>
    /// Forgets the GPU handles without deleting them; End deletes first and then calls this. Called
    /// on its own, as Clone does on a copy, it makes the copy stop using handles that belong to the
    /// source. It also ends the crease renderer.
    /// </summary>
    public virtual void ResetBuffers() {
        VertexBuffer = -1;
        NormalBuffer = -1;
        IndexBuffer = -1;
        VertexArray = -1;
        TriangleCount = 0;
        if (creaseRenderer != null) {
            creaseRenderer.End();
        }
    }

    /// <summary>
    /// Deletes each GPU object that exists, ends the crease renderer if it still has a handle, and
    /// then clears the handles. A second call deletes no buffer.
    /// </summary>
    public virtual void End() {
        if (VertexBuffer != -1) {
            AppStartup.GetThemeManager().DeleteBuffer(VertexBuffer);
        }
        if (NormalBuffer != -1) {
            AppStartup.GetThemeManager().DeleteBuffer(NormalBuffer);
        }
        if (IndexBuffer != -1) {
            AppStartup.GetThemeManager().DeleteBuffer(IndexBuffer);
        }
        if (VertexArray != -1) {
            AppStartup.GetThemeManager().DeleteVertexArray(VertexArray);
        }
        if (creaseRenderer != null && creaseRenderer.HasMainHandle()) {
            creaseRenderer.End();
        }
        ResetBuffers();
    }

    public bool HasNoVertexBuffer() {
        return VertexBuffer == -1;
    }

    /// <summary>
    /// Only marks the buffers dirty; the rebuild happens on the next DrawBuffers.
    /// </summary>
    public void Process() {
        BufferDirty = true;
    }

    /// <summary>
    /// Deletes the existing buffers before building new ones, so a rebuild replaces GPU objects
    /// rather than adding to them.
    /// </summary>
    public virtual void Begin() {
        if (VertexArray > -1) {
            End();
        }
        BuildBuffers();
        BufferDirty = false;
    }

    /// <summary>
    /// Builds non-indexed buffers: three positions and three normals per triangle, attribute 0 for
    /// positions and 1 for normals, three floats each. Every corner gets its face normal, so the
    /// shading is flat. IndexBuffer is not created here.
    /// </summary>
    private void BuildBuffers() {
        TriangleCount = Triangles.Length;
        Vector33[] normals = new Vector33[Triangles.Length * 3];
        Vector33[] positions = null;
        // During an update, the update vertices already have the per-corner layout and are
        // uploaded as they are. If the flag is set but the array is missing, GetVertices below
        // waits until the update ends.
        if (IsUpdating()) {
            if (GetUpdateVertices() != null) {
                positions = GetUpdateVertices();
            }
        }
        if (positions == null) {
            positions = new Vector33[GetTriangles().Length * 3];
            for (int i = 0; i < GetTriangles().Length; i++) {
                for (int j = 0; j < 3; j++) {
                    positions[i * 3 + j] = GetVertices()[GetTriangles()[i].Indices[j]];
                }
            }
        }
        for (int i = 0; i < Triangles.Length; i++) {
            for (int j = 0; j < 3; j++) {
                normals[i * 3 + j] = Triangles[i].Normal;
            }
        }
        AppStartup.GetThemeManager().GenVertexArrays(1, out VertexArray);
        AppStartup.GetThemeManager().BindVertexArray(VertexArray);
        VertexBuffer = AppStartup.GetThemeManager().GenBuffer();
        NormalBuffer = AppStartup.GetThemeManager().GenBuffer();
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, VertexBuffer);
        AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(positions.Length * Vector33.SizeInBytes), positions, BufferUsage.StaticDraw);
        AppStartup.GetThemeManager().EnableVertexAttribArray(0);
        AppStartup.GetThemeManager().VertexAttribPointer(0, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, NormalBuffer);
        AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new IntPtr(normals.Length * Vector33.SizeInBytes), normals, BufferUsage.StaticDraw);
        AppStartup.GetThemeManager().EnableVertexAttribArray(1);
        AppStartup.GetThemeManager().VertexAttribPointer(1, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
        // Unbinding the vertex array first and the buffer after leaves neither bound for later GL
        // calls, while the vertex array keeps its attribute setup.
        AppStartup.GetThemeManager().BindVertexArray(0);
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, 0);
    }

    // The draw step under the name the models override; Draw is the same step.
    public void Draw(DrawOptions? options, ImageHolder target) => Render(options, target);

    /// <summary>
    /// While a drag with a pending transform is shown and no slice is visible, the pending part is
    /// folded into MainTransform for the first draw, so the mesh appears where it is being dragged.
    /// Afterwards, multiplying by PendingNormalTransform takes MainTransform back, up to rounding,
    /// and the mesh is drawn again in translucent grey at its old place. Both checks must give the
    /// same answer, or MainTransform keeps the pending part.
    /// </summary>
    public virtual void Render(DrawOptions? options = null, ImageHolder target = null) {
        if (SceneState.objectSelection.IsDragging && PendingTransform != Matrix42.Identity && !SceneState.sliceVisible) {
            MainTransform *= PendingTransform;
            NormalTransform = MainTransform.Inverted();
        }
        if (NeedsBlending()) {
            AppStartup.GetThemeManager().Enable(EnableCap.Blend);
        }
        // The main and normal matrices, the colour as normalized RGBA, the camera mode, scale,
        // selection and support-mode state all go to the workspace's layer parameters before
        // drawing.
        ServiceRegistry.GetWorkspace().ApplyLayerParameters(GetRenderTransform(false), GetRenderTransform(true), DrawingHelpers.ToNormalizedRgba(GetColor()), SceneState.cameraMode, GetScale(), IsSelected(), IsInSupportMode(), null, options);
        if (!SceneState.objectSelection.IsDragging) {
            target?.BeginPass(true);
        }
        DrawBuffers();
        target?.EndPass();
        if (SceneState.objectSelection.IsDragging && PendingTransform != Matrix42.Identity && !SceneState.sliceVisible) {
            MainTransform *= PendingNormalTransform;
            NormalTransform = MainTransform.Inverted();
            AppStartup.GetThemeManager().Enable(EnableCap.Blend);
            // The second draw uses grey at half alpha, the default camera mode, scale 1 and no
            // selection.
            ServiceRegistry.GetWorkspace().ApplyLayerParameters(GetRenderTransform(false), GetRenderTransform(true), DrawingHelpers.ToNormalizedRgba(new SKColor(127, 127, 127)), CameraModeKind.Default, 1f, false, false, new Vector4(0.5f, 0.5f, 0.5f, 1f), null);
            DrawBuffers();
            AppStartup.GetThemeManager().Disable(EnableCap.Blend);
        }
        FinishDraw();
        // Attachments and overlays come after FinishDraw and are skipped when the scene hides
        // overlays.
        if (!SceneState.hideOverlays) {
            DrawAttachments();
            DrawOverlays();
        }
    }

    /// <summary>
    /// Pick pass: the collision panel gets MainTransform and the model layer, the buffers are
    /// drawn, the panel's OnLoad runs, and ApplyPostEffects lets attachment nodes clear their
    /// picks.
    /// </summary>
    public virtual void ClearPick() {
        StatusPanel panel = ServiceRegistry.GetCollision();
        panel.ApplyState(MainTransform, RenderLayer.Model, this);
        DrawBuffers();
        ServiceRegistry.GetCollision().OnLoad();
        ApplyPostEffects();
    }

    /// <summary>
    /// Blending is on for a scale below 1, in support mode, or in the default camera mode;
    /// FinishDraw applies the same test to turn it off again.
    /// </summary>
    public bool NeedsBlending() {
        if (GetScale() < 1f) {
            return true;
        }
        if (IsInSupportMode()) {
            return true;
        }
        return SceneState.cameraMode == CameraModeKind.Default;
    }

    /// <summary>
    /// Never true in the default camera mode. Otherwise true when the hovered pick id falls in this
    /// mesh's block, except that a Mesh reports false while a non-default tool is active.
    /// </summary>
    public bool IsInSupportMode() {
        if (SceneState.cameraMode == CameraModeKind.Default) {
            return false;
        }
        if (this is Mesh) {
            if (SceneState.HasNonDefaultTool()) {
                return false;
            }
            return HasPick(AppStartup.GetMainWindow().Viewport.HoveredPickId);
        }
        return HasPick(AppStartup.GetMainWindow().Viewport.HoveredPickId);
    }

    /// <summary>
    /// Rebuilds first when no vertex array exists or the data has changed, then draws three
    /// vertices for each triangle counted at the last build.
    /// </summary>
    public virtual void DrawBuffers() {
        if (VertexArray == -1 || BufferDirty) {
            Begin();
        }
        AppStartup.GetThemeManager().BindVertexArray(VertexArray);
        AppStartup.GetThemeManager().DrawArrays(DrawMode.Triangles, 0, TriangleCount * 3);
        AppStartup.GetThemeManager().BindVertexArray(0);
    }

    /// <summary>
    /// Converts MainTransform to a Matrix32 through its array form.
    /// </summary>
    public virtual Matrix32 GetModelMatrix() {
        return Matrix32.FromArray(MainTransform.ToArray(true));
    }

    /// <summary>
    /// Skipped while the scene is busy or ready, or while an active workspace is set. Each overlay
    /// turns off depth testing so it shows through the mesh, then turns it back on; face pairs are
    /// the exception and stay depth-tested. Edge sets hold vertex index pairs, moved to world space
    /// at every draw.
    /// </summary>
    public virtual void DrawOverlays() {
        if (SceneState.isBusyFlag || SceneState.isReady) {
            return;
        }
        if (SceneState.GetActiveWorkspace() != null) {
            return;
        }
        AppStartup.GetThemeManager().LineWidth(2f);
        if (SceneState.showSelectedEdges && SelectedEdges != null) {
            AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
            foreach (IndexPair edge in SelectedEdges) {
                ShapeRenderer.DrawSegment(GetTransformedVertex(edge.First), GetTransformedVertex(edge.Second), DrawingHelpers.ToNormalizedRgba(SKColors.Pink), 2f);
            }
            AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
        }
        // Shared by contour loops and closed contours, so the closed contours continue the slice
        // colour sequence: with three contour loops, the first closed contour takes colour 3.
        int colorIndex = 0;
        if (SceneState.showContourLoops) {
            if (ContourLoops != null) {
                AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
                foreach (List<IndexPair> loop in ContourLoops) {
                    SKColor loopColor = SceneState.GetSliceColor(colorIndex);
                    foreach (IndexPair edge in loop) {
                        ShapeRenderer.DrawSegment(GetTransformedVertex(edge.First), GetTransformedVertex(edge.Second), DrawingHelpers.ToNormalizedRgba(loopColor), 2f);
                    }
                    colorIndex++;
                }
                AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
            }
        }
        if (SceneState.showClosedContours && ClosedContours != null) {
            AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
            foreach (List<IndexPair> loop in ClosedContours) {
                SKColor loopColor = SceneState.GetSliceColor(colorIndex);
                foreach (IndexPair edge in loop) {
                    ShapeRenderer.DrawSegment(GetTransformedVertex(edge.First), GetTransformedVertex(edge.Second), DrawingHelpers.ToNormalizedRgba(loopColor), 2f);
                }
                colorIndex++;
            }
            AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
        }
        if (SceneState.showFoldEdges && FoldEdges != null) {
            AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
            foreach (IndexPair edge in FoldEdges) {
                ShapeRenderer.DrawSegment(GetTransformedVertex(edge.First), GetTransformedVertex(edge.Second), DrawingHelpers.ToNormalizedRgba(SKColors.Purple), 2f);
            }
            AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
        }
        if (SceneState.showFacePairs && FacePairs != null) {
            foreach (FacePair pair in FacePairs) {
                IntTriple first = GetTriangles()[pair.FirstFace].Indices;
                IntTriple second = GetTriangles()[pair.SecondFace].Indices;
                // i and j walk the corner pairs (0,1), (1,2) and (2,0), with j wrapping to 0 on
                // the last step.
                int i = 0;
                int j = 1;
                while (i < 3) {
                    if (j == 3) {
                        j = 0;
                    }
                    ShapeRenderer.DrawSegment(TransformPoint(GetVertices()[first[i]]), TransformPoint(GetVertices()[first[j]]), DrawingHelpers.ToNormalizedRgba(SKColors.LightPink), 2f);
                    ShapeRenderer.DrawSegment(TransformPoint(GetVertices()[second[i]]), TransformPoint(GetVertices()[second[j]]), DrawingHelpers.ToNormalizedRgba(SKColors.LightPink), 2f);
                    i++;
                    j++;
                }
            }
        }
        if (SceneState.showFlaggedFaces && FlaggedFaces != null) {
            AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
            foreach (int face in FlaggedFaces) {
                int i = 0;
                int j = 1;
                while (i < 3) {
                    if (j == 3) {
                        j = 0;
                    }
                    ShapeRenderer.DrawSegment(GetTransformedVertex(GetTriangles()[face].Indices[i]), GetTransformedVertex(GetTriangles()[face].Indices[j]), DrawingHelpers.ToNormalizedRgba(SKColors.GreenYellow), 2f);
                    i++;
                    j++;
                }
            }
            AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
        }
        if (SceneState.showHighlightedTriangles && HighlightedTriangles != null) {
            AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
            foreach (int[] corners in HighlightedTriangles) {
                // A triangle whose three corners are the same vertex is drawn as a point of size
                // 10.
                if (corners[0] == corners[1] && corners[2] == corners[1]) {
                    MeshBufferRenderer.ApplyBuffer(TransformPoint(GetVertices()[corners[0]]), DrawingHelpers.ToNormalizedRgba(SKColors.HotPink), 10f);
                } else {
                    int i = 0;
                    int j = 1;
                    while (i < 3) {
                        if (j == 3) {
                            j = 0;
                        }
                        ShapeRenderer.DrawSegment(TransformPoint(GetVertices()[corners[i]]), TransformPoint(GetVertices()[corners[j]]), DrawingHelpers.ToNormalizedRgba(SKColors.HotPink), 4f);
                        i++;
                        j++;
                    }
                }
            }
            AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
        }
        if (SceneState.showHighlightedFaces && HighlightedFaces != null) {
            AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
            // Unlike HighlightedTriangles, these are face indices, so the corners come from the
            // triangle's Indices.
            foreach (int face in HighlightedFaces) {
                IntTriple corners = GetTriangles()[face].Indices;
                if (corners[0] == corners[1] && corners[2] == corners[1]) {
                    MeshBufferRenderer.ApplyBuffer(TransformPoint(GetVertices()[corners[0]]), DrawingHelpers.ToNormalizedRgba(SKColors.Magenta), 10f);
                } else {
                    int i = 0;
                    int j = 1;
                    while (i < 3) {
                        if (j == 3) {
                            j = 0;
                        }
                        ShapeRenderer.DrawSegment(TransformPoint(GetVertices()[corners[i]]), TransformPoint(GetVertices()[corners[j]]), DrawingHelpers.ToNormalizedRgba(SKColors.Magenta), 4f);
                        i++;
                        j++;
                    }
                }
            }
            AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
        }
    }

    /// <summary>
    /// Only Mesh instances draw attachments, and only while the scene is not paused. The owning
    /// group is the first group with meshes whose first mesh has this mesh's unique id, so the
    /// other meshes of a group draw nothing here.
    /// </summary>
    public virtual void DrawAttachments() {
        if (!(this is Mesh)) {
            return;
        }
        if (SceneState.GetPaused()) {
            return;
        }
        ObjectGroup group = SceneState.stlObjects.Where(g => g.GetMeshes().Count > 0).ToList().FirstOrDefault(IsOwnerGroup);
        if (group == null) {
            return;
        }
        if (group.Attachments == null) {
            return;
        }
        // With the selection tool, valid nodes are placed on this mesh and drawn, then the support
        // settings follow the mesh. With the mark page, operations follow the mesh and nodes are
        // drawn. With no tool, only the support settings follow.
        if (SceneState.IsToolOfType(typeof(SelectionTask))) {
            foreach (Node node in group.Attachments.GetNodes().Where(n => n.IsValid)) {
                node.ApplyTransform(this);
                node.DrawPoint();
            }
            if (group.Attachments.GetSupportSettings() != null) {
                group.Attachments.GetSupportSettings().UpdateFromMesh(this);
                return;
            }
        } else if (SceneState.IsToolOfType(typeof(ObjectMarkPage))) {
            foreach (ModelItem item in group.Attachments.GetOperations()) {
                item.UpdateFromMesh(this);
            }
            foreach (Node node in group.Attachments.GetNodes().Where(n => n.IsValid)) {
                node.ApplyTransform(this);
                node.DrawPoint();
            }
        } else if (!SceneState.HasNonDefaultTool() && group.Attachments.GetSupportSettings() != null) {
            group.Attachments.GetSupportSettings().UpdateFromMesh(this);
        }
    }

    /// <summary>
    /// Pick-pass counterpart of DrawAttachments, with the same group lookup. Under the selection
    /// tool valid nodes are placed and clear their pick; under the mark page operations follow the
    /// mesh.
    /// </summary>
    public virtual void ApplyPostEffects() {
        if (!(this is Mesh)) {
            return;
        }
        if (SceneState.GetPaused()) {
            return;
        }
        ObjectGroup group = SceneState.stlObjects.Where(g => g.GetMeshes().Count > 0).ToList().FirstOrDefault(IsOwnerGroupForPick);
        if (group == null) {
            return;
        }
        if (group.Attachments == null) {
            return;
        }
        if (SceneState.IsToolOfType(typeof(SelectionTask))) {
            foreach (Node node in group.Attachments.GetNodes().Where(n => n.IsValid)) {
                node.ApplyTransform(this);
                node.ClearPick();
            }
        } else if (SceneState.IsToolOfType(typeof(ObjectMarkPage))) {
            foreach (ModelItem item in group.Attachments.GetOperations()) {
                item.UpdateFromMesh(this);
            }
        }
    }

    /// <summary>
    /// Unbinds the shader program when shaders are in use, draws the crease overlay, and turns
    /// blending off when NeedsBlending again reports that it was on.
    /// </summary>
    public virtual void FinishDraw() {
        if (SceneState.GetSettings().UseShader) {
            AppStartup.GetThemeManager().UseProgram(0);
        }
        UpdateCreaseOverlay();
        if (NeedsBlending()) {
            AppStartup.GetThemeManager().Disable(EnableCap.Blend);
        }
    }

    /// <summary>
    /// Draws creases only when they are shown for this mesh and in the settings, no drag or slice
    /// is active, and the mesh is a Mesh that has creases.
    /// </summary>
    public virtual void UpdateCreaseOverlay() {
        if (HideCreases) {
            return;
        }
        if (!SceneState.GetSettings().DrawCreases || SceneState.objectSelection.IsDragging) {
            return;
        }
        if (!(this is Mesh)) {
            return;
        }
        if (SceneState.sliceActive) {
            return;
        }
        if (GetCreases() == null || GetCreases().Length == 0) {
            return;
        }
        // The endpoints, two points per crease in local space, are captured only when the renderer
        // is created or has lost its handle, so later vertex edits show up only after a rebuild.
        // MainTransform places the lines at draw time.
        if (creaseRenderer == null || !creaseRenderer.HasMainHandle()) {
            creaseRenderer = new PathRenderer2(EncodedStringTable.LookupString(-2032476698));
            Vector33[] points = new Vector33[GetCreases().Length * 2];
            for (int i = 0; i < GetCreases().Length; i++) {
                points[i * 2] = GetVertices()[GetCreases()[i].FirstIndex];
                points[i * 2 + 1] = GetVertices()[GetCreases()[i].SecondIndex];
            }
            creaseRenderer.SetVertices(points);
        }
        creaseRenderer.DrawTransformed(GetRenderTransform(false), DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().CreaseColor));
    }

    /// <summary>
    /// Starts one chain for each crease at the vertex that passes both segment tests and whose end
    /// vertex is not yet visited. With upwardOnly set, a segment whose end lies lower than its
    /// start is left out. The tracing treats Column as the vertex a segment leaves and Row as the
    /// one it reaches.
    /// </summary>
    public List<List<HalfEdge>> TraceCreaseChains(List<IndexPair2>[] creasesByVertex, bool[] visited, int vertex, bool upwardOnly, float minValue, float maxValue, Vector33[] positions, Vector33[] normals) {
        List<List<HalfEdge>> chains = new List<List<HalfEdge>>();
        foreach (IndexPair2 crease in creasesByVertex[vertex]) {
            GridPosition edge = CreateSegment(crease.FirstIndex, crease.SecondIndex, crease.ThirdIndex, crease.FourthIndex, normals, positions, minValue, maxValue);
            if (!edge.IsBehind) {
                continue;
            }
            if (edge.IsSelected) {
                if (!upwardOnly || !(edge.GetSecondary().Z < edge.GetPrimary().Z)) {
                    if (!visited[edge.Row]) {
                        TraceCreaseChain(chains, creasesByVertex, edge, visited, upwardOnly, minValue, maxValue, positions, normals);
                    }
                }
            }
        }
        return chains;
    }

    /// <summary>
    /// Walks from start along creases, adding one segment per step and marking each vertex it
    /// leaves as visited. The walk stops at a vertex already visited, at a dead end, or at a
    /// branch. At a branch this chain is closed and each candidate starts a chain of its own,
    /// recursively. Steps are capped at 1000 per call.
    /// </summary>
    public void TraceCreaseChain(List<List<HalfEdge>> chains, List<IndexPair2>[] creasesByVertex, GridPosition start, bool[] visited, bool upwardOnly, float minValue, float maxValue, Vector33[] positions, Vector33[] normals) {
        List<HalfEdge> chain = new List<HalfEdge>();
        chain.Add(new HalfEdge(start));
        visited[start.Column] = true;
        // If the end of the first segment was reached before, the chain is one segment long.
        if (visited[start.Row]) {
            chains.Add(chain);
            return;
        }
        bool searching = true;
        int current = start.Row;
        int previous = start.Column;
        int steps = 0;
        while (searching && steps < 1000) {
            steps++;
            List<GridPosition> candidates = new List<GridPosition>();
            foreach (IndexPair2 crease in creasesByVertex[current]) {
                // The crease leading back to the previous vertex is not a candidate; other creases
                // face the same tests as in TraceCreaseChains.
                if (crease.SecondIndex != previous) {
                    GridPosition edge = CreateSegment(crease.FirstIndex, crease.SecondIndex, crease.ThirdIndex, crease.FourthIndex, normals, positions, minValue, maxValue);
                    if (edge.IsBehind && edge.IsSelected) {
                        if (!upwardOnly || !(edge.GetSecondary().Z < edge.GetPrimary().Z)) {
                            candidates.Add(edge);
                        }
                    }
                }
            }
            // Exactly one way on: the chain is extended and stops once the vertex reached has
            // already been visited, which closes a loop or joins an earlier chain.
            if (candidates.Count == 1) {
                GridPosition next = candidates[0];
                current = next.Row;
                previous = next.Column;
                chain.Add(new HalfEdge(next));
                visited[next.Column] = true;
                if (visited[current]) {
                    chains.Add(chain);
                    searching = false;
                }
            } else if (candidates.Count == 0) {
                visited[current] = true;
                chains.Add(chain);
                searching = false;
            } else {
                chains.Add(chain);
                searching = false;
                visited[current] = true;
                foreach (GridPosition branch in candidates.ToList()) {
                    TraceCreaseChain(chains, creasesByVertex, branch, visited, upwardOnly, minValue, maxValue, positions, normals);
                }
            }
        }
    }

    /// <summary>
    /// Builds one crease segment: the stored normals of the two faces summed and normalized, the
    /// given normals likewise, and the endpoints from positions with the distance between them.
    /// IsBehind tests the faceB vertex that PickComponent returns against the plane through the
    /// start point with faceA's given normal. IsSelected applies ConeMath.IsBelowLimit to the
    /// combined given normal. Any exception, such as an index outside an array, yields
    /// default(GridPosition).
    /// </summary>
    public GridPosition CreateSegment(int first, int second, int faceA, int faceB, Vector33[] normals, Vector33[] positions, float minValue, float maxValue) {
        try {
            GridPosition edge = new GridPosition(first, second);
            edge.FaceA = faceA;
            edge.FaceB = faceB;
            Vector33 sum = GetTriangles()[edge.FaceA].Normal + GetTriangles()[edge.FaceB].Normal;
            edge.Normal = sum.Normalized();
            sum = normals[edge.FaceA] + normals[edge.FaceB];
            edge.TransformedNormal = sum.Normalized();
            edge.SetPrimary(positions[edge.Column]);
            edge.SetSecondary(positions[edge.Row]);
            sum = edge.GetSecondary() - edge.GetPrimary();
            edge.Length = sum.Length();
            int opposite = GetTriangles()[faceB].Indices.PickComponent(first, second);
            edge.IsBehind = ConeMath.IsBehindPlane(ref normals[edge.FaceA], ref positions[edge.Column], ref positions[opposite]);
            edge.IsSelected = ConeMath.IsBelowLimit(ref edge.TransformedNormal);
            return edge;
        } catch (Exception) {
        }
        return default(GridPosition);
    }

    /// <summary>
    /// Builds the same segment as CreateSegment for every crease, without catching exceptions.
    /// </summary>
    public GridPosition[] CreateSegments(float limit, Vector33[] positions, Vector33[] normals) {
        GridPosition[] segments = new GridPosition[GetCreases().Length];
        for (int i = 0; i < GetCreases().Length; i++) {
            segments[i] = new GridPosition(GetCreases()[i].FirstIndex, GetCreases()[i].SecondIndex);
            segments[i].FaceA = GetCreases()[i].ThirdIndex;
            segments[i].FaceB = GetCreases()[i].FourthIndex;
            Vector33 start = positions[segments[i].Column];
            Vector33 end = positions[segments[i].Row];
            Vector33 normalA = normals[segments[i].FaceA];
            Vector33 normalB = normals[segments[i].FaceB];
            segments[i].Normal = (GetTriangles()[segments[i].FaceA].Normal + GetTriangles()[segments[i].FaceB].Normal).Normalized();
            segments[i].TransformedNormal = (normalA + normalB).Normalized();
            segments[i].SetPrimary(start);
            segments[i].SetSecondary(end);
            segments[i].Length = (end - start).Length();
            int opposite = GetTriangles()[GetCreases()[i].FourthIndex].Indices.PickComponent(GetCreases()[i].FirstIndex, GetCreases()[i].SecondIndex);
            segments[i].IsBehind = ConeMath.IsBehindPlane(ref normalA, ref start, ref positions[opposite]);
            segments[i].IsSelected = ConeMath.IsBelowLimit(ref segments[i].TransformedNormal);
        }
        return segments;
    }

    /// <summary>
    /// While VolumeDirty is false, the stored value is returned. An empty or missing mesh returns 0
    /// and leaves the flag set. Otherwise the flag is cleared before RandomUtils.TetrahedronVolume
    /// is summed over every face in world space, skipping faces whose world normal contains a NaN.
    /// </summary>
    public virtual float ComputeVolume() {
        if (VolumeDirty) {
            if (GetTriangles() == null) {
                return 0f;
            }
            if (GetTriangles().Length == 0) {
                return 0f;
            }
            if (GetVertices() == null) {
                return 0f;
            }
            if (GetVertices().Length == 0) {
                return 0f;
            }
            VolumeDirty = false;
            SetVolume(0f);
            for (int i = 0; i < GetTriangles().Length; i++) {
                Vector33 first = TransformPoint(GetTriangleVertex(i, 0));
                Vector33 second = TransformPoint(GetTriangleVertex(i, 1));
                Vector33 third = TransformPoint(GetTriangleVertex(i, 2));
                Vector33 normal = GetFaceNormal(i);
                if (!float.IsNaN(normal.X) && !float.IsNaN(normal.Y) && !float.IsNaN(normal.Z)) {
                    SetVolume(GetVolume() + RandomUtils.TetrahedronVolume(first, second, third, normal));
                }
            }
        }
        return GetVolume();
    }

    /// <summary>
    /// Each face adds the helper's value times the plane offset n·p of its first corner, divided by
    /// 3. This is the form of the divergence-theorem sum V = Σ A (n·p) / 3, with the helper's value
    /// in A's place. Example: a helper value of 2 on a plane with offset 1.5 adds 1. Terms with NaN
    /// are skipped, and empty input returns 0 and keeps the flag set.
    /// </summary>
    public virtual float ComputeSignedVolume() {
        if (!SignedVolumeDirty) {
            return GetSignedVolume();
        }
        if (GetTriangles() == null) {
            return 0f;
        }
        if (GetTriangles().Length == 0) {
            return 0f;
        }
        if (GetVertices() == null) {
            return 0f;
        }
        if (GetVertices().Length == 0) {
            return 0f;
        }
        float total = 0f;
        float distance = 0f;
        float area = 0f;
        for (int i = 0; i < GetTriangles().Length; i++) {
            Vector33 first = TransformPoint(GetTriangleVertex(i, 0));
            Vector33 second = TransformPoint(GetTriangleVertex(i, 1));
            Vector33 third = TransformPoint(GetTriangleVertex(i, 2));
            Vector33 normal = GetFaceNormal(i);
            distance = normal.X * first.X + normal.Y * first.Y + normal.Z * first.Z;
            area = RandomUtils.TetrahedronVolume(first, second, third, normal);
            if (!float.IsNaN(area) && !float.IsNaN(distance)) {
                total += area * distance / 3f;
            }
        }
        SetSignedVolume(total);
        SignedVolumeDirty = false;
        return GetSignedVolume();
    }

    /// <summary>
    /// Over faces whose world normal Z is not zero or above, sums the mean corner height times the
    /// projected area, and the projected area alone. Example: a downward face with corners at Z 1,
    /// 2 and 3 and projected area 0.5 adds 2 × 0.5 = 1. For an inkjet machine, the downward area
    /// times the support bottom layer count times the layer height is added on top.
    /// </summary>
    public float ComputeHeightMoment() {
        if (HeightMomentDirty) {
            heightMoment = 0f;
            Vector33[] transformed = GetTransformedVertices();
            float downArea = 0f;
            for (int i = 0; i < GetTriangles().Length; i++) {
                Vector33 normal;
                // The unnormalized ref overload is enough here, because only the sign of Z is
                // tested.
                TransformNormal(ref GetTriangles()[i].Normal, out normal);
                if (!(normal.Z >= 0f)) {
                    Vector33 first = transformed[GetTriangles()[i].Indices[0]];
                    Vector33 second = transformed[GetTriangles()[i].Indices[1]];
                    Vector33 third = transformed[GetTriangles()[i].Indices[2]];
                    float height = 0.3333333f * (first.Z + second.Z + third.Z);
                    float area = GetTriangles()[i].GetProjectedArea(ref first, ref second, ref third);
                    heightMoment += height * area;
                    downArea += area;
                }
            }
            if (SceneState.GetMachine().Type == FCore.pelleria.MachineType.Inkjet) {
                float bottom = SceneState.GetMachine().InkjetSupportBottomLayers * downArea * SceneState.GetPrintProfile().GetLayerHeight();
                heightMoment += bottom;
            }
            HeightMomentDirty = false;
        }
        return heightMoment;
    }

    /// <summary>
    /// Volume-weighted centroid in local space: each face forms a tetrahedron with the origin,
    /// whose signed volume is the determinant of a, b, c divided by 6 and whose centroid is (a + b
    /// + c)/4. Example: a = (1,0,0), b = (0,1,0), c = (0,0,1) give a volume of 1/6 and a centroid
    /// of (0.25, 0.25, 0.25). A total of 0, as for an empty mesh, makes the division give
    /// non-finite values.
    /// </summary>
    public Vector33 ComputeCentroid() {
        float total = 0f;
        float part = 0f;
        Vector33 centroid = Vector33.Zero;
        for (int i = 0; i < GetTriangles().Length; i++) {
            Vector33 a = GetVertices()[GetTriangles()[i].Indices[0]];
            Vector33 b = GetVertices()[GetTriangles()[i].Indices[1]];
            Vector33 c = GetVertices()[GetTriangles()[i].Indices[2]];
            part = (a.X * b.Y * c.Z - a.X * c.Y * b.Z - b.X * a.Y * c.Z + b.X * c.Y * a.Z + c.X * a.Y * b.Z - c.X * b.Y * a.Z) / 6f;
            total += part;
            centroid.X += (a.X + b.X + c.X) / 4f * part;
            centroid.Y += (a.Y + b.Y + c.Y) / 4f * part;
            centroid.Z += (a.Z + b.Z + c.Z) / 4f * part;
        }
        centroid /= total;
        return centroid;
    }

    public Vector33 GetTransformedCentroid() {
        return TransformPoint(ComputeCentroid());
    }

    /// <summary>
    /// Compacts the vertex array and renumbers the triangle corners. removedCount must equal the
    /// number of true flags, and no triangle may use a removed vertex, because such corners are
    /// renumbered to 0.
    /// </summary>
    public void RemoveVertices(bool[] removed, int removedCount) {
        Vector33[] kept = new Vector33[GetVertices().Length - removedCount];
        int[] newIndex = new int[GetVertices().Length];
        for (int i = 0; i < GetVertices().Length; i++) {
            newIndex[i] = 0;
        }
        int next = 0;
        for (int i = 0; i < GetVertices().Length; i++) {
            if (!removed[i]) {
                // Example: with vertices 0 to 4 and vertices 1 and 3 removed, vertices 0, 2 and 4
                // become 0, 1 and 2.
                newIndex[i] = next;
                kept[next] = GetVertices()[i];
                next++;
            }
        }
        SetVertices(kept);
        for (int i = 0; i < GetTriangles().Length; i++) {
            for (int j = 0; j < 3; j++) {
                int old = GetTriangles()[i].Indices[j];
                GetTriangles()[i].Indices[j] = newIndex[old];
            }
        }
    }

    /// <summary>
    /// Compacts the triangle array and renumbers the links; a link to a removed triangle becomes
    /// -1, because newIndex stays -1 for it. removedCount must equal the number of true flags.
    /// </summary>
    public void RemoveTriangles(bool[] removed, int removedCount) {
        Triangle2[] kept = new Triangle2[GetTriangles().Length - removedCount];
        int[] newIndex = new int[GetTriangles().Length];
        for (int i = 0; i < GetTriangles().Length; i++) {
            newIndex[i] = -1;
        }
        int next = 0;
        for (int i = 0; i < GetTriangles().Length; i++) {
            if (!removed[i]) {
                newIndex[i] = next;
                kept[next].Normal = GetTriangles()[i].Normal;
                kept[next].Neighbors = GetTriangles()[i].Neighbors;
                kept[next].Indices = GetTriangles()[i].Indices;
                next++;
            }
        }
        SetTriangles(kept);
        for (int i = 0; i < GetTriangles().Length; i++) {
            for (int j = 0; j < 3; j++) {
                int neighbor = GetTriangles()[i].Neighbors[j];
                if (neighbor >= 0) {
                    GetTriangles()[i].Neighbors[j] = newIndex[neighbor];
                } else {
                    GetTriangles()[i].Neighbors[j] = -1;
                }
            }
        }
    }

    /// <summary>
    /// Duplicates are dropped first. Links into removed faces are cleared on their neighbours
    /// before compacting, so newIndex, which stays 0 for removed faces, is never read for them.
    /// removed.Contains makes each triangle's test linear in the list size.
    /// </summary>
    public void RemoveTriangles(List<int> removed) {
        removed = removed.Distinct().ToList();
        foreach (int face in removed) {
            Triangle2 triangle = GetTriangles()[face];
            for (int i = 0; i < 3; i++) {
                if (triangle.Neighbors[i] != -1) {
                    int neighbor = triangle.Neighbors[i];
                    for (int j = 0; j < 3; j++) {
                        if (GetTriangles()[neighbor].Neighbors[j] == face) {
                            GetTriangles()[neighbor].Neighbors[j] = -1;
                        }
                    }
                }
            }
        }
        int[] newIndex = new int[GetTriangles().Length];
        Triangle2[] kept = new Triangle2[GetTriangles().Length - removed.Count];
        int next = 0;
        for (int i = 0; i < GetTriangles().Length; i++) {
            if (!removed.Contains(i)) {
                kept[next] = GetTriangles()[i];
                newIndex[i] = next;
                next++;
            }
        }
        for (int i = 0; i < kept.Length; i++) {
            Triangle2 triangle = kept[i];
            for (int j = 0; j < 3; j++) {
                if (triangle.Neighbors[j] != -1) {
                    triangle.Neighbors[j] = newIndex[triangle.Neighbors[j]];
                }
            }
        }
        SetTriangles(kept);
    }

    /// <summary>
    /// Returns one index per input point: either an existing vertex equal to it by Equals, or a new
    /// slot appended at the end. Only the existing array is searched, so a new point given twice is
    /// appended twice. Example: with 10 vertices and input [p, p] for a new p, the result is [10,
    /// 11].
    /// </summary>
    public List<int> AddVertices(List<Vector33> points) {
        List<int> indices = new List<int>();
        List<Vector33> added = new List<Vector33>();
        foreach (Vector33 point in points) {
            int found = Array.IndexOf(GetVertices(), point);
            if (found >= 0) {
                indices.Add(found);
            } else {
                indices.Add(GetVertices().Length + added.Count);
                added.Add(point);
            }
        }
        if (added.Count > 0) {
            Vector33[] merged = new Vector33[added.Count + GetVertices().Length];
            GetVertices().CopyTo(merged, 0);
            added.ToArray().CopyTo(merged, GetVertices().Length);
            SetVertices(merged);
        }
        return indices;
    }

    /// <summary>
    /// Adds world-space faces to the mesh. Each face's corners are overwritten with local
    /// coordinates through TransformNormalRef and its normal is recomputed. Each corner is then
    /// matched by ListUtil.ApproxEqual to an existing vertex, then to a vertex added earlier in
    /// this call, or else appended. The new triangles have no links, so RelinkTriangles is needed
    /// to join them.
    /// </summary>
    public void AddFaces(List<Triangle6> faces) {
        Triangle2[] added = new Triangle2[faces.Count];
        List<Vector33> newVertices = new List<Vector33>();
        int count = 0;
        foreach (Triangle6 face in faces) {
            face.VertexA = TransformNormalRef(ref face.VertexA);
            face.VertexB = TransformNormalRef(ref face.VertexB);
            face.VertexC = TransformNormalRef(ref face.VertexC);
            face.ComputeNormal();
            int first = -1;
            int second = -1;
            int third = -1;
            for (int i = 0; i < GetVertices().Length; i++) {
                Vector33 v = GetVertices()[i];
                if (first == -1 && ListUtil.ApproxEqual(face.VertexA, v)) {
                    first = i;
                }
                if (second == -1 && ListUtil.ApproxEqual(face.VertexB, v)) {
                    second = i;
                }
                if (third == -1 && ListUtil.ApproxEqual(face.VertexC, v)) {
                    third = i;
                }
            }
            for (int i = 0; i < newVertices.Count; i++) {
                if (first == -1 && ListUtil.ApproxEqual(face.VertexA, newVertices[i])) {
                    first = i + GetVertices().Length;
                }
                if (second == -1 && ListUtil.ApproxEqual(face.VertexB, newVertices[i])) {
                    second = i + GetVertices().Length;
                }
                if (third == -1 && ListUtil.ApproxEqual(face.VertexC, newVertices[i])) {
                    third = i + GetVertices().Length;
                }
            }
            if (first == -1) {
                first = GetVertices().Length + newVertices.Count;
                newVertices.Add(face.VertexA);
            }
            if (second == -1) {
                second = GetVertices().Length + newVertices.Count;
                newVertices.Add(face.VertexB);
            }
            if (third == -1) {
                third = GetVertices().Length + newVertices.Count;
                newVertices.Add(face.VertexC);
            }
            // Links start at -1 for all three edges.
            added[count] = new Triangle2(first, second, third, face.GetNormal(), -1, -1, -1);
            count++;
        }
        Vector33[] vertices = new Vector33[newVertices.Count + GetVertices().Length];
        GetVertices().CopyTo(vertices, 0);
        newVertices.CopyTo(vertices, GetVertices().Length);
        Triangle2[] triangles = new Triangle2[GetTriangles().Length + added.Length];
        GetTriangles().CopyTo(triangles, 0);
        added.CopyTo(triangles, GetTriangles().Length);
        SetVertices(vertices);
        SetTriangles(triangles);
    }

    /// <summary>
    /// One smoothing pass: each vertex moves to the mean of its neighbours, not counting itself,
    /// all read from the old positions. Example: neighbours at (0,0,0), (2,0,0), (0,2,0) and
    /// (0,0,2) give (0.5, 0.5, 0.5). A vertex without neighbours moves to the origin, since its sum
    /// stays zero. Face normals are recomputed; vertex normals and bounds are not.
    /// </summary>
    public void SmoothVertices() {
        EnsureAdjacency();
        Vector33[] smoothed = new Vector33[Vertices.Length];
        for (int i = 0; i < smoothed.Length; i++) {
            int count = vertexNeighbors[i].Count;
            float weight = 1f / count;
            Vector33 sum = Vector33.Zero;
            for (int j = 0; j < count; j++) {
                sum += weight * GetVertices()[vertexNeighbors[i][j]];
            }
            smoothed[i] = sum;
        }
        SetVertices(smoothed);
        RecalcTriangleNormals();
    }

    /// <summary>
    /// Smooths each vertex of the listed faces once, however many of those faces share it.
    /// </summary>
    public void SmoothFaces(List<int> faces) {
        List<int> vertices = new List<int>();
        foreach (int face in faces) {
            for (int i = 0; i < 3; i++) {
                ListUtil.AddUnique<int>(vertices, Triangles[face].Indices[i]);
            }
        }
        SmoothVertexSubset(vertices);
    }

    /// <summary>
    /// All new positions are computed before any is written, so the result does not depend on the
    /// order of the list. Then only the faces around the moved vertices get new normals.
    /// </summary>
    public void SmoothVertexSubset(List<int> vertices) {
        EnsureAdjacency();
        Vector33[] smoothed = new Vector33[vertices.Count];
        for (int i = 0; i < smoothed.Length; i++) {
            int vertex = vertices[i];
            int count = vertexNeighbors[vertex].Count;
            float weight = 1f / count;
            Vector33 sum = Vector33.Zero;
            for (int j = 0; j < count; j++) {
                sum += weight * GetVertices()[vertexNeighbors[vertex][j]];
            }
            smoothed[i] = sum;
        }
        for (int i = 0; i < smoothed.Length; i++) {
            GetVertices()[vertices[i]] = smoothed[i];
        }
        RecalcNormalsAround(vertices);
    }

    /// <summary>
    /// Labels every vertex with its ring distance from the contour loops and closed contours: 0 on
    /// a loop, up to depth further out, and -1 beyond that. Both lists must be set. Loops are
    /// processed one after another, and each loop only fills labels that are still -1.
    /// </summary>
    public int[] ComputeContourLabels(int depth) {
        EnsureAdjacency();
        int[] labels = new int[Vertices.Length];
        for (int i = 0; i < labels.Length; i++) {
            labels[i] = -1;
        }
        foreach (List<IndexPair> loop in ContourLoops) {
            LabelRings(labels, loop, depth);
        }
        foreach (List<IndexPair> loop in ClosedContours) {
            LabelRings(labels, loop, depth);
        }
        return labels;
    }

    /// <summary>
    /// Ring 0 labels each loop edge's First vertex, and ring k labels the unlabelled neighbours of
    /// ring k-1 vertices, reached by walking rings 1 to k-1 out from a loop vertex. Example with
    /// depth 2: a loop vertex gets 0, its neighbours 1, and their unlabelled neighbours 2. Rings
    /// above 5 have no branch, so a depth above 5 labels nothing further.
    /// </summary>
    private void LabelRings(int[] labels, List<IndexPair> loop, int depth) {
        EnsureAdjacency();
        for (int ring = 0; ring < depth + 1; ring++) {
            foreach (IndexPair edge in loop) {
                int start = edge.First;
                if (ring == 0) {
                    if (labels[start] != -1) {
                        continue;
                    }
                    labels[start] = 0;
                    continue;
                }
                if (ring == 1) {
                    foreach (int n1 in vertexNeighbors[start]) {
                        if (labels[n1] == -1) {
                            labels[n1] = 1;
                        }
                    }
                    continue;
                }
                if (ring == 2) {
                    foreach (int n1 in vertexNeighbors[start]) {
                        if (labels[n1] == 1) {
                            foreach (int n2 in vertexNeighbors[n1]) {
                                if (labels[n2] == -1) {
                                    labels[n2] = 2;
                                }
                            }
                        }
                    }
                    continue;
                }
                if (ring == 3) {
                    foreach (int n1 in vertexNeighbors[start]) {
                        if (labels[n1] == 1) {
                            foreach (int n2 in vertexNeighbors[n1]) {
                                if (labels[n2] == 2) {
                                    foreach (int n3 in vertexNeighbors[n2]) {
                                        if (labels[n3] == -1) {
                                            labels[n3] = 3;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    continue;
                }
                if (ring == 4) {
                    foreach (int n1 in vertexNeighbors[start]) {
                        if (labels[n1] == 1) {
                            foreach (int n2 in vertexNeighbors[n1]) {
                                if (labels[n2] == 2) {
                                    foreach (int n3 in vertexNeighbors[n2]) {
                                        if (labels[n3] == 3) {
                                            foreach (int n4 in vertexNeighbors[n3]) {
                                                if (labels[n4] == -1) {
                                                    labels[n4] = 4;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    continue;
                }
                if (ring == 5) {
                    foreach (int n1 in vertexNeighbors[start]) {
                        if (labels[n1] == 1) {
                            foreach (int n2 in vertexNeighbors[n1]) {
                                if (labels[n2] == 2) {
                                    foreach (int n3 in vertexNeighbors[n2]) {
                                        if (labels[n3] == 3) {
                                            foreach (int n4 in vertexNeighbors[n3]) {
                                                if (labels[n4] == 4) {
                                                    foreach (int n5 in vertexNeighbors[n4]) {
                                                        if (labels[n5] == -1) {
                                                            labels[n5] = 5;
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

    /// <summary>
    /// Returns -1 whatever the candidates are.
    /// </summary>
    public int FindNoMatch(List<int> candidates) {
        return -1;
    }

    /// <summary>
    /// Builds unique neighbour lists, incident-face lists and vertex normals in one pass over the
    /// triangles. Each vertex normal is the sum of the raw cross products of its faces, whose
    /// length is twice the face area, so larger faces weigh more: faces of area 1 and 3 contribute
    /// in the ratio 1:3. A vertex in no triangle keeps a zero sum before Normalize.
    /// </summary>
    public void BuildAdjacency() {
        vertexNeighbors = new List<int>[Vertices.Length];
        vertexFaces = new List<int>[Vertices.Length];
        for (int i = 0; i < Vertices.Length; i++) {
            vertexNeighbors[i] = new List<int>(6);
            vertexFaces[i] = new List<int>(6);
        }
        vertexNormals = new Vector33[Vertices.Length];
        for (int t = 0; t < Triangles.Length; t++) {
            int a = Triangles[t].Indices[0];
            int b = Triangles[t].Indices[1];
            int c = Triangles[t].Indices[2];
            if (!vertexNeighbors[a].Contains(b)) {
                vertexNeighbors[a].Add(b);
            }
            if (!vertexNeighbors[a].Contains(c)) {
                vertexNeighbors[a].Add(c);
            }
            if (!vertexNeighbors[b].Contains(a)) {
                vertexNeighbors[b].Add(a);
            }
            if (!vertexNeighbors[b].Contains(c)) {
                vertexNeighbors[b].Add(c);
            }
            if (!vertexNeighbors[c].Contains(a)) {
                vertexNeighbors[c].Add(a);
            }
            if (!vertexNeighbors[c].Contains(b)) {
                vertexNeighbors[c].Add(b);
            }
            vertexFaces[a].Add(t);
            vertexFaces[b].Add(t);
            vertexFaces[c].Add(t);
            Vector33 edge1 = Vertices[b] - Vertices[a];
            Vector33 edge2 = Vertices[c] - Vertices[a];
            Vector33 cross;
            Vector33.Cross(ref edge1, ref edge2, out cross);
            vertexNormals[a].X += cross.X;
            vertexNormals[a].Y += cross.Y;
            vertexNormals[a].Z += cross.Z;
            vertexNormals[b].X += cross.X;
            vertexNormals[b].Y += cross.Y;
            vertexNormals[b].Z += cross.Z;
            vertexNormals[c].X += cross.X;
            vertexNormals[c].Y += cross.Y;
            vertexNormals[c].Z += cross.Z;
        }
        for (int i = 0; i < vertexNormals.Length; i++) {
            vertexNormals[i].Normalize();
        }
        // Lists start with room for 6 entries and are trimmed once complete.
        foreach (List<int> neighbors in vertexNeighbors) {
            neighbors.TrimExcess();
        }
        foreach (List<int> faces in vertexFaces) {
            faces.TrimExcess();
        }
    }

    /// <summary>
    /// Checks that every link is returned: the face across edge j of triangle i must link back to i
    /// across the same edge, as found by GetEdgeIndex. With a removed array, removed faces are
    /// skipped and a link into one fails the check; with null, every face is checked.
    /// </summary>
    public bool CheckAdjacencyConsistency(bool[] removed) {
        for (int i = 0; i < Triangles.Length; i++) {
            if (removed == null || !removed[i]) {
                for (int j = 0; j < 3; j++) {
                    int neighbor = Triangles[i].Neighbors[j];
                    if (neighbor >= 0) {
                        if (removed != null && removed[neighbor]) {
                            return false;
                        }
                        int first = Triangles[i].Indices[j];
                        int second = Triangles[i].Indices[(j + 1) % 3];
                        int edge = Triangles[neighbor].GetEdgeIndex(first, second);
                        if (Triangles[neighbor].Neighbors[edge] != i) {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Checks that the neighbour relation is symmetric and touches no removed vertex. removed must
    /// be given, with one flag per vertex, and the adjacency must already be built, since no
    /// EnsureAdjacency call is made.
    /// </summary>
    public bool CheckNeighborConsistency(bool[] removed) {
        for (int i = 0; i < GetVertices().Length; i++) {
            if (!removed[i]) {
                foreach (int neighbor in vertexNeighbors[i]) {
                    if (removed[neighbor]) {
                        return false;
                    }
                    if (!vertexNeighbors[neighbor].Contains(i)) {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns, for each vertex, the crease records along its edges whose face normals pass
    /// ConeMath.IsWithinConeAngle for the angle in degrees; the threshold is the angle's cosine, so
    /// 60 gives 0.5. vertexNeighbors is rebuilt along the way and doubles as the record of edges
    /// already seen, so each edge from a vertex to a neighbour is tested once, with the first
    /// triangle that lists it. Open edges are never recorded.
    /// </summary>
    public List<IndexPair2>[] ComputeCreasesByAngle(float angle) {
        vertexNeighbors = new List<int>[Vertices.Length];
        List<IndexPair2>[] result = new List<IndexPair2>[Vertices.Length];
        float threshold = (float)Math.Cos(angle * Math.PI / 180d);
        for (int i = 0; i < Vertices.Length; i++) {
            vertexNeighbors[i] = new List<int>(6);
            result[i] = new List<IndexPair2>(6);
        }
        for (int t = 0; t < Triangles.Length; t++) {
            int a = Triangles[t].Indices[0];
            int b = Triangles[t].Indices[1];
            int c = Triangles[t].Indices[2];
            // Link 0 is across a–b, link 1 across b–c and link 2 across c–a, matching the edge
            // order of Indices.
            int nab = Triangles[t].Neighbors[0];
            int nbc = Triangles[t].Neighbors[1];
            int nca = Triangles[t].Neighbors[2];
            Vector33 normal = Triangles[t].Normal;
            if (!vertexNeighbors[a].Contains(b)) {
                vertexNeighbors[a].Add(b);
                if (nab != -1 && ConeMath.IsWithinConeAngle(threshold, ref normal, ref Triangles[nab].Normal)) {
                    // Each record holds the vertex, the other end, this face and the face across,
                    // the layout that TraceCreaseChains and CreateSegment read.
                    result[a].Add(new IndexPair2(a, b, t, nab));
                }
            }
            if (!vertexNeighbors[a].Contains(c)) {
                vertexNeighbors[a].Add(c);
                if (nca != -1 && ConeMath.IsWithinConeAngle(threshold, ref normal, ref Triangles[nca].Normal)) {
                    result[a].Add(new IndexPair2(a, c, t, nca));
                }
            }
            if (!vertexNeighbors[b].Contains(a)) {
                vertexNeighbors[b].Add(a);
                if (nab != -1 && ConeMath.IsWithinConeAngle(threshold, ref normal, ref Triangles[nab].Normal)) {
                    result[b].Add(new IndexPair2(b, a, t, nab));
                }
            }
            if (!vertexNeighbors[b].Contains(c)) {
                vertexNeighbors[b].Add(c);
                if (nbc != -1 && ConeMath.IsWithinConeAngle(threshold, ref normal, ref Triangles[nbc].Normal)) {
                    result[b].Add(new IndexPair2(b, c, t, nbc));
                }
            }
            if (!vertexNeighbors[c].Contains(a)) {
                vertexNeighbors[c].Add(a);
                if (nca != -1 && ConeMath.IsWithinConeAngle(threshold, ref normal, ref Triangles[nca].Normal)) {
                    result[c].Add(new IndexPair2(c, a, t, nca));
                }
            }
            if (!vertexNeighbors[c].Contains(b)) {
                vertexNeighbors[c].Add(b);
                if (nbc != -1 && ConeMath.IsWithinConeAngle(threshold, ref normal, ref Triangles[nbc].Normal)) {
                    result[c].Add(new IndexPair2(c, b, t, nbc));
                }
            }
        }
        foreach (List<int> neighbors in vertexNeighbors) {
            neighbors.TrimExcess();
        }
        foreach (List<IndexPair2> list in result) {
            list.TrimExcess();
        }
        return result;
    }

    /// <summary>
    /// The next EnsureAdjacency rebuilds all three caches from the current arrays.
    /// </summary>
    public void ClearAdjacency() {
        vertexNeighbors = null;
        vertexFaces = null;
        vertexNormals = null;
    }

    /// <summary>
    /// Finds vertices that are local minima in Z: at or above the first layer, with no lower
    /// neighbour, not all neighbours at the same height, and no incident face pointing almost
    /// straight down. Example: a vertex at Z 5 with neighbours at 5, 6 and 7 qualifies. Positions
    /// and normals default to world space. Each hit records its given and local position and
    /// whether its angle-weighted normal points up; upward ones are kept only with includeUpward,
    /// and marked, when given, flags every kept vertex.
    /// </summary>
    public List<VertexRecord> FindSupportContacts(Vector33[] positions, Vector33[] normals, bool[] marked, bool includeUpward) {
        EnsureAdjacency();
        List<VertexRecord> result = new List<VertexRecord>();
        if (positions == null) {
            positions = GetTransformedVertices();
        }
        if (normals == null) {
            normals = GetTransformedNormals();
        }
        // Falls back to the profile's layer thickness scaled by 0.001; the thickness of the
        // slicer's first layer takes over when that layer exists.
        float firstLayer = SceneState.GetPrintProfile().LayerThickness * 0.001f;
        Segment2 layer = SceneState.GetSlicer().GetLayer(0);
        if (layer != null) {
            firstLayer = layer.Thickness;
        }
        Vector33 vertexNormal = Vector33.Zero;
        int count = GetVertices().Length;
        for (int i = 0; i < count; i++) {
            float z = positions[i].Z;
            if (!(z < firstLayer)) {
                bool flat = true;
                int lower = 0;
                foreach (int neighbor in vertexNeighbors[i]) {
                    float neighborZ = positions[neighbor].Z;
                    if (neighborZ < z) {
                        lower++;
                    }
                    if (neighborZ != z) {
                        flat = false;
                    }
                }
                // A vertex without neighbours counts as flat and is skipped.
                if (!flat && lower <= 0) {
                    bool facesDown = false;
                    foreach (int face in vertexFaces[i]) {
                        if (normals[face].Z < -0.999999f) {
                            facesDown = true;
                        }
                    }
                    if (!facesDown) {
                        // The angles for the weighting come from local positions, while the face
                        // normals come from the given array.
                        AccumulateVertexNormal(ref vertexNormal, i, normals);
                        bool pointsUp = false;
                        if (vertexNormal.Z > 0f) {
                            pointsUp = true;
                        }
                        if (includeUpward || !pointsUp) {
                            result.Add(new VertexRecord(i, positions[i], GetVertices()[i], pointsUp));
                            if (marked != null) {
                                marked[i] = true;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Marks edges between faces whose world normals have Z values of strictly opposite sign, as
    /// red debug segments in local coordinates. It logs the elapsed milliseconds and returns an
    /// empty list. Only done[i, j] is set, so each shared edge is tested from both faces and may be
    /// drawn twice.
    /// </summary>
    public List<List<IndexPair>> FindSignCrossingEdges() {
        Stopwatch watch = new Stopwatch();
        watch.Start();
        Vector33[] normals = GetTransformedNormals();
        bool[,] done = new bool[GetTriangles().Length, 3];
        for (int i = 0; i < GetTriangles().Length; i++) {
            for (int j = 0; j < 3; j++) {
                if (!done[i, j]) {
                    done[i, j] = true;
                    if (GetTriangles()[i].Neighbors[j] != -1) {
                        Vector33 own = normals[i];
                        Vector33 other = normals[GetTriangles()[i].Neighbors[j]];
                        int start = GetTriangles()[i].Indices[j];
                        int end = GetTriangles()[i].Indices[0];
                        if (j < 2) {
                            end = GetTriangles()[i].Indices[j + 1];
                        }
                        if (own.Z < 0f && other.Z > 0f || own.Z > 0f && other.Z < 0f) {
                            DebugDraw.AddSegment(new ArrowSegment(GetVertices()[start], GetVertices()[end], SKColors.Red, (string)null, 3f, false, false));
                        }
                    }
                }
            }
        }
        watch.Stop();
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032476685) + watch.ElapsedMilliseconds.ToString());
        return new List<List<IndexPair>>();
    }

    /// <summary>
    /// Rebuilds every triangle link from vertexFaces. All links are cleared, then each open edge
    /// gets the first other face that uses both of its endpoints, linked in both directions; the
    /// reverse link makes the other face skip that edge later. vertexFaces must match the current
    /// triangles, and EnsureAdjacency builds it only when it is missing.
    /// </summary>
    public void RelinkTriangles() {
        EnsureAdjacency();
        int start = 0;
        int end = 0;
        int found = -1;
        for (int i = 0; i < Triangles.Length; i++) {
            for (int j = 0; j < 3; j++) {
                Triangles[i].Neighbors[j] = -1;
            }
        }
        for (int i = 0; i < Triangles.Length; i++) {
            for (int j = 0; j < 3; j++) {
                if (Triangles[i].Neighbors[j] == -1) {
                    start = Triangles[i].Indices[j];
                    if (j == 2) {
                        end = Triangles[i].Indices[0];
                    } else {
                        end = Triangles[i].Indices[j + 1];
                    }
                    Triangles[i].FindEdge(start, end);
                    found = -1;
                    foreach (int first in vertexFaces[start]) {
                        if (first != i) {
                            foreach (int second in vertexFaces[end]) {
                                if (second != i && first == second && found == -1) {
                                    found = first;
                                }
                            }
                        }
                    }
                    // A zero-length edge (a corner given twice, as a profile point on a sweep's axis) has no neighbour.
                    if (found != -1 && start != end) {
                        Triangles[i].Neighbors[j] = found;
                        int edge = Triangles[found].GetEdgeIndex(start, end);
                        Triangles[found].Neighbors[edge] = i;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flood-fills faces into components, joining a neighbour only when ConeMath.IsWithinConeAngle
    /// is false for the two stored normals. For each component, Scale sums the face areas, Position
    /// sums the given normals and is then normalized, and Max is the largest corner per axis. Only
    /// components with more area than minArea are kept.
    /// </summary>
    public List<BoundingBox> SplitIntoComponents(Vector33[] vertices, Vector33[] normals, float minArea) {
        List<BoundingBox> components = new List<BoundingBox>();
        int visitedCount = 0;
        bool[] visited = new bool[GetTriangles().Length];
        Queue<int> queue = new Queue<int>();
        for (int i = 0; i < GetTriangles().Length; i++) {
            if (!visited[i]) {
                queue.Enqueue(i);
                visited[i] = true;
                BoundingBox component = new BoundingBox();
                while (queue.Count > 0) {
                    int current = queue.Dequeue();
                    component.GetIndices().Add(current);
                    visitedCount++;
                    for (int j = 0; j < 3; j++) {
                        int neighbor = GetTriangles()[current].Neighbors[j];
                        if (neighbor >= 0 && !visited[neighbor] && !ConeMath.IsWithinConeAngle(ref Triangles[current].Normal, ref Triangles[neighbor].Normal)) {
                            queue.Enqueue(neighbor);
                            visited[neighbor] = true;
                        }
                    }
                }
                component.Max = vertices[GetTriangles()[i].Indices[0]];
                foreach (int face in component.GetIndices()) {
                    component.Scale += GetTriangles()[face].GetArea(vertices, normals[face]);
                    component.Position += normals[face];
                    for (int j = 0; j < 3; j++) {
                        component.Max = Vector33.ComponentMax(component.Max, vertices[GetTriangles()[face].Indices[j]]);
                    }
                }
                component.Position.Normalize();
                if (component.Scale > minArea) {
                    components.Add(component);
                }
            }
        }
        return components;
    }

    /// <summary>
    /// Sums the signed solid angle of every triangle as seen from the point, each computed as
    /// 2·atan2(det[a b c], |a||b||c| + (a·b)|c| + (c·b)|a| + (a·c)|b|), and divides by 4π. For a
    /// closed mesh this is its winding number around the point: near ±1 inside, with the sign set
    /// by orientation, and near 0 outside. The point is taken in local space.
    /// </summary>
    public double ComputeSolidAngle(Vector33 point) {
        double sum = 0d;
        for (int i = 0; i < GetTriangles().Length; i++) {
            Vector33 a = GetVertices()[GetTriangles()[i].Indices[0]] - point;
            Vector33 b = GetVertices()[GetTriangles()[i].Indices[1]] - point;
            Vector33 c = GetVertices()[GetTriangles()[i].Indices[2]] - point;
            float lengthA = a.Length();
            float lengthB = b.Length();
            float lengthC = c.Length();
            float dotAB = 0f;
            float dotCB = 0f;
            float dotAC = 0f;
            Vector33.Dot(ref a, ref b, out dotAB);
            Vector33.Dot(ref c, ref b, out dotCB);
            Vector33.Dot(ref a, ref c, out dotAC);
            double denominator = lengthA * lengthB * lengthC + dotAB * lengthC + dotCB * lengthA + dotAC * lengthB;
            double numerator = a.X * (b.Y * c.Z - c.Y * b.Z) - a.Y * (b.X * c.Z - c.X * b.Z) + a.Z * (b.X * c.Y - c.X * b.Y);
            sum += Math.Atan2(numerator, denominator);
        }
        // 2·sum is the total solid angle, and 4π is the full sphere.
        return 2d * sum / (4d * Math.PI);
    }

    /// <summary>
    /// One triangle's signed solid angle in steradians, from the same formula, not divided by 4π.
    /// </summary>
    public double ComputeTriangleSolidAngle(int index, ref Vector33 point) {
        Vector33 a = GetVertices()[GetTriangles()[index].Indices[0]] - point;
        Vector33 b = GetVertices()[GetTriangles()[index].Indices[1]] - point;
        Vector33 c = GetVertices()[GetTriangles()[index].Indices[2]] - point;
        float lengthA = a.Length();
        float lengthB = b.Length();
        float lengthC = c.Length();
        double denominator = lengthA * lengthB * lengthC + Vector33.Dot(a, b) * lengthC + Vector33.Dot(c, b) * lengthA + Vector33.Dot(c, a) * lengthB;
        double numerator = a.X * (b.Y * c.Z - c.Y * b.Z) - a.Y * (b.X * c.Z - c.X * b.Z) + a.Z * (b.X * c.Y - c.X * b.Y);
        return 2d * Math.Atan2(numerator, denominator);
    }

    /// <summary>
    /// First() has a mesh to return here, because the groups passed in are filtered to those with
    /// meshes.
    /// </summary>
    private bool IsOwnerGroup(ObjectGroup group) {
        return group.GetMeshes().First().GetUniqueId().Equals(GetUniqueId());
    }

    private bool IsOwnerGroupForPick(ObjectGroup group) {
        return group.GetMeshes().First().GetUniqueId().Equals(GetUniqueId());
    }

    /// <summary>
    /// Result of BuildRegion and SplitIntoRegions: the face indices of one region and their summed
    /// area, plus the boundary edges, which only BuildRegion fills.
    /// </summary>
    public sealed class Region {
        public float Area;
        private List<int> faceIds = new List<int>();
        private List<GridPosition> boundaries = new List<GridPosition>();

        public List<int> GetFaceIds() {
            return faceIds;
        }

        public void SetFaceIds(List<int> value) {
            faceIds = value;
        }

        public List<GridPosition> GetBoundaries() {
            return boundaries;
        }

        public void SetBoundaries(List<GridPosition> value) {
            boundaries = value;
        }
    }
}
