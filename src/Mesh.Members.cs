using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// The names other parts of the program use for members of <see cref="Mesh"/>. Each forwards to
/// the member that does the same work; the few written out here (building from a triangle soup,
/// the boundary loops, the face normal array) follow what their callers do with the result.
/// </summary>
public partial class Mesh
{
    #region geometry arrays

    public Triangle2[] GetFaces() => GetTriangles();
    public Triangle2[] TriangleArray => GetTriangles();
    public Triangle2[] samples => GetTriangles();
    public void SetTriangleArray(Triangle2[] triangles) => SetTriangles(triangles);
    public Vector3[] GetVertexArray() => GetVertices();
    public void SetVertexArray(Vector3[] vertices) => SetVertices(vertices);

    /// <summary>The stored (local) normal of every triangle, one per triangle.</summary>
    public Vector3[] GetNormals()
    {
        Triangle2[] triangles = GetTriangles();
        Vector3[] normals = new Vector3[triangles.Length];
        for (int i = 0; i < triangles.Length; i++)
            normals[i] = triangles[i].Normal;
        return normals;
    }

    public Vector3[] GetFaceNormals() => GetNormals();

    /// <summary>Corner positions of vertices at <c>3*i .. 3*i+2</c>, shown while the mesh is busy.</summary>
    public void PublishCornerPositions(Vector3[] cornerPositions) => PublishVertices(cornerPositions);

    #endregion

    #region counts and indices
    public int GetTriangleCount() => CountTriangles();
    public int GetFaceCount() => CountTriangles();
    public bool MatchesIndex(uint id) => ContainsIndex(id);
    public int GetFaceIndex(uint id) => GetVertexIndex(id);
    public uint GetIndex() => GetBaseIndexValue();
    public long GetPersistenceSize() => GetByteSize();

    #endregion

    #region per-triangle queries

    public Vector3 GetCornerPosition(int triangle, int corner) => GetFaceVertex(triangle, corner);
    public Vector3[] src(int triangle) => GetTriangleCorners(triangle);
    public Vector3 GetWorldFaceNormal(int triangle) => GetTransformedNormal(triangle);
    /// <summary>The local face normal, in the frame of GetCornerPosition's local corners (Sphere tests both together).</summary>
    public Vector3 GetLocalFaceNormal(int triangle) => GetTriangleNormal(triangle);
    public Vector3 GetFaceNormal(int triangle) => GetTransformedNormal(triangle);
    public Vector3 TransformNormal(int triangle) => GetTransformedNormal(triangle);
    public float GetFaceArea(int triangle) => GetTriangleArea(triangle);
    public float GetLocalFaceArea(int triangle) => GetTriangleMeasure(triangle);
    public Entity GetFaceBox(int triangle) => GetTriangleBox(triangle);
    public List<int>[] GetVertexTriangles() => GetVertexFaces();

    #endregion

    #region transforms

    public ref GumballFlags GumballStyle => ref Style;
    public ref GumballFlags Gumball => ref Style;

    public Vector3 ToLocalPoint(Vector3 world) => InverseTransformVertex(world);
    public Vector3 ToLocal(Vector3 world) => InverseTransformVertex(world);
    public Vector3 ToWorld(Vector3 local) => TransformPoint(local);
    public Vector3 ToWorld(int vertex) => GetTransformedVertex(vertex);
    public Vector3 GetWorldVertex(int vertex) => GetTransformedVertex(vertex);
    public Matrix4 CurrentWorld(bool inverse) => GetActiveTransform(inverse);
    public Matrix4 GetTransform(bool inverse) => GetActiveTransform(inverse);
    public bool IsTransformed() => BaseTransform != Matrix4.None2 || pendingTransform != Matrix4.None2;

    public void TranslateBy(Vector3 offset) => Translate(offset);
    public void Scale(float x, float y, float z, Vector3 pivot) => ScaleBy(x, y, z, pivot);

    #endregion

    #region bounds, area, volume
    public void StoreBounds(BoundingBox box) => SetBounds(box);
    public BoundingBox ComputeBoundingBox(Matrix4? transform) => ComputeBounds(transform);
    public void RecalcBounds() => RecalculateBounds();
    public void UpdateBounds() => RecalculateBounds();

    public void SetCachedVolume(float volume) => SetVolume(volume);
    public void SetCachedArea(float area) => SetArea(area);
    public ref bool VolumeDirty => ref volumeDirty;
    public ref bool AreaDirty => ref areaDirty;
    public float GetSurfaceArea() => ComputeSurfaceArea();
    public float ComputeArea() => ComputeSurfaceArea();

    #endregion

