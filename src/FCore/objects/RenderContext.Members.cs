using System.Collections.Generic;
using System.Linq;
using FCore.fobject;

namespace FCore.objects
{
    /// <summary>
    /// Names the callers use for members RenderContext (and its base EditableObject) already has:
    /// the meshes, the name and visibility, the overlay, the base height, the mode, the children,
    /// the boxes and the tracer.
    /// </summary>
    public partial class RenderContext
    {
        private Vector3 originalSize;

        /// <summary>The meshes (paths) of the model.</summary>
        public List<Mesh> GetMeshList() => ((EditableObject)this).GetChildren();

        public List<Mesh> GetMeshes() => GetMeshList();

        public List<Mesh> Meshes() => GetMeshList();

        public string ModelName { get => Name; set => Name = value; }

        public string PartName => Name;

        public bool IsShown { get => Visible; set => Visible = value; }

        public SupportData Overlay { get => overlay; set => overlay = value; }

        public ItemKind3 GetKind() => GetMode();

        /// <summary>
        /// Size the model had when it was loaded.
        /// </summary>
        public void SetOriginalSize(Vector3 size) => originalSize = size;

        public Vector3 GetOriginalSize() => originalSize;

        /// <summary>Box with supports and attached objects (the world box).</summary>
        public BoundingBox GetWorldBounds() => GetSecondaryBox();

        public void ComputeWorldBounds() => RefreshBoxes();

        /// <summary>Box of the model's own meshes.</summary>
        public BoundingBox GetBounds() => GetPrimaryBox();

        /// <summary>Selected models are the marked ones.</summary>
        public bool IsSelected() => IsMarked();

        public bool IsHighlighted { get; set; }

        /// <summary>Moves the model by an offset.</summary>
        public void MoveBy(Vector3 offset) => TranslateBy(offset);

        public BoundingBox GetBoundingBox() => GetSecondaryBox();

        public BoundingBox Bounds() => GetPrimaryBox();

        public List<Mesh> Models() => GetMeshList();

        public bool IsEnable => Visible;

        public void UpdateBounds() => RefreshBoxes();

        /// <summary>Position of the model: the centre of its own box.</summary>
        public Vector3 GetTranslation() => GetPrimaryBox().Center();

        /// <summary>Scales the model by factors about a pivot.</summary>
        public void Scale(float x, float y, float z, Vector3 pivot) => ScaleAroundPoint(x, y, z, pivot);

        /// <summary>Uploads the meshes again on the next draw.</summary>
        public void RebuildBuffers()
        {
            foreach (Mesh mesh in GetMeshList())
                mesh.Finish();
        }

        /// <summary>
        /// Puts the model on another floor: the base height becomes <paramref name="floor"/> and the
        /// bottom of its box is moved onto it.
        /// </summary>
        public void SetPosition(float floor)
        {
            SetBaseHeight(floor);
            RefreshBoxes();
            AdjustHeight(0f);
        }

        // UndoRedoHistory's end-of-step calls, queued by UpdateGeometry/UpdateBounds/UpdateCollisions.
        public void OnCommitted() => ScheduleUpdate();

        public void OnDeleted() => RefreshBoxes();

        public void OnFinished() => ResetTracer(true);

        public List<List<Vector2>> GetBaseOutline(bool useSecondaryBox, bool applyRaft, out bool failed, out float pixelSize, int resolution)
            => BuildContours(useSecondaryBox, applyRaft, out failed, out pixelSize, resolution);

        /// <summary>The slice analysis overlay of the model.</summary>
        public SliceAnalysisOverlay AnalysisOverlay { get => sliceAnalysis; set => sliceAnalysis = value; }

        public SliceAnalysisOverlay Analysis { get => sliceAnalysis; set => sliceAnalysis = value; }

        public SliceAnalysisOverlay SliceAnalysis { get => sliceAnalysis; set => sliceAnalysis = value; }

        public ItemKind3 Kind() => GetMode();

        public ItemKind3 GetModelKind() => GetMode();

        public BoundingBox GetPrimaryBounds() => GetPrimaryBox();

        public bool HasComponentId(uint id) => HasChildWithId(id);

        public Triangle GetTriangle(uint id, bool withNeighbors) => FindHandleById(id, withNeighbors);

        public bool Active => Visible;

        public bool Enabled => Visible;

        /// <summary>Vertices of the model's own meshes (PlyExporter adds the children's itself).</summary>
        public int GetVertexCount() => GetMeshList().Sum(mesh => mesh.GetVertexCount());

        public int GetTriangleCount() => GetMeshList().Sum(mesh => mesh.CountTriangles());

        /// <summary>The ray-hit octree of the model, built if missing.</summary>
        public OctreeNode GetCollider() => GetTracer();

        /// <summary>A tracer build is running (the same wait ModelImporter does with IsInverted/IsTracing).</summary>
        public bool IsBusy() => IsTracing() || IsInverted();

        /// <summary>The merged mesh Initialize builds; ModelCleaner hands it to ScaleCache and drops it.</summary>
        public Mesh mergedVertices { get => mergedMesh; set => mergedMesh = value; }

        /// <summary>
        /// Meshes of the supports (children other than files, folders, base plates and node groups;
        /// Rasterizer draws node groups separately after these).
        /// </summary>
        public List<Mesh> GetChildMeshes() => CollectLeafPaths(null);

        public List<Mesh> SupportMeshes() => CollectLeafPaths(null);

        /// <summary>The model has children other than files (supports).</summary>
        public bool HasSupports() => HasNonGroupChildren();

        // Pick-id tests SelectionController runs on the models.
        /// <summary>A mesh of the model holds the pick id.</summary>
        public bool MatchesLayerIndex(uint id) => ContainsMask(id);

        /// <summary>The mesh holding the pick id is highlighted (selected).</summary>
        public bool IsSelectedId(uint id) => IsLastMatchChecked(id);

        /// <summary>The pick id lies in the merged working meshes.</summary>
        public bool HasVertexId(uint id) => HasWorkingPathWithId(id);

        /// <summary>Maps a working-mesh pick id back through its segment to the child's id.</summary>
        public uint GetLineIdFromVertex(uint id) => FindSegmentValue(id);

        /// <summary>Selected (marked) models, as DeselectOtherTypes asks.</summary>
        public bool IsActive() => IsMarked();

        /// <summary>Turns meshes and children by the angles about a centre (TransformCommand).</summary>
        public void RotateAround(float x, float y, float z, Vector3 center) => ApplyTransform(x, y, z, center);

        /// <summary>Turns the model so the source direction points along the target, about a centre.</summary>
        public void OrientFaceTo(Vector3 source, Vector3 target, Vector3 center) => ApplyTransform(source, target, center);

        public void RotateToDirection(Vector3 source, Vector3 target, Vector3 center) => ApplyTransform(source, target, center);

        /// <summary>The pick id belongs to one of the model's meshes (HighlightCollection, PickTypes).</summary>
        public bool ContainsPickId(uint id) => ContainsMask(id);

        /// <summary>A mesh of the model holds the hit id (SupportTool then asks FindHandleById for it).</summary>
        public bool HasLayer(uint id) => ContainsMask(id);

        /// <summary>The model's mode (Default is 0).</summary>
        public ItemKind3 ObjectType() => GetMode();

        /// <summary>The floor height the model stands on; support feet are placed above it.</summary>
        public float GetBaseOffset() => GetBaseHeight();
    }
}
