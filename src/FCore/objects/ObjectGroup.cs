/*
 * Keeps a printable object: its own meshes, inherited from Bag, plus a list of attached child
 * groups, two bounding boxes, a Z value stored in angle, and a support set. It persists seven of
 * these values after the base properties, in a fixed order. An Octree over the first mesh's
 * triangles is built on demand, in the background or inline, and serves ray picking. The isBusy
 * flag makes GetTriangulation wait while a build is running. Transform, draw, pick and release
 * calls go to the object's own meshes and then to each child, and most scale or position changes
 * drop renderCache. The remaining methods produce traced outlines, measurement specs and report
 * text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FCore.fobject;
using SkiaSharp;

namespace FCore.objects
{
    [ObjectType(FCore.io.FTypes.FStl)]
    public partial class ObjectGroup : Bag, IPersistentSettings, IBoundable
    {
        /// <summary>
        /// Not used as a rotation anywhere in this class. ArrangeItems and AdjustOffset add it to
        /// the target floor height, and GetMeasurement reports it as FloorZCoordinate. It is the
        /// first value Serialize writes.
        /// </summary>
        private float angle;
        /// <summary>
        /// Persisted as an int. AppendReportLines lists overlay issues only when this equals
        /// DisplayLayer.Default.
        /// </summary>
        private DisplayLayer alignment;
        /// <summary>
        /// The parameterless constructor leaves this null. CloneCore assigns a fresh list before
        /// copying children into it, and Deserialize replaces a null list read from storage with an
        /// empty one.
        /// </summary>
        private List<AttachedObjectGroup> children;
        /// <summary>
        /// ResetDisplay sets this from the first item of the device monitor's Split. It supplies
        /// the Z floor for ArrangeItems and AdjustOffset, the box drawn during drags, and the
        /// default size and center for ScaleToFit.
        /// </summary>
        private BoundingBox2 primaryBounds;
        /// <summary>
        /// ResetDisplay sets this from the second item of Split. ClampToBounds checks it against
        /// the machine's XY half size, and AdjustOffset centers it on the XY origin.
        /// </summary>
        private BoundingBox2 secondaryBounds;
        private bool showObjectNames;
        /// <summary>
        /// Written last by Serialize. CloneCore rebuilds it for the clone with CloneWithStyle,
        /// RefreshRenderer and ReleaseMeshes dispose it, and HasAttachedTarget searches its objects
        /// and operations.
        /// </summary>
        public SupportObjectSet supports;
        /// <summary>
        /// Octree over the first mesh's triangle indices. It is not persisted, and null means it
        /// must be built again before ray queries can run.
        /// </summary>
        [NonSerialized]
        private Octree triangulation;
        /// <summary>
        /// Set to true before a background octree build or a point update, and cleared when that
        /// work ends. GetTriangulation polls this flag, so a flag that stays true keeps its callers
        /// waiting.
        /// </summary>
        private bool isBusy;
        /// <summary>
        /// True while ApplyPoints or ApplyPointsAsync rewrites vertices. GetMeasurement returns a
        /// cheap placeholder spec instead of running the full preview build while it is set.
        /// </summary>
        private bool isTransforming;
        private bool isSuspended;
        /// <summary>
        /// Created lazily by UpdateOverlay. Draw takes per-face colors and marks from it, and
        /// AppendReportLines reads issue counts from it.
        /// </summary>
        [NonSerialized]
        public ObjectOverlay overlay;
        /// <summary>
        /// Moved along with the object by Translate and ApplyRotation. Scaling, layout and
        /// SetAllShapesPosition set it to null instead.
        /// </summary>
        [NonSerialized]
        public VoxelSdfGrid renderCache;

        /// <summary>
        /// This is the only constructor that checks whether scene settings exist before reading
        /// DisplayObjectNames. The mesh constructors read it directly.
        /// </summary>
        public ObjectGroup(string name)
               : base(name)
        {
            SetChildren(new List<AttachedObjectGroup>());
            SetAlignment(DisplayLayer.Default);
            if (SceneState.GetSettings() != null)
                SetShowObjectNames(SceneState.GetSettings().DisplayObjectNames);
        }

        /// <summary>
        /// Each Mesh is turned into a MeshModel by ToMeshModel and appended, in the same order, to
        /// the mesh list inherited from the base class.
        /// </summary>
        public ObjectGroup(string name, List<Mesh> meshes)
            : base(name)
        {
            SetChildren(new List<AttachedObjectGroup>());
            SetShowObjectNames(SceneState.GetSettings().DisplayObjectNames);
            SetAlignment(DisplayLayer.Default);
            GetMeshes().AddRange(meshes.Select(ToMeshModel));
        }

        /// <summary>
        /// Same setup as the list constructor, but with one converted mesh.
        /// </summary>
        public ObjectGroup(string name, Mesh mesh)
           : base(name)
        {
            SetChildren(new List<AttachedObjectGroup>());
            SetShowObjectNames(SceneState.GetSettings().DisplayObjectNames);
            SetAlignment(DisplayLayer.Default);
            GetMeshes().Add(ToMeshModel(mesh));
        }

        //Clone
        public ObjectGroup() :
            base()
        {
            // Children, bounds and supports are left unset here, and CloneCore assigns each of
            // them. The angle starts at 0 and is overwritten from the source object.
            SetAlignment(DisplayLayer.Default);
            SetAngle(0f);
        }

        public float GetAngle()
        {
            return angle;
        }

        public void SetAngle(float value)
        {
            angle = value;
        }

        public DisplayLayer GetAlignment()
        {
            return alignment;
        }

        public void SetAlignment(DisplayLayer value)
        {
            alignment = value;
        }

        public List<AttachedObjectGroup> GetChildren()
        {
            return children;
        }

        public void SetChildren(List<AttachedObjectGroup> value)
        {
            children = value;
        }

        public BoundingBox2 GetPrimaryBounds()
        {
            return primaryBounds;
        }

        public void SetPrimaryBounds(BoundingBox2 value)
        {
            primaryBounds = value;
        }

        public BoundingBox2 GetSecondaryBounds()
        {
            return secondaryBounds;
        }

        public void SetSecondaryBounds(BoundingBox2 value)
        {
            secondaryBounds = value;
        }

        public bool GetShowObjectNames()
        {
            return showObjectNames;
        }

        public void SetShowObjectNames(bool value)
        {
            showObjectNames = value;
        }

        /// <summary>
        /// Must equal the number of values written after the base part in Serialize, which is
        /// seven. Serialize passes it to ApplyDepth. Adding or removing a field means changing this
        /// count and both Serialize and Deserialize in the same order.
        /// </summary>
        public virtual short PropertyCount
        {
            get
            {
                return 7;
            }
        }

        /// <summary>
        /// The order of the seven writes is the stored format. Deserialize reads them back in
        /// exactly this sequence, so moving one write shifts every value after it.
        /// </summary>
        public new virtual void Serialize(ObjectWriter writer)
        {
            //First base properties
            if (!SettingsSerializationHelper.SkipBaseProperties)
                base.Serialize(writer);
            // Written after the base properties and before this class's own values. LoadDepth in
            // Deserialize reads it at the same position.
            SettingsSerializationHelper.ApplyDepth(writer, PropertyCount);

            writer.Write(GetAngle());
            writer.Write((int)GetAlignment());
            // The children are written as a component list. Deserialize reads them with
            // ReadComponents and turns a null result into an empty list.
            writer.Write<AttachedObjectGroup>(GetChildren());
            writer.Write(GetPrimaryBounds());
            writer.Write(GetSecondaryBounds());
            writer.Write(GetShowObjectNames());
            writer.Write<SupportObjectSet>(supports);
        }

        /// <summary>
        /// Reads the seven values in the order Serialize writes them, base part first.
        /// </summary>
        public new virtual void Deserialize(ObjectReader reader)
        {
            if (!SettingsSerializationHelper.SkipBaseProperties)
                base.Deserialize(reader);
            // Mirrors ApplyDepth in Serialize. It must stay between the base read and the first
            // value of this class.
            SettingsSerializationHelper.LoadDepth(reader);

            SetAngle(reader.ReadFloat());
            // The stored int is cast straight back to DisplayLayer, with no check that it is in
            // range.
            SetAlignment((DisplayLayer)reader.ReadInt());
            // The empty-list fallback keeps the many foreach loops over GetChildren from failing
            // on an object that was stored without children.
            SetChildren(reader.ReadComponents<AttachedObjectGroup>() ?? new List<AttachedObjectGroup>());
            SetPrimaryBounds(reader.ReadPair());
            SetSecondaryBounds(reader.ReadPair());
            SetShowObjectNames(reader.ReadFlag());
            // supports is read last, matching its position in Serialize.
            supports = reader.ReadComponent<SupportObjectSet>();
        }

        /// <summary>
        /// Blocks the calling thread, checking the flag every 50 ms, while a background build or
        /// point update has isBusy set. It then builds the tree synchronously if no tree is
        /// present. A build that takes 400 ms costs the caller about eight sleeps.
        /// </summary>
        public Octree GetTriangulation()
        {
            while (GetIsBusy())
            {
                Thread.Sleep(50);
            }
            // This covers the case where nothing was building, for example after
            // SetTriangulation(null): the tree is built inline on the current thread.
            if (triangulation == null)
                EnsureTriangulation();
            return triangulation;
        }

        public void SetTriangulation(Octree value)
        {
            triangulation = value;
        }

        public bool GetIsBusy()
        {
            return isBusy;
        }

        public void SetIsBusy(bool value)
        {
            isBusy = value;
        }

        public bool GetIsTransforming()
        {
            return isTransforming;
        }

        public void SetIsTransforming(bool value)
        {
            isTransforming = value;
        }

        public bool GetIsSuspended()
        {
            return isSuspended;
        }

        public void SetIsSuspended(bool value)
        {
            isSuspended = value;
        }

        /// <summary>
        /// Split returns a pair of boxes for this object. ComputeLayout and ApplyLayout call this
        /// after editing vertices so that both boxes match the new geometry.
        /// </summary>
        public virtual void ResetDisplay()
        {
            Tuple<BoundingBox2, BoundingBox2> bounds = AppStartup.GetDeviceMonitor().Split(this);
            SetPrimaryBounds(bounds.Item1);
            SetSecondaryBounds(bounds.Item2);
        }

        /// <summary>
        /// Only the two cached boxes are transformed, in place. The meshes and children keep their
        /// geometry.
        /// </summary>
        public virtual void ApplyMatrix(Matrix42 matrix)
        {
            GetPrimaryBounds().Transform(matrix);
            GetSecondaryBounds().Transform(matrix);
        }

        /// <summary>
        /// The overlay is created once and then refreshed on every call, so repeated calls reuse
        /// the same instance.
        /// </summary>
        public virtual void UpdateOverlay()
        {
            if (overlay == null)
                overlay = new ObjectOverlay(this);
            overlay.Update(this);
        }

        public ObjectGroup CloneGroup()
        {
            return (ObjectGroup)CloneCore();
        }

        /// <summary>
        /// Copies the plain settings and gives the clone its own box copies, so transforming one
        /// object's bounds does not move the other's. Derived state (octree, renderCache, busy
        /// flag) starts empty. Children are cloned deeply and re-owned. Supports and overlay are
        /// recreated for the clone only when the source has them.
        /// </summary>
        protected new virtual object CloneCore()
        {
            ObjectGroup clone = (ObjectGroup)base.CloneCore();
            clone.SetAlignment(GetAlignment());
            clone.SetShowObjectNames(GetShowObjectNames());
            // A new list, so adding the cloned children does not touch the source object's list.
            clone.SetChildren(new List<AttachedObjectGroup>());
            // Cleared first, so the clone has no supports unless the source's supports are copied
            // further down.
            clone.supports = null;
            clone.SetTriangulation(null);
            clone.renderCache = null;
            clone.SetIsBusy(false);
            clone.SetAngle(GetAngle());
            clone.SetPrimaryBounds(GetPrimaryBounds().Clone());
            clone.SetSecondaryBounds(GetSecondaryBounds().Clone());

            // Each child is cloned and its owner is set to the new group. Without SetOwner the
            // copy would still point at the source object.
            foreach (AttachedObjectGroup child in GetChildren())
            {
                AttachedObjectGroup childClone = child.Clone();
                childClone.SetOwner(clone);
                clone.GetChildren().Add(childClone);
            }
            if (supports != null)
                clone.supports = supports.CloneWithStyle(clone);
            if (overlay != null)
                clone.overlay = overlay.CloneFor(clone);
            return clone;
        }

        /// <summary>
        /// Adds the byte size of each own mesh to the recursive size of each child. Supports, the
        /// overlay, the octree and renderCache are not counted. With no meshes and no children the
        /// result is 0.
        /// </summary>
        public override long GetSizeInBytes()
        {
            long memory = 0;
            foreach (MeshModel mesh in GetMeshes())
            {
                memory += mesh.GetByteSize();
            }
            foreach (Bag child in GetChildren())
            {
                memory += child.GetSizeInBytes();
            }
            return memory;
        }

        /// <summary>
        /// Every own mesh gets a new GumballOptions(true, true, false, false) instance. Each child
        /// resets its meshes through its own ResetDisplayOptions.
        /// </summary>
        public override void ResetDisplayOptions()
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                mesh.DisplayOptions = new GumballOptions(true, true, false, false);
            }
            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.ResetDisplayOptions();
            }
        }

        /// <summary>
        /// Searches only the children, never this object's own meshes. A SupportLattice child
        /// answers through HasObjectWithId, and its meshes are then skipped. Any other child
        /// matches if one of its meshes reports HasPick for the id.
        /// </summary>
        public bool ContainsIdentifier(uint id)
        {
            foreach (AttachedObjectGroup child in GetChildren())
            {
                SupportLattice lattice = child as SupportLattice;
                if (lattice != null)
                {
                    if (lattice.HasObjectWithId(id))
                        return true;
                    continue;
                }
                foreach (MeshModel mesh in child.GetMeshes())
                {
                    if (mesh.HasPick(id))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Also children only. It returns the first child mesh that claims the pick id, or null
        /// when none does.
        /// </summary>
        public MeshModel FindShapeById(uint id)
        {
            foreach (AttachedObjectGroup child in GetChildren())
            {
                foreach (MeshModel mesh in child.GetMeshes())
                {
                    if (mesh.HasPick(id))
                        return mesh;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by GetUniqueId rather than by reference, so a different MeshModel instance with
        /// the same id still finds its owning child. A null shape returns null.
        /// </summary>
        public AttachedObjectGroup FindParentOfShape(MeshModel shape)
        {
            if (shape == null)
                return null;
            foreach (AttachedObjectGroup child in GetChildren())
            {
                foreach (MeshModel mesh in child.GetMeshes())
                {
                    if (mesh.GetUniqueId().Equals(shape.GetUniqueId()))
                        return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first SupportLattice child whose GetSettings2 equals the layer. Children of
        /// other types are skipped, and null means no match.
        /// </summary>
        public SupportLattice FindAttachedObject(EdgeLayer layer)
        {
            foreach (AttachedObjectGroup child in GetChildren())
            {
                SupportLattice lattice = child as SupportLattice;
                if (lattice == null)
                    continue;
                if (lattice.GetSettings2() == layer)
                    return lattice;
            }
            return null;
        }

        /// <summary>
        /// Reuses an existing Default-layer lattice when there is one. When a group is given, a new
        /// lattice is handed to it wrapped in an ObjectTracker and is not added to children here.
        /// Without a group it is appended directly. The new instance is returned in both cases.
        /// </summary>
        public SupportLattice EnsureAttachedObject(CompositeGroup group)
        {
            SupportLattice lattice = FindAttachedObject(EdgeLayer.Default);
            if (lattice != null)
                return lattice;
            lattice = new SupportLattice(this, new FAttachedObjectSettings(), EdgeLayer.Default, LocalizedStrings.LocalizedText2653());
            if (group != null)
                group.AddChild(new ObjectTracker(this, lattice));
            else
                GetChildren().Add(lattice);
            return lattice;
        }

        /// <summary>
        /// Returns corner C of the chosen triangle, not the exact point where the ray crosses it.
        /// </summary>
        public Vector33? FindNearestPoint(InverseRay ray)
        {
            MeshTriangle? candidate = FindNearestPointCandidate(ray);
            if (!candidate.HasValue)
                return null;
            return candidate.Value.GetCornerC();
        }

        /// <summary>
        /// Casts the ray only against the first mesh, through the octree. GetTriangulation may
        /// block or build the tree first. Among the hits it keeps the one whose
        /// PointAt(GetTolerance()) is closest to the ray origin; for distances 2 and 5 the hit at 2
        /// wins. Null is returned when there is no tree or no hit.
        /// </summary>
        public MeshTriangle? FindNearestPointCandidate(InverseRay ray)
        {
            if (GetTriangulation() == null)
                return null;
            float bestDistance = float.MaxValue;
            MeshTriangle best = default(MeshTriangle);
            // First() throws if the object has no meshes.
            List<MeshTriangle> hits = GetTriangulation().CastRay(ray, GetMeshes().First());
            if (hits == null)
                return null;
            if (hits.Count == 0)
                return null;
            foreach (MeshTriangle hit in hits)
            {
                float distance = (ray.PointAt(hit.GetTolerance()) - ray.Origin).Length();
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = hit;
                }
            }
            return best;
        }

        /// <summary>
        /// Returns false at the first own mesh, or child when includeChildren is set, that does not
        /// report HasTransform. Empty lists give true.
        /// </summary>
        public bool AllChildrenFlat(bool includeChildren)
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                if (!mesh.HasTransform())
                    return false;
            }
            if (includeChildren)
            {
                foreach (AttachedObjectGroup child in GetChildren())
                {
                    if (!child.HasTransform())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs only when some mesh or child lacks HasTransform. Children that have a transform are
        /// kept whole. For the others, the meshes that have a transform are kept if they are more
        /// than half of that child's meshes; otherwise the whole child is dropped. This object's
        /// own meshes are never changed, even when they were the reason the check failed.
        /// </summary>
        public string OptimizeChildren()
        {
            if (!AllChildrenFlat(true))
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                int removedMeshes = 0;
                int removedGroups = 0;
                List<AttachedObjectGroup> kept = new List<AttachedObjectGroup>();
                foreach (AttachedObjectGroup child in GetChildren())
                {
                    if (child.HasTransform())
                    {
                        kept.Add(child);
                    }
                    else
                    {
                        List<MeshModel> meshes = new List<MeshModel>();
                        foreach (MeshModel mesh in child.GetMeshes())
                        {
                            if (mesh.HasTransform())
                                meshes.Add(mesh);
                        }
                        // Integer division decides the cut. With 5 meshes of which 3 qualify, 3 >
                        // 2, so the child keeps 3 meshes and removedMeshes grows by 2. With 4
                        // meshes of which 2 qualify, 2 > 2 is false, so the child is dropped.
                        if (meshes.Count > child.GetMeshes().Count / 2)
                        {
                            removedMeshes += child.GetMeshes().Count - meshes.Count;
                            child.SetMeshes(meshes);
                            kept.Add(child);
                        }
                        else
                        {
                            removedGroups++;
                        }
                    }
                }
                // The kept list replaces the children in one step instead of removing entries
                // while the list is being enumerated.
                SetChildren(kept);
                stopwatch.Stop();
                // Fills a looked-up format with the dropped group count, removed mesh count,
                // object name and elapsed milliseconds, in that order. An empty string means no
                // work was needed.
                return string.Format(EncodedStringTable.LookupString(-2032604656), new object[] { removedGroups, removedMeshes, Name, stopwatch.ElapsedMilliseconds });
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds only from the first mesh. The root volume is that mesh's bounds, lowered by 0.11
        /// on each axis at the minimum corner and raised by 0.15 at the maximum corner. The root
        /// starts with every triangle index, and Split then subdivides it. Nothing happens while a
        /// tree already exists, so callers set it to null first to force a rebuild.
        /// </summary>
        public void EnsureTriangulation()
        {
            if (triangulation == null)
            {
                MeshModel mesh = GetMeshes().First();
                BoundingVolume volume = new BoundingVolume(mesh.GetBounds().GetMin() - new Vector33(0.11f), mesh.GetBounds().GetMax() + new Vector33(0.15f));
                List<int> indices = new List<int>();
                for (int i = 0; i < mesh.GetTriangles().Length; i++)
                {
                    indices.Add(i);
                }
                triangulation = new Octree(volume, indices);
                triangulation.Split(mesh, 0, null);
            }
        }

        /// <summary>
        /// Returns to the caller at the first await and cannot be awaited. isBusy is set before the
        /// task starts, so GetTriangulation waits until BuildTriangulation clears the flag. Nothing
        /// happens if a tree exists or there are no meshes.
        /// </summary>
        public async void RebuildTriangulationAsync()
        {
            if (triangulation == null && GetMeshes().Count > 0)
            {
                SetIsBusy(true);
                await Task.Run(BuildTriangulation);
            }
        }

        /// <summary>
        /// The vertex update, refinement and octree rebuild all run on a worker thread with isBusy
        /// and isTransforming set. The preview refresh and ObjectChangedMessage follow only after
        /// that work has finished. Returns at once when there are no meshes.
        /// </summary>
        public async void ApplyPointsAsync(Vector33[] points)
        {
            if (GetMeshes().Count == 0)
                return;
            await Task.Run(() =>
            {
                SetIsTransforming(true);
                SetIsBusy(true);
                MeshModel mesh = GetMeshes().First();
                mesh.SetUpdating(true);
                mesh.UpdateVertices(points, 30, 30, false, ImportOperation.CreateVertexComparer());
                mesh.Refine(60, 35, false);
                SetIsTransforming(false);
                mesh.SetUpdating(false);
                // Cleared before EnsureTriangulation, because that method returns early whenever a
                // tree is still present.
                SetTriangulation(null);
                EnsureTriangulation();
                SetIsBusy(false);
            });
            SceneState.RefreshPreview();
            MessageBus.GetInstance().Publish(new ObjectChangedMessage(this));
        }

        /// <summary>
        /// Synchronous version of ApplyPointsAsync. It builds the new octree inline, without
        /// refreshing the preview or publishing a change message.
        /// </summary>
        public void ApplyPoints(Vector33[] points)
        {
            SetIsTransforming(true);
            SetIsBusy(true);
            MeshModel mesh = GetMeshes().First();
            mesh.SetUpdating(true);
            mesh.UpdateVertices(points, 30, 30, false, ImportOperation.CreateVertexComparer());
            mesh.Refine(60, 35, false);
            SetIsTransforming(false);
            mesh.SetUpdating(false);
            if (GetMeshes().Count > 0)
            {
                MeshModel first = GetMeshes().First();
                BoundingVolume volume = new BoundingVolume(first.GetBounds().GetMin() - new Vector33(0.11f), first.GetBounds().GetMax() + new Vector33(0.15f));
                List<int> indices = new List<int>(first.GetTriangles().Length);
                for (int i = 0; i < first.GetTriangles().Length; i++)
                {
                    indices.Add(i);
                }
                // The tree is built and split in a local variable, and the field is assigned only
                // after Split has finished.
                Octree octree = new Octree(volume, indices);
                octree.Split(first, 0, null);
                SetIsBusy(false);
                SetTriangulation(octree);
            }
        }

        /// <summary>
        /// Always discards the current tree. With inBackground false it rebuilds on the calling
        /// thread before returning. Otherwise the rebuild runs on a worker, and readers wait on
        /// isBusy.
        /// </summary>
        public void ResetTriangulation(bool inBackground)
        {
            SetTriangulation(null);
            if (!inBackground)
            {
                EnsureTriangulation();
                return;
            }
            RebuildTriangulationAsync();
        }

        /// <summary>
        /// Draw overwrites each mesh's scale on every frame (0.5 in SupportEdit mode, 1 otherwise),
        /// so a value set here lasts only until the next draw.
        /// </summary>
        public void SetShapesScale(float scale)
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                mesh.SetScale(scale);
            }
        }

        /// <summary>
        /// Checks run in this order: an invisible object draws nothing. During a drag with the
        /// matching setting, it draws only its box unless one of its children is selected. While
        /// the viewport is navigating with the matching setting, it draws only its box. In
        /// SupportEdit mode the children are drawn before the meshes, and the meshes at half scale.
        /// Otherwise the meshes come first at full scale, then the children. Labels are drawn last.
        /// </summary>
        public override void Draw()
        {
            if (!IsVisible)
                return;
            if (SceneState.GetSettings().BoundingBoxDuringDrag && SceneState.objectSelection.IsDragging)
            {
                // A selected child disables the box shortcut, so the full geometry is drawn while
                // a child is being dragged.
                if (GetChildren().Count(child => child.IsSelected()) == 0)
                {
                    DrawBoundingBox();
                    return;
                }
            }
            if (SceneState.GetSettings().BoundingBoxDuringRotatePanZoom && AppStartup.GetMainWindow() != null && AppStartup.GetMainWindow().Viewport.IsNavigating())
            {
                DrawBoundingBox();
                return;
            }
            if (SceneState.cameraMode == CameraModeKind.SupportEdit)
                DrawChildren();
            foreach (MeshModel mesh in GetMeshes())
            {
                if (SceneState.cameraMode == CameraModeKind.SupportEdit)
                    mesh.SetScale(0.5f);
                else
                    mesh.SetScale(1f);
                if (SceneState.GetSettings().DrawCriticalArea)
                    AppHost.Renderer.SetHighlightMode(1);
                // In SupportEdit mode a mesh is skipped only while the scene busy flag is set and
                // no non-default tool is active. In other modes it is always drawn.
                if (SceneState.cameraMode != CameraModeKind.SupportEdit || !SceneState.isBusyFlag || SceneState.HasNonDefaultTool())
                    mesh.Draw(overlay?.GetFaceColors(), overlay?.GetFaceMarks());
                // Highlight mode is reset after every mesh, so mode 1 from the critical-area
                // setting never carries over into the next mesh or into the children.
                AppHost.Renderer.SetHighlightMode(0);
            }
            if (SceneState.cameraMode != CameraModeKind.SupportEdit)
            {
                if (SceneState.GetSettings().DrawCriticalArea)
                    AppHost.Renderer.SetHighlightMode(1);
                DrawChildren();
                AppHost.Renderer.SetHighlightMode(0);
            }
            // Labels are drawn only when the scene is not busy, isReady is false and nothing is
            // being dragged.
            if (!SceneState.isBusyFlag && !SceneState.isReady && !SceneState.objectSelection.IsDragging)
                overlay?.DrawLabels(this);
        }

        /// <summary>
        /// Child drawing is skipped while a non-default tool is active whose mode is not hidden,
        /// and also while the scene is paused.
        /// </summary>
        public void DrawChildren()
        {
            if (SceneState.HasNonDefaultTool() && !SceneState.activeMode.GetIsHidden())
                return;
            if (SceneState.GetPaused())
                return;
            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.Draw();
            }
        }

        /// <summary>
        /// Always draws the stored box in dark gray. While this selected object is being dragged
        /// with a drag matrix, the box is moved by that matrix, drawn in black and moved back by
        /// the inverse. This leaves the stored box where it was, apart from float rounding.
        /// </summary>
        public void DrawBoundingBox()
        {
            GetPrimaryBounds().Draw(SKColors.DarkGray);
            if (SceneState.objectSelection.IsDragging && IsSelected() && SceneState.objectSelection.HasDragMatrix())
            {
                GetPrimaryBounds().Transform(SceneState.objectSelection.DragMatrix);
                GetPrimaryBounds().Draw(SKColors.Black);
                GetPrimaryBounds().Transform(SceneState.objectSelection.DragMatrix.Inverted());
            }
        }

        /// <summary>
        /// Own meshes are cleared only outside SupportEdit mode. Children are skipped under the
        /// same tool condition as DrawChildren, but the paused check is not applied here.
        /// </summary>
        public override void ClearPick()
        {
            if (!IsVisible)
                return;
            if (SceneState.cameraMode != CameraModeKind.SupportEdit)
                GetMeshes().ForEach(mesh => mesh.ClearPick());
            if (SceneState.HasNonDefaultTool() && !SceneState.activeMode.GetIsHidden())
                return;
            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.ClearPick();
            }
        }

        /// <summary>
        /// Gives this group a new Id and points every linked copy whose source was the old Id at
        /// the new one. Only this group's Id is looked up in linkedCopies. Child Ids are
        /// regenerated without redirecting their linked copies. Every own and child mesh gets fresh
        /// buffers and a new unique id.
        /// </summary>
        public void RegenerateIdentifiers(List<FLinkedCopy> linkedCopies)
        {
            Guid previousId = Id;
            Id = Guid.NewGuid();
            if (linkedCopies != null)
            {
                foreach (FLinkedCopy linkedCopy in linkedCopies.Where(copy => copy.GetSourceId().Equals(previousId)))
                    linkedCopy.SetSourceId(Id);
            }
            SetApplyLinkedCopyChanges(false);

            foreach (MeshModel mesh in GetMeshes())
            {
                mesh.ResetBuffers();
                mesh.SetUniqueId(Guid.NewGuid());
            }

            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.Id = Guid.NewGuid();
                child.SetApplyLinkedCopyChanges(false);
                foreach (MeshModel mesh in child.GetMeshes())
                {
                    mesh.ResetBuffers();
                    mesh.SetUniqueId(Guid.NewGuid());
                }
            }
        }

        /// <summary>
        /// With createGroup set, returns a CompositeGroup with one ItemRegistration per child,
        /// leaving out special items when skipSpecial is set. Without it, nothing is returned:
        /// children are removed from this object, which means every child, or every non-special
        /// child when skipSpecial is set.
        /// </summary>
        public CompositeGroup GetSelectedItems(bool createGroup, bool skipSpecial)
        {
            if (createGroup)
            {
                CompositeGroup group = new CompositeGroup();
                foreach (AttachedObjectGroup child in GetChildren())
                {
                    if (IsSpecialItem(child) & skipSpecial)
                        continue;
                    group.AddChild(new ItemRegistration(this, child));
                }
                return group;
            }
            // Enumerates a ToList copy, so removing from the real list does not break the loop.
            foreach (AttachedObjectGroup child in GetChildren().ToList())
            {
                if (!(IsSpecialItem(child) & skipSpecial))
                    GetChildren().Remove(child);
            }
            return null;
        }

        /// <summary>
        /// Five cases count as special: drainage holes, BasicMeshHoleSupport, SnapshotBuffer and
        /// ReferenceMarker children, and any child whose name starts with a localized text joined
        /// to a looked-up string.
        /// </summary>
        public bool IsSpecialItem(AttachedObjectGroup item)
        {
            if (item is DrainageHoleObject)
                return true;
            if (item is BasicMeshHoleSupport)
                return true;
            if (item.Name.StartsWith(LocalizedStrings.LocalizedText3073() + EncodedStringTable.LookupString(-2032513257)))
                return true;
            if (item is SnapshotBuffer)
                return true;
            if (item is ReferenceMarker)
                return true;
            return false;
        }

        /// <summary>
        /// Children are refreshed first. The overlay and supports are disposed but not set to null,
        /// and the base refresh runs last.
        /// </summary>
        public override void RefreshRenderer()
        {
            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.RefreshRenderer();
            }
            overlay?.Dispose();
            supports?.Dispose();
            base.RefreshRenderer();
        }

        /// <summary>
        /// Queues the meshes of every child, then the object's own meshes, on RenderQueue. It then
        /// disposes the overlay and supports and empties only this object's own mesh list. The
        /// children keep their mesh lists.
        /// </summary>
        public override void ReleaseMeshes()
        {
            foreach (AttachedObjectGroup child in GetChildren())
            {
                foreach (MeshModel mesh in child.GetMeshes())
                {
                    RenderQueue.Enqueue(mesh);
                }
            }
            foreach (MeshModel mesh in GetMeshes())
            {
                RenderQueue.Enqueue(mesh);
            }
            overlay?.Dispose();
            supports?.Dispose();
            GetMeshes().Clear();
        }

        /// <summary>
        /// Bakes the current transform into every own mesh and every child mesh. Supports and the
        /// overlay are not touched.
        /// </summary>
        public void ClearShapeStates()
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                mesh.BakeTransform();
            }
            foreach (AttachedObjectGroup child in GetChildren())
            {
                foreach (MeshModel mesh in child.GetMeshes())
                {
                    mesh.BakeTransform();
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any child is not a DrainageHoleObject. It returns false when
        /// there are no children or every child is a drainage hole. AdjustOffset uses a true result
        /// to skip the Z move.
        /// </summary>
        public bool HasOnlyDrawable()
        {
            foreach (AttachedObjectGroup child in GetChildren())
            {
                if (!(child is DrainageHoleObject))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Own meshes receive ApplyScale with the offsets, and children receive Translate.
        /// renderCache is shifted by the same amounts instead of being dropped. The bounding boxes
        /// are not updated here.
        /// </summary>
        public override void Translate(float x, float y, float z)
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                mesh.ApplyScale(x, y, z);
            }
            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.Translate(x, y, z);
            }
            renderCache?.Translate(x, y, z);
        }

        /// <summary>
        /// Uses the same per-mesh ApplyScale call and renderCache shift as Translate. Only the
        /// children receive ApplyRotation.
        /// </summary>
        public override void ApplyRotation(float x, float y, float z)
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                mesh.ApplyScale(x, y, z);
            }
            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.ApplyRotation(x, y, z);
            }
            renderCache?.Translate(x, y, z);
        }

        /// <summary>
        /// Moves the object in Z so that the primary box's minimum lands at angle plus offset. With
        /// min Z 3, angle 0 and offset 1, the move is -2 and the new floor is at 1.
        /// </summary>
        public void ArrangeItems(float offset)
        {
            Translate(0f, 0f, GetAngle() + offset - GetPrimaryBounds().GetMin().Z);
        }

        /// <summary>
        /// Pulls the secondary box back inside the machine's XY half size. For example, half size X
        /// 50 and box X range -60 to 40 gives offsetX 10. If the box is wider than the machine,
        /// both X tests match and the later one, the max side, wins. Translate runs only when an
        /// offset is non-zero.
        /// </summary>
        public void ClampToBounds()
        {
            float offsetX = 0f;
            float offsetY = 0f;
            Vector33 halfSize = SceneState.GetMachine().GetHalfSize();
            if (GetSecondaryBounds().GetMin().X < -halfSize.X)
                offsetX = -halfSize.X - GetSecondaryBounds().GetMin().X;
            if (GetSecondaryBounds().GetMax().X > halfSize.X)
                offsetX = halfSize.X - GetSecondaryBounds().GetMax().X;
            if (GetSecondaryBounds().GetMin().Y < -halfSize.Y)
                offsetY = -halfSize.Y - GetSecondaryBounds().GetMin().Y;
            if (GetSecondaryBounds().GetMax().Y > halfSize.Y)
                offsetY = halfSize.Y - GetSecondaryBounds().GetMax().Y;
            if (offsetX != 0f || offsetY != 0f)
                Translate(offsetX, offsetY, 0f);
        }

        /// <summary>
        /// Multiplies each mesh's transform by the inverse of its render transform, which cancels
        /// that part, and then drops renderCache.
        /// </summary>
        public void ResetRenderCache()
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                Matrix42 transform = mesh.GetRenderTransform(false);
                mesh.MultiplyTransform(transform.Inverted());
            }
            renderCache = null;
        }

        /// <summary>
        /// Each own mesh is transformed about center, children scale themselves the same way, and
        /// renderCache is dropped because it no longer matches.
        /// </summary>
        public override void ScaleBy(float x, float y, float z, Vector33 center)
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                mesh.ApplyTransform(x, y, z, center, false);
            }
            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.ScaleBy(x, y, z, center);
            }
            renderCache = null;
        }

        /// <summary>
        /// The matrix is multiplied into the current transform of every own and child mesh, which
        /// combines with any earlier position rather than replacing it. Supports are not included.
        /// </summary>
        public void SetAllShapesPosition(Matrix42 matrix)
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                mesh.MultiplyTransform(matrix);
            }
            foreach (AttachedObjectGroup child in GetChildren())
            {
                foreach (MeshModel mesh in child.GetMeshes())
                {
                    mesh.MultiplyTransform(matrix);
                }
            }
            renderCache = null;
        }

        /// <summary>
        /// Same flow as the other ScaleBy, using the three-vector form on meshes and children.
        /// </summary>
        public override void ScaleBy(Vector33 first, Vector33 second, Vector33 third)
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                mesh.ApplyTransform(first, second, third, false);
            }
            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.ScaleBy(first, second, third);
            }
            renderCache = null;
        }

        /// <summary>
        /// Applies ApplyScaleAroundOrigin to own meshes and Layout to children, then returns the
        /// center it was given, unchanged.
        /// </summary>
        public override Vector33 Layout(float x, float y, float z, Vector33 center)
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                mesh.ApplyScaleAroundOrigin(x, y, z, center);
            }
            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.Layout(x, y, z, center);
            }
            renderCache = null;
            return center;
        }

        /// <summary>
        /// Passes the matrix only to the children. This object's own meshes are left as they are.
        /// </summary>
        public override void ApplyToChildren(Matrix42 matrix, bool flag)
        {
            foreach (AttachedObjectGroup child in GetChildren())
            {
                child.ApplyToChildren(matrix, flag);
            }
        }

        /// <summary>
        /// Splits the build volume for the number of copies by halving the longer XY axis once per
        /// doubling. copies 3 runs the loop at i 1 and 2, so a 200 by 100 area becomes 100 by 100
        /// and then 100 by 50. The margin is removed from both sides of each axis, and the smallest
        /// axis ratio becomes one uniform scale about the box center.
        /// </summary>
        public virtual void ScaleToFit(float margin, bool moveToOrigin, int copies, bool useSecondary)
        {
            Vector33 volume = SceneState.GetMachine().GetBuildVolume();
            for (int i = 1; i < copies; i *= 2)
            {
                if (volume.X > volume.Y)
                    volume.X = volume.X / 2f;
                else
                    volume.Y = volume.Y / 2f;
            }
            volume.X -= 2f * margin;
            volume.Y -= 2f * margin;
            volume.Z -= 2f * margin;
            Vector33 size = GetPrimaryBounds().GetSize();
            Vector33 center = GetPrimaryBounds().GetCenter();
            float floor = GetPrimaryBounds().GetMin().Z;
            if (useSecondary)
            {
                size = GetSecondaryBounds().GetSize();
                center = GetSecondaryBounds().GetCenter();
                floor = GetSecondaryBounds().GetMin().Z;
            }
            // A box axis of size 0 makes that ratio infinite for a positive volume, and Math.Min
            // then ignores it in favor of the other axes.
            float scaleX = volume.X / size.X;
            float scaleY = volume.Y / size.Y;
            float scaleZ = volume.Z / size.Z;
            float scale = Math.Min(scaleX, Math.Min(scaleY, scaleZ));
            Layout(scale, scale, scale, center);
            if (moveToOrigin)
            {
                // Finds where the old floor ends up after scaling about the center, so the
                // translate can rest it on Z 0. For floor 0, center Z 10 and scale 2, the result
                // is -10. The XY center stays fixed under the scale and is moved to the origin.
                float z = Vector33.Transform(new Vector33(0f, 0f, floor), Matrix42.CreateScale(scale, scale, scale, center)).Z;
                Translate(-center.X, -center.Y, -z);
            }
        }

        /// <summary>
        /// By default, moves the secondary box's XY center to the origin and lifts the primary
        /// floor to the angle value. With useGiven set, the XY move is simply -x and -y. The Z move
        /// is 0 whenever HasOnlyDrawable returns true.
        /// </summary>
        public void AdjustOffset(bool useGiven, float x, float y)
        {
            float offsetX = -GetSecondaryBounds().GetCenter().X;
            float offsetY = -GetSecondaryBounds().GetCenter().Y;
            float offsetZ = GetAngle() + -1f * GetPrimaryBounds().GetMin().Z;
            if (HasOnlyDrawable())
                offsetZ = 0f;
            if (useGiven)
            {
                offsetX = -x;
                offsetY = -y;
            }
            Translate(offsetX, offsetY, offsetZ);
        }

        /// <summary>
        /// Adds an ItemRegistration for every child to the given group, or to a new one when it is
        /// null. Unlike the other overload, it never removes children or skips special items.
        /// </summary>
        public CompositeGroup GetSelectedItems(CompositeGroup group)
        {
            if (group == null)
                group = new CompositeGroup();
            foreach (AttachedObjectGroup child in GetChildren())
            {
                group.AddChild(new ItemRegistration(this, child));
            }
            return group;
        }

        /// <summary>
        /// Adds up ComputeSignedVolume over the object's own meshes, plus GetInkjetHeight. Through
        /// that method it includes children only on non-Inkjet machines.
        /// </summary>
        public override float GetSourceHeight()
        {
            float total = 0f;
            foreach (MeshModel mesh in GetMeshes())
            {
                total += mesh.ComputeSignedVolume();
            }
            total += GetInkjetHeight();
            return total;
        }

        /// <summary>
        /// On Inkjet machines this is ComputeHeightMoment of the first mesh alone. On other
        /// machines it is the sum of each child's GetSourceHeight.
        /// </summary>
        public float GetInkjetHeight()
        {
            float total = 0f;
            if (SceneState.GetMachine().Type == FCore.pelleria.MachineType.Inkjet)
            {
                total = GetMeshes().First().ComputeHeightMoment();
            }
            else
            {
                foreach (AttachedObjectGroup child in GetChildren())
                {
                    total += child.GetSourceHeight();
                }
            }
            return total;
        }

        /// <summary>
        /// Recursive sum of ComputeVolume over own meshes and all descendants. GetMeasurement
        /// reports this value as SurfaceMm2.
        /// </summary>
        public override float GetSourceDepth()
        {
            float total = 0f;
            foreach (MeshModel mesh in GetMeshes())
            {
                total += mesh.ComputeVolume();
            }
            foreach (AttachedObjectGroup child in GetChildren())
            {
                total += child.GetSourceDepth();
            }
            return total;
        }

        /// <summary>
        /// Drops Z from the first mesh's transformed vertices, reports progress 0 of 100 with the
        /// object name, and returns the convex hull of the 2D points.
        /// </summary>
        public List<Vector2D> GetOutlinePoints()
        {
            Vector33[] vertices = GetMeshes().First().GetTransformedVertices();
            List<Vector2D> points = vertices.Select(vertex => vertex.ToVector2()).ToList();
            ProgressReporter.Report(0, 100, EncodedStringTable.LookupString(-2032604528) + Name);
            return ConvexHull.ComputeConvexHull(points);
        }

        /// <summary>
        /// Renders a top-down image of one box. Width is pixels. Height follows the box aspect
        /// ratio inside the border. For pixels 200, border 5 and a 100 by 50 box, size is 190, one
        /// pixel covers about 0.526 units and height is 95, giving a 200 by 105 image. The camera
        /// looks down from above the box center, and the view width includes the border.
        /// </summary>
        public byte[] RenderBitmap(int pixels, int border, bool useSecondary, bool useOffset)
        {
            BoundingBox2 box = useSecondary ? GetSecondaryBounds() : GetPrimaryBounds();
            float minX = box.GetMin().X;
            float maxX = box.GetMax().X;
            float minY = box.GetMin().Y;
            float maxY = box.GetMax().Y;
            int size = pixels - 2 * border;
            // A box with zero width makes density zero and the height division undefined.
            float density = (maxX - minX) / size;
            int height = (int)((maxY - minY) / (maxX - minX) * size);
            float borderScaled = density * border;
            OffscreenRenderer renderer = new OffscreenRenderer(size + 2 * border, height + 2 * border, true);
            renderer.SetupView(box.GetCenter() + new Vector33(0f, 0f, box.GetSize().Z), new Vector33(box.GetCenter().ToVector2(), 0f), LayoutMode.Top, maxX - minX + 2f * borderScaled);
            renderer.Clear(SKColors.White);
            renderer.DrawBackground(SKColors.Black, false, null);
            renderer.DrawObject(this, useSecondary, useOffset);
            byte[] data = renderer.ToPng(true);
            return data;
        }

        /// <summary>
        /// The result starts as the box rectangle, which is returned with usedFallback set if the
        /// bitmap is blank or any step throws. Pixel positions are mapped back to world coordinates
        /// using the same 5-pixel border and density as RenderBitmap.
        /// </summary>
        public List<List<Vector2D>> TraceContours(bool useSecondary, bool useOffset, out bool usedFallback, out float density, int pixels)
        {
            usedFallback = false;
            List<List<Vector2D>> resultPolygons = new List<List<Vector2D>>();
            BoundingBox2 box = useSecondary ? GetSecondaryBounds() : GetPrimaryBounds();

            List<Vector2D> rectangle = new List<Vector2D>();
            rectangle.Add(box.GetMin().ToVector2());
            rectangle.Add(new Vector2D(box.GetMax().X, box.GetMin().Y));
            rectangle.Add(box.GetMax().ToVector2());
            rectangle.Add(new Vector2D(box.GetMin().X, box.GetMax().Y));
            resultPolygons.Add(rectangle);

            int border = 5;
            int innerPixels = pixels - 2 * border;
            density = box.GetSize().X / innerPixels;
            // World coordinates of pixel column and row 0. Pixel 5 maps to the box minimum,
            // because the border is 5 pixels of size density.
            float startX = box.GetMin().X - border * density;
            float startY = box.GetMin().Y - border * density;
            try
            {
                byte[] data = RenderBitmap(pixels, border, useSecondary, useOffset);
                bool inArray = false;
                // Looks for any non-zero byte. If every byte is zero there is nothing to trace and
                // the rectangle is used.
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] > 0)
                    {
                        inArray = true;
                    }
                }
                if (!inArray)
                {
                    usedFallback = true;
                    return resultPolygons;
                }
                int width = pixels;
                // The bytes are treated as a grid pixels wide, and the row count is derived from
                // the length.
                int height = data.Length / pixels;
                ContourTracer tracer = new ContourTracer(data, width, height, true, 1, 2);
                List<ContourNode> contours = tracer.GetContours(255);
                List<List<Vector2D>> outlines = new List<List<Vector2D>>();
                List<List<Vector2D>> holes = new List<List<Vector2D>>();
                int polyCount = 0;

                foreach (ContourNode contour in contours)
                {
                    List<Vector2D> currentPolygon = new List<Vector2D>();
                    foreach (DSVertex point in contour.GetOutline())
                    {
                        currentPolygon.Add(new Vector2D(startX + point.X * density, startY + point.Y * density));
                    }
                    // Outer outlines are made counter-clockwise and holes clockwise, so the union
                    // later keeps holes as openings.
                    if (!GeometryHelpers2.IsCounterClockwise(currentPolygon))
                    {
                        currentPolygon.Reverse();
                    }
                    outlines.Add(currentPolygon);
                    polyCount++;
                    foreach (ContourNode hole in contour.InnerPolys)
                    {
                        List<Vector2D> holePolygon = new List<Vector2D>();
                        foreach (DSVertex point in hole.GetOutline())
                        {
                            holePolygon.Add(new Vector2D(startX + point.X * density, startY + point.Y * density));
                        }
                        if (GeometryHelpers2.IsCounterClockwise(holePolygon))
                        {
                            holePolygon.Reverse();
                        }
                        holes.Add(holePolygon);
                    }
                }
                // With one outline, it is returned together with all holes, and the rectangle is
                // dropped.
                if (polyCount == 1)
                {
                    outlines.AddRange(holes);
                    return outlines;
                }

                // Several islands are tied into one shape. Each outline's center is the average of
                // its vertices. The first remaining center is repeatedly removed and bridged to
                // the nearest of those left. For islands A, B and C, A links to the nearer of B
                // and C, then B links to C, so n islands get n - 1 bridges.
                List<Vector2D> centers = new List<Vector2D>();
                List<List<Vector2D>> bridges = new List<List<Vector2D>>();
                foreach (List<Vector2D> outline in outlines)
                {
                    centers.Add(new Vector2D(outline.Average(point => point.X), outline.Average(point => point.Y)));
                }
                while (centers.Count > 1)
                {
                    Vector2D start = centers[0];
                    centers.RemoveAt(0);
                    Vector2D nearest = Vector2D.Zero;
                    float bestDistance = float.MaxValue;
                    foreach (Vector2D center in centers)
                    {
                        Vector2D difference = center - start;
                        float distance = difference.Length();
                        if (distance < bestDistance)
                        {
                            nearest = center;
                            bestDistance = distance;
                        }
                    }
                    // The bridge width comes from the support profile's base connector setting.
                    float connectorWidth = SceneState.GetSupportProfile().SupportBaseConnectorSetting.Width;
                    Vector2D direction = (nearest - start).Normalized();
                    // left and right are perpendicular offsets of half the connector width. along
                    // is half the width in the bridge direction, and with the 0.7 factors it gives
                    // each end a pointed cap.
                    Vector2D left = new Vector2D(-direction.Y, direction.X) * 0.5f * connectorWidth;
                    Vector2D right = new Vector2D(direction.Y, -direction.X) * 0.5f * connectorWidth;
                    Vector2D along = direction * 0.5f * connectorWidth;
                    List<Vector2D> bridge = new List<Vector2D>();
                    bridge.Add(start + right);
                    bridge.Add(nearest + right);
                    bridge.Add(nearest + 0.7f * along + 0.7f * right);
                    bridge.Add(nearest + along);
                    bridge.Add(nearest + 0.7f * along + 0.7f * left);
                    bridge.Add(nearest + left);
                    bridge.Add(start + left);
                    bridge.Add(start - 0.7f * along + 0.7f * left);
                    bridge.Add(start - along);
                    bridge.Add(start - 0.7f * along + 0.7f * right);
                    if (!GeometryHelpers2.IsCounterClockwise(bridge))
                    {
                        bridge.Reverse();
                    }
                    bridges.Add(bridge);
                }
                outlines.AddRange(bridges);
                // The outlines and bridges are unioned through integer paths. Only the first
                // merged path is kept, and the holes are appended as traced, without going through
                // the union. An empty union falls back to the rectangle.
                List<List<Vector2D>> merged = GeometryHelpers2.ToFloatPaths(GeometryHelpers2.UnionPaths(GeometryHelpers2.ToIntPathList(outlines)));
                if (merged.Count == 0)
                {
                    resultPolygons.Clear();
                    resultPolygons.Add(rectangle);
                    return resultPolygons;
                }
                List<Vector2D> mergedOutline = merged.First();
                resultPolygons.Clear();
                resultPolygons.Add(mergedOutline);
                resultPolygons.AddRange(holes);
                return resultPolygons;
            }
            catch (Exception)
            {
                usedFallback = true;
                return resultPolygons;
            }
        }

        /// <summary>
        /// While a transform is running, this returns a cheap spec with -1 in the surface, volume
        /// and vertex fields, the face count summed over meshes, and sizes from the primary box.
        /// Otherwise a PreviewBuilder run fills in volume, support volume, counts and prices.
        /// </summary>
        public PartSpecification GetMeasurement()
        {
            PartSpecification spec;
            if (GetIsTransforming())
            {
                Vector33 size = GetPrimaryBounds().GetSize();
                // The Scale text is built from the first mesh's GetTranslation multiplied by 100
                // on each axis, joined with looked-up separators and formats.
                Vector33 scale = GetMeshes().First().GetTranslation() * 100f;
                spec = new PartSpecification();
                spec.Name = Name;
                spec.SurfaceMm2 = -1f;
                spec.VolumeMm3 = -1f;
                spec.VolumeMl = -1f;
                spec.SurfaceCm2 = -1f;
                spec.NumberOfFaces = GetMeshes().Sum(mesh => mesh.Triangles.Length);
                spec.NumberOfVertices = -1;
                spec.XSize = size.X;
                spec.YSize = size.Y;
                spec.ZSize = size.Z;
                spec.XSizeOriginal = GetOriginalSize().X;
                spec.YSizeOriginal = GetOriginalSize().Y;
                spec.ZSizeOriginal = GetOriginalSize().Z;
                spec.FloorZCoordinate = GetAngle();
                spec.Scale = EncodedStringTable.LookupString(-2032604467) + scale.X.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032604473) + scale.Y.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032604453) + scale.Z.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032502504);
                return spec;
            }
            PreviewBuilder builder = new PreviewBuilder();
            builder.AddStlPart(this, 1);
            builder.UpdateCostAndTime();
            Vector33 currentScale = GetMeshes().First().GetTranslation() * 100f;
            spec = new PartSpecification();
            spec.Name = builder.PartName;
            spec.SurfaceMm2 = GetSourceDepth();
            spec.VolumeMm3 = builder.Volume;
            spec.VolumeSupportsMm3 = builder.VolumeSupport;
            spec.NumberOfFaces = builder.FaceCount;
            spec.NumberOfVertices = builder.VertexCount;
            spec.XSize = builder.OriginalSizeX;
            spec.YSize = builder.OriginalSizeY;
            spec.ZSize = builder.OriginalSizeZ;
            spec.XSizeOriginal = GetOriginalSize().X;
            spec.YSizeOriginal = GetOriginalSize().Y;
            spec.ZSizeOriginal = GetOriginalSize().Z;
            spec.FloorZCoordinate = GetAngle();
            spec.Scale = EncodedStringTable.LookupString(-2032604467) + currentScale.X.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032604473) + currentScale.Y.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032604453) + currentScale.Z.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032502504);
            // Plain float division. A zero part volume gives an infinite or NaN ratio rather than
            // an exception.
            float supportRatio = spec.VolumeSupportsMm3 / spec.VolumeMm3;
            spec.SupportRatio = supportRatio.ToString(EncodedStringTable.LookupString(-2032502192)) + EncodedStringTable.LookupString(-2032604881) + supportRatio.ToString(EncodedStringTable.LookupString(-2032503455)) + EncodedStringTable.LookupString(-2032632536);
            // Converts mm3 to ml by dividing by 1000, and mm2 to cm2 by dividing by 100.
            spec.VolumeMl = spec.VolumeMm3 / 1000f;
            spec.VolumeSupportsMl = spec.VolumeSupportsMm3 / 1000f;
            spec.SurfaceCm2 = spec.SurfaceMm2 / 100f;
            spec.Material1Amount = builder.PricePrintProfile1;
            spec.Material2Amount = builder.PricePrintProfile2;
            spec.TotalAmount = builder.Price;
            float density = SceneState.GetPrintProfile().Density;
            spec.DensityMaterial1 = density.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032513257) + MachineSettingsHelper.GetDisplayDensity(SceneState.GetMachine());
            if (SceneState.SecondaryPrintProfile != null)
            {
                density = SceneState.SecondaryPrintProfile.Density;
                spec.DensityMaterial2 = density.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032513257) + MachineSettingsHelper.GetDisplayDensity(SceneState.GetMachine());
            }
            else
            {
                spec.DensityMaterial2 = EncodedStringTable.LookupString(-2032513267);
            }
            // The weight is filled in only for single-profile jobs, as volume times density over
            // 1000. For 5000 mm3 at density 1.1 that is 5.5.
            if (SceneState.SecondaryPrintProfile == null)
                spec.WeightMaterial1Gr = spec.VolumeMm3 * SceneState.GetPrintProfile().Density / 1000f;
            spec.UpdatePrices(ListUtil.GetCurrencySymbol(SceneState.GetMachine().DisplayCurrency));
            return spec;
        }

        /// <summary>
        /// Edits the first mesh in place. Selected vertices whose adjacent faces point downward
        /// more steeply than threshold are lifted. Then, if no face list was passed in, the whole
        /// mesh is shifted so its lowest point returns to the old floor. The returned item records
        /// the original vertices and the shift, so ApplyLayout can undo it.
        /// </summary>
        public SupportItem ComputeLayout(float factor, bool keepBottom, float bottomHeight, float threshold, float minArea, List<int> faceIds)
        {
            SupportItem result = new SupportItem();
            result.MovedVertices = new List<IndexedVertex>(1000);
            // Captured before faceIds may be filled from regions, so an automatic selection still
            // allows the final floor shift.
            bool hasFaces = faceIds != null && faceIds.Count > 0;
            float floor = GetPrimaryBounds().GetMin().Z;
            float lowest = float.MaxValue;
            MeshModel mesh = GetMeshes().First();
            mesh.EnsureAdjacency();
            List<int>[] vertexFaces = mesh.GetVertexFaces();
            Vector33[] vertices = mesh.GetTransformedVertices();
            Vector33[] normals = mesh.GetTransformedNormals();
            if (faceIds == null || faceIds.Count == 0)
            {
                faceIds = new List<int>();
                // Without a given face list, faces are taken from regions whose area exceeds
                // minArea, clamped to the range 0 to 100000.
                List<MeshModel.Region> regions = mesh.SplitIntoRegions(threshold, normals, vertices);
                float areaLimit = MathUtil.Clamp(minArea, 0f, 100000f);
                foreach (MeshModel.Region region in regions.Where(region => region.Area > areaLimit).ToList())
                {
                    faceIds.AddRange(region.GetFaceIds());
                }
            }
            // An empty mask means every vertex is processed. This is the case when the region
            // search found no faces.
            bool[] selected = new bool[0];
            if (faceIds != null && faceIds.Count > 0)
            {
                selected = new bool[mesh.GetVertices().Length];
                foreach (int faceId in faceIds)
                {
                    for (int corner = 0; corner < 3; corner++)
                    {
                        selected[mesh.GetTriangles()[faceId].VertexIndices[corner]] = true;
                    }
                }
            }
            for (int i = 0; i < mesh.GetVertices().Length; i++)
            {
                if (selected.Length == 0 || selected[i])
                {
                    Vector33 vertex = vertices[i];
                    // With keepBottom set, vertices at or below bottomHeight stay where they are
                    // and only count toward the lowest point.
                    if (keepBottom && vertex.Z <= bottomHeight)
                    {
                        if (vertex.Z < lowest)
                            lowest = vertex.Z;
                    }
                    else
                    {
                        if (vertexFaces[i].Count > 0)
                        {
                            float lowestNormal = float.MaxValue;
                            foreach (int face in vertexFaces[i])
                            {
                                Vector33 normal = normals[face];
                                // Only negative normal Z values count. A vertex with no
                                // downward-facing face keeps float.MaxValue and is not moved.
                                if (normal.Z < 0f && normal.Z < lowestNormal)
                                    lowestNormal = normal.Z;
                            }
                            if (lowestNormal < threshold)
                            {
                                // The local-space vertex is recorded before it is moved, which
                                // lets ApplyLayout restore it exactly.
                                result.MovedVertices.Add(new IndexedVertex(ref mesh.GetVertices()[i], i));
                                // The lift is |normalZ| times factor, in transformed space. Normal
                                // Z -0.8 with factor 2 lifts the vertex by 1.6, and
                                // TransformNormalRef converts the result back to local space.
                                Vector33 moved = vertex + new Vector33(0f, 0f, Math.Abs(lowestNormal) * factor);
                                mesh.GetVertices()[i] = mesh.TransformNormalRef(ref moved);
                            }
                        }
                        Vector33 transformed = mesh.GetTransformedVertex(i);
                        if (transformed.Z < lowest)
                            lowest = transformed.Z;
                    }
                }
            }
            if (lowest != floor && !hasFaces)
            {
                for (int i = 0; i < mesh.GetVertices().Length; i++)
                {
                    // ZOffset is floor minus lowest. A lowest point at -1.6 below a floor of 0
                    // moves every vertex up by 1.6.
                    result.ZOffset = floor - lowest;
                    Vector33 shifted = mesh.TransformPoint(mesh.GetVertices()[i]) + new Vector33(0f, 0f, result.ZOffset);
                    mesh.GetVertices()[i] = mesh.TransformNormalRef(ref shifted);
                }
            }
            // Normals and derived mesh data are rebuilt, and both boxes are recomputed by
            // ResetDisplay.
            mesh.RecalcTriangleNormals();
            mesh.Process();
            ResetDisplay();
            return result;
        }

        /// <summary>
        /// Undoes ComputeLayout on the first mesh. It removes the shift first, then writes back the
        /// recorded vertices. Those vertices were stored before both the lift and the shift, so
        /// they return to their original local coordinates, while all others only lose the shift.
        /// </summary>
        public void ApplyLayout(SupportItem item)
        {
            MeshModel mesh = GetMeshes().First();
            if (item.ZOffset != 0f)
            {
                for (int i = 0; i < mesh.GetVertices().Length; i++)
                {
                    Vector33 shifted = mesh.TransformPoint(mesh.GetVertices()[i]) + new Vector33(0f, 0f, -item.ZOffset);
                    mesh.GetVertices()[i] = mesh.TransformNormalRef(ref shifted);
                }
            }
            foreach (IndexedVertex vertex in item.MovedVertices)
            {
                mesh.GetVertices()[vertex.Index].X = vertex.X;
                mesh.GetVertices()[vertex.Index].Y = vertex.Y;
                mesh.GetVertices()[vertex.Index].Z = vertex.Z;
            }
            mesh.EnsureAdjacency();
            mesh.RecalcTriangleNormals();
            mesh.Process();
            ResetDisplay();
        }

        /// <summary>
        /// Returns the mesh-local index for the first own mesh that claims the pick id, or -1 if
        /// none does. Children are not searched.
        /// </summary>
        public int FindShapeIndex(uint id)
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                if (!mesh.HasPick(id))
                    continue;
                return mesh.ToLocalIndex(id);
            }
            return -1;
        }

        /// <summary>
        /// False without supports. Otherwise true if any support object has the pick id or any
        /// support operation contains it.
        /// </summary>
        public bool HasAttachedTarget(uint id)
        {
            if (supports == null)
                return false;
            if (supports.GetObjects().Count(node => node.HasPick(id)) > 0)
                return true;
            if (supports.GetOperations().Count(item => item.ContainsFlag(id)) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// For the own mesh that claims the id: while the mesh is updating, it returns transformed
        /// corners without index data. With withIndices set, it returns transformed corners plus
        /// edge and vertex indices. Otherwise it returns untransformed local corners. Null means no
        /// mesh matched.
        /// </summary>
        public Triangle6 FindPointById(uint id, bool withIndices)
        {
            foreach (MeshModel mesh in GetMeshes())
            {
                if (!mesh.HasPick(id))
                    continue;
                int index = mesh.ToLocalIndex(id);
                if (mesh.IsUpdating())
                {
                    return new Triangle6(mesh.TransformPoint(mesh.GetTriangleVertex(index, 0)), mesh.TransformPoint(mesh.GetTriangleVertex(index, 1)), mesh.TransformPoint(mesh.GetTriangleVertex(index, 2)), SKColors.Gray, Id, index);
                }
                if (withIndices)
                {
                    Triangle6 triangle = new Triangle6(mesh.TransformPoint(mesh.GetTriangleVertex(index, 0)), mesh.TransformPoint(mesh.GetTriangleVertex(index, 1)), mesh.TransformPoint(mesh.GetTriangleVertex(index, 2)), SKColors.Gray, Id, index);
                    triangle.FirstIndex = mesh.GetTriangles()[index].EdgeIndices[0];
                    triangle.SecondIndex = mesh.GetTriangles()[index].EdgeIndices[1];
                    triangle.ThirdIndex = mesh.GetTriangles()[index].EdgeIndices[2];
                    triangle.FourthIndex = mesh.GetTriangles()[index].VertexIndices[0];
                    triangle.FifthIndex = mesh.GetTriangles()[index].VertexIndices[1];
                    triangle.SixthIndex = mesh.GetTriangles()[index].VertexIndices[2];
                    return triangle;
                }
                return new Triangle6(mesh.GetTriangleVertex(index, 0), mesh.GetTriangleVertex(index, 1), mesh.GetTriangleVertex(index, 2), SKColors.Gray, Id, index);
            }
            return null;
        }

        /// <summary>
        /// Appends a blank line, the name centered in 60 dashes, and height and depth lines,
        /// followed by the marks summary of the first mesh or a looked-up placeholder. Overlay
        /// issue lines are added only in the Default layer with a non-empty overlay, and a
        /// looked-up closing line appears when no issue was flagged.
        /// </summary>
        public void AppendReportLines(List<string> lines)
        {
            lines.Add(string.Empty);
            lines.Add(StringUtil.PadCenter(Name, 60, '-'));
            lines.Add(EncodedStringTable.LookupString(-2032604865) + Name);
            lines.Add(EncodedStringTable.LookupString(-2032604916) + GetSourceHeight().ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032604925));
            lines.Add(EncodedStringTable.LookupString(-2032604907) + GetInkjetHeight().ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032604925));
            lines.Add(EncodedStringTable.LookupString(-2032604804) + GetSourceDepth().ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032653073));
            lines.Add(string.Empty);
            lines.Add(EncodedStringTable.LookupString(-2032604852));
            if (GetMeshes().Count > 0 && GetMeshes()[0].HasMarks())
                lines.Add(GetMeshes()[0].BuildSummary(false));
            else
                lines.Add(EncodedStringTable.LookupString(-2032604848));
            lines.Add(EncodedStringTable.LookupString(-2032604746));
            bool hasIssues = false;
            if (GetAlignment() == DisplayLayer.Default)
            {
                if (overlay != null && !overlay.IsEmpty)
                {
                    int firstCount = overlay.GetFirstIssueCount();
                    if (firstCount > 0)
                    {
                        lines.Add(EncodedStringTable.LookupString(-2032504616) + firstCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2032495304());
                        hasIssues = true;
                    }
                    int secondCount = overlay.GetSecondIssueCount();
                    if (secondCount > 0)
                    {
                        lines.Add(EncodedStringTable.LookupString(-2032504616) + secondCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText237());
                        hasIssues = true;
                    }
                    int thirdCount = overlay.GetThirdIssueCount();
                    if (thirdCount > 0)
                    {
                        lines.Add(EncodedStringTable.LookupString(-2032504616) + thirdCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText274());
                    }
                    if (overlay.HasGeneralIssue())
                    {
                        lines.Add(EncodedStringTable.LookupString(-2032504616) + LocalizedStrings.ResourceText005());
                        hasIssues = true;
                    }
                }
            }
            if (!hasIssues)
                lines.Add(EncodedStringTable.LookupString(-2032604779));
        }

        /// <summary>
        /// Collects the first mesh of each SupportRaft or SupportPad child that has meshes, in
        /// child order.
        /// </summary>
        public IEnumerable<MeshModel> GetFirstShapes()
        {
            List<MeshModel> shapes = new List<MeshModel>();
            foreach (AttachedObjectGroup child in GetChildren().Where(child => child is SupportRaft || child is SupportPad))
            {
                if (child.GetMeshes().Count > 0)
                    shapes.Add(child.GetMeshes().First());
            }
            return shapes;
        }

        public IEnumerable<MeshModel> GetOwnMeshes()
        {
            return GetMeshes();
        }

        /// <summary>
        /// Skips children that are IsSpecialKind, and SupportRaft and SupportFeetConnector too when
        /// excludeSupportBase is set. A lattice contributes the meshes from CreateRenderGroups
        /// instead of its stored meshes.
        /// </summary>
        public IEnumerable<MeshModel> GetChildMeshes(bool excludeSupportBase = false)
        {
            List<MeshModel> meshes = new List<MeshModel>();
            foreach (AttachedObjectGroup child in GetChildren().Where(child => !child.IsSpecialKind()))
            {
                // The && binds first, so this reads as not excluding, or neither a raft nor a feet
                // connector.
                if (!excludeSupportBase || !(child is SupportRaft) && !(child is SupportFeetConnector))
                {
                    SupportLattice lattice = child as SupportLattice;
                    if (lattice != null)
                        meshes.AddRange(lattice.CreateRenderGroups());
                    else
                        meshes.AddRange(child.GetMeshes());
                }
            }
            return meshes;
        }

        /// <summary>
        /// Returns the children for which IsSpecialKind is true, which is the opposite filter to
        /// GetChildMeshes. A null child list gives an empty result.
        /// </summary>
        public IEnumerable<AttachedObjectGroup> GetEnabledChildren()
        {
            List<AttachedObjectGroup> result = new List<AttachedObjectGroup>();
            if (GetChildren() == null)
                return result;
            foreach (AttachedObjectGroup child in GetChildren().Where(child => child.IsSpecialKind()))
            {
                result.Add(child);
            }
            return result;
        }

        /// <summary>
        /// The last non-special child's profile id wins. Guid.Empty is returned when there is no
        /// such child.
        /// </summary>
        public Guid GetPrintProfileId()
        {
            Guid profileId = Guid.Empty;
            foreach (AttachedObjectGroup child in GetChildren())
            {
                if (child.IsSpecialKind())
                    continue;
                profileId = child.PrintProfileId;
            }
            return profileId;
        }

        /// <summary>
        /// Adds twelve values for the primary box (min, max, size and center on each axis), then
        /// twelve for the secondary box. A missing primary box is replaced by a unit box. A missing
        /// secondary box reuses whichever box was used for the first twelve.
        /// </summary>
        public override List<Expression> GetPropertyList()
        {
            List<Expression> properties = base.GetPropertyList();
            BoundingBox2 bounds = new BoundingBox2(Vector33.Zero, Vector33.One);
            if (GetPrimaryBounds() != null)
                bounds = GetPrimaryBounds();
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032604687), bounds.GetMin().X));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032604729), bounds.GetMin().Y));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032604715), bounds.GetMin().Z));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605141), bounds.GetMax().X));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605127), bounds.GetMax().Y));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605169), bounds.GetMax().Z));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605155), bounds.GetSize().X));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605076), bounds.GetSize().Y));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605085), bounds.GetSize().Z));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605070), bounds.GetCenter().X));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605117), bounds.GetCenter().Y));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605012), bounds.GetCenter().Z));
            if (GetSecondaryBounds() != null)
                bounds = GetSecondaryBounds();
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032604995), bounds.GetMin().X));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605046), bounds.GetMin().Y));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605033), bounds.GetMin().Z));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032604932), bounds.GetMax().X));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032604983), bounds.GetMax().Y));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032604970), bounds.GetMax().Z));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605405), bounds.GetSize().X));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605431), bounds.GetSize().Y));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605417), bounds.GetSize().Z));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605315), bounds.GetCenter().X));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605371), bounds.GetCenter().Y));
            properties.Add(new FloatItem(EncodedStringTable.LookupString(-2032605267), bounds.GetCenter().Z));
            return properties;
        }

        /// <summary>
        /// Worker-thread body for RebuildTriangulationAsync. It builds the same padded first-mesh
        /// tree as EnsureTriangulation and clears isBusy only after Split finishes, which releases
        /// GetTriangulation's wait.
        /// </summary>
        private void BuildTriangulation()
        {
            MeshModel mesh = GetMeshes().First();
            BoundingVolume volume = new BoundingVolume(mesh.GetBounds().GetMin() - new Vector33(0.11f), mesh.GetBounds().GetMax() + new Vector33(0.15f));
            List<int> indices = new List<int>(mesh.GetTriangles().Length);
            for (int i = 0; i < mesh.GetTriangles().Length; i++)
            {
                indices.Add(i);
            }
            SetTriangulation(new Octree(volume, indices));
            triangulation.Split(mesh, 0, null);
            SetIsBusy(false);
        }
    }
}