    #region normals, topology, state
    public void RecalculateNormals() => RecomputeNormals();
    public void UpdateNormals() => RecomputeNormals();
    public void RecalcTriangleNormals() => RecomputeNormals();
    public void ComputeAdjacency() => BuildAdjacency();
    public void BuildTopology() => BuildAdjacency();

    public void ResetState() => ResetRenderState();
    public void RefreshBuffers() => Finish();
    public Mesh Clone() => Duplicate();
    public string BuildReport(bool lineBreaks) => BuildSummary(lineBreaks);
    /// <summary>Sets the colour, lifting a near-black one.</summary>
    public void SetSafeColor(SKColor value) => SetColorSafe(value);
    public void SetMeshColor(SKColor value) => SetColor(value);

    /// <summary>Open boundary loops found by the last <see cref="DetectBoundaryLoops"/>.</summary>
    public List<List<IndexPair>> BoundaryLoops = new List<List<IndexPair>>();

    public void DetectBoundaryLoops() => BoundaryLoops = FindBoundaryLoops();

    /// <summary>
    /// Finishes a mesh after its vertices and triangles are filled in: rebuilds the vertex/face
    /// adjacency, links every triangle to its edge neighbours and recomputes the bounds; area and
    /// volume are recomputed on next request. The progress range is accepted for the callers'
    /// progress reporting.
    /// </summary>
    public void FinishBuild(int progressStart, int progressRange, bool report)
    {
        BuildAdjacency();
        LinkTriangles();
        RecalculateBounds();
        areaDirty = true;
        volumeDirty = true;
    }

    /// <summary>
    /// Builds the indexed mesh from a triangle soup (three corner positions per triangle): equal
    /// corners (by <paramref name="comparer"/>, exact equality when null) become one vertex. Normals
    /// already stored for the same triangle count are kept, otherwise they are computed from the
    /// winding.
    /// </summary>
    public void BuildFromTriangleSoup(Vector3[] corners, int progressStart, int progressRange, bool report, IEqualityComparer<Vector3> comparer)
    {
        int triangleCount = corners.Length / 3;
        Dictionary<Vector3, int> lookup = comparer != null ? new Dictionary<Vector3, int>(comparer) : new Dictionary<Vector3, int>();
        List<Vector3> vertices = new List<Vector3>();
        Triangle2[] old = GetTriangles();
        bool keepNormals = old != null && old.Length == triangleCount;
        Triangle2[] triangles = new Triangle2[triangleCount];
        for (int t = 0; t < triangleCount; t++)
        {
            int[] ids = new int[3];
            for (int k = 0; k < 3; k++)
            {
                Vector3 corner = corners[t * 3 + k];
                if (!lookup.TryGetValue(corner, out int id))
                {
                    id = vertices.Count;
                    vertices.Add(corner);
                    lookup.Add(corner, id);
                }
                ids[k] = id;
            }
            triangles[t] = new Triangle2(ids[0], ids[1], ids[2], keepNormals ? old[t].Normal : default(Vector3));
        }
        SetVertices(vertices.ToArray());
        SetTriangles(triangles);
        if (!keepNormals)
            RecomputeNormals();
        ClearAdjacency();
    }

    #endregion

    #region storage under the names of the derived meshes

    /// <summary>The triangle array, by reference (the name <see cref="FaceMesh"/> uses).</summary>
    protected ref Triangle2[] faces => ref Triangles;

    /// <summary>The vertex array, by reference.</summary>
    protected ref Vector3[] vertices => ref Vertices;

    /// <summary>
    /// Marks every vertex and neighbour index of every triangle as unset (-1), as the
    /// <see cref="Triangle2"/> constructor does; done on a freshly allocated triangle array before
    /// the vertex indices are filled in and the neighbours linked. It runs while the mesh is busy
    /// (WeldVertices inside SetProcessing(true)), so it reads the field: GetTriangles would wait for
    /// the busy flag this very step holds.
    /// </summary>
    public void ResetTriangleIndices()
    {
        Triangle2[] triangles = Triangles;
        if (triangles == null)
            return;
        for (int i = 0; i < triangles.Length; i++)
        {
            triangles[i].VertexIndices = new GridIndex(-1);
            triangles[i].NeighborIndices = new GridIndex(-1);
        }
    }

    #endregion

    #region connected components

    /// <summary>
    /// разметка связных компонент меша (moved here from FaceMesh, as plain meshes are labelled too)
    /// </summary>
    public System.Tuple<int[], int> LabelComponents(System.Func<bool> _iskn)
    {
        int[] components = new int[GetFaces().Length];
        Queue<int> q = new Queue<int>();
        int compNum = 0;
        int i;
        for (int h = 0; h < components.Length; h++) components[h] = -1;

        for (i = 0; i < components.Length; i++)
        {
            if (components[i] == -1)
            {
                // Cancellation is checked only before starting a new component; when it fires,
                // faces not yet reached keep -1 and compNum counts only the finished components.
                if (_iskn != null && _iskn())
                    return new System.Tuple<int[], int>(components, compNum);

                q.Clear(); q.Enqueue(i);
                while (q.Count > 0)
                {
                    int cur = q.Dequeue();
                    // A face can be queued more than once before it is labelled, so a face already
                    // labelled is skipped here.
                    if (components[cur] == -1)
                    {
                        components[cur] = compNum;
                        for (int n = 0; n < 3; n++)
                        {
                            int nbr = GetFaces()[cur].NeighborIndices[n];
                            if (nbr >= 0 && components[nbr] == -1) q.Enqueue(nbr);
                        }
                    }
                }

                compNum++;
            }
        }
        return new System.Tuple<int[], int>(components, compNum);
    }

    public System.Tuple<int[], int> FindHoleIds(System.Func<bool> cancel) => LabelComponents(cancel);

    #endregion

    #region drawing

    /// <summary>Sets how opaque the mesh is drawn (0 transparent .. 1 opaque) through its colour's alpha.</summary>
    public void SetOpacity(float opacity)
    {
        float clamped = opacity < 0f ? 0f : (opacity > 1f ? 1f : opacity);
        SetColor(GetColor().WithAlpha((byte)System.Math.Round(clamped * 255f)));
    }

    #endregion

    public Triangle CreateFaceTriangle(int triangle, System.Guid owner) => CreateFace(triangle, owner);
    // TriangleSlicer2's names for a face's triangle and the mesh colour.
    public Triangle GetTriangle(int triangle, System.Guid owner) => CreateFace(triangle, owner);
    public SKColor GetContext() => GetColor();

    /// <summary>Replaces the object transform (and its inverse); nothing stays pending.</summary>
    public void SetTransform(Matrix4 transform)
    {
        BaseTransform = transform;
        inverseTransform = transform.Inverted();
        pendingTransform = Matrix4.None2;
        pendingInverseTransform = Matrix4.None2;
    }

    /// <summary>Stored bounds taken from a min/max box.</summary>
    public void SetBoundsFromBox(BoundingBox2 box) => SetBounds(new BoundingBox(box.GetMin(), box.GetMax()));

    /// <summary>World position of a local point.</summary>
    public Vector3 ToWorldPoint(Vector3 local) => TransformPoint(local);

    /// <summary>A local direction (such as a normal) turned into world space and normalised; the translation is left out.</summary>
    public Vector3 TransformDirection(Vector3 localDirection)
    {
        Vector3 turned = TransformVertex(localDirection) - TransformVertex(new Vector3(0f, 0f, 0f));
        float length = turned.Length();
        return length > 0f ? turned / length : turned;
    }

    /// <summary>Applies a matrix to the mesh (PrintJobRenderer turns it and back).</summary>
    public void Transform(Matrix4 matrix) => ApplyMatrix(matrix);

    /// <summary>
    /// The pending (drag) matrix and its inverse; RenderContext lends the first mesh's pair to its
    /// working meshes while translating and resets them to None2 afterwards.
    /// </summary>
    public Matrix4 StyleMatrix { get => pendingTransform; set => pendingTransform = value; }
    public Matrix4 BrushMatrix { get => pendingInverseTransform; set => pendingInverseTransform = value; }

    /// <summary>The mesh's identity as RenderContext compares meshes.</summary>
    public System.Guid GetKey() => GetId();

    /// <summary>Gives the mesh a new pick base index (RenderContext passes AppSettings.GenerateHash).</summary>
    public void SetHash(uint index) => AssignBaseIndex(index);

    // Names RenderContext uses on its meshes.
    /// <summary>Takes a fresh range of pick ids for the triangles.</summary>
    public void UpdateHashAndIndexes() => ReserveIndices();
    /// <summary>No update is running on the mesh.</summary>
    public bool IsReady() => !IsBusy();
    public Matrix4 GetRotationMatrix(bool inverse) => GetActiveTransform(inverse);
    /// <summary>The support volume the print needs (inkjet machines add the bottom slab).</summary>
    public float GetInkjetSize() => ComputePrintVolume();
    /// <summary>Any crease, seam, face-triple or selected-face overlay to list in the report.</summary>
    public bool HasReport() => HasOverlays();
    /// <summary>Lowest vertices facing down (the island seeds OrientationOptimizer2 grows from).</summary>
    public List<int> FindLowestVertices(Vector3[] positions, Vector3[] faceNormals) => FindLowVertices(positions, faceNormals);
}
