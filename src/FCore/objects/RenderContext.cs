/*
 * Holds one printable model as its own meshes plus a list of child items such as supports, plates,
 * folders and groups, along with two bounding boxes, a floor height and a few display flags, and
 * saves seven of these as properties in a fixed order. Moves, scales and transforms are pushed
 * down to the own meshes and, in most methods, to every child as well. Ray picking uses an octree
 * built over the first mesh's faces, either inline or on a background task, with the tracing flag
 * making readers wait until the build ends. Rendering picks between drawing each child and drawing
 * per-colour merged working paths, depending on view and selection state. Index ranges map face
 * ids in those merged paths back to their source paths. Reports, outlines, raster contours and a
 * support-bridged footprint are also derived from the boxes and meshes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FCore.fobject;
using FCore.pelleria;
using FCore.io;
using SkiaSharp;

namespace FCore.objects
{
	[CriticalFeature(FTypes.FStl)]
	public partial class RenderContext : EditableObject, IModelProvider, IEntityProvider
	{

		#region _2_PROPERTIES_START

		/// <summary>
		/// Floor height. AdjustHeight and ShiftOrigin measure against it, and both reports show it
		/// as the floor Z coordinate.
		/// </summary>
		private float baseHeight;

		/// <summary>
		/// Mode. AppendReport only adds slice-analysis warnings when this is ItemKind3.Default.
		/// </summary>
		private ItemKind3 mode;

		/// <summary>
		/// Child items. Nearly every method iterates this list without a null check. CloneCore
		/// gives each copied child the clone as its parent.
		/// </summary>
		private List<ChildItem> children;

		/// <summary>
		/// Item1 of SplitMesh. It is used for floor height, selection-box drawing and fitting, and
		/// for report sizes while the model is inverted.
		/// </summary>
		private BoundingBox primaryBox;

		/// <summary>
		/// Item2 of SplitMesh. Callers choose it with useSecondaryBox. It gives report sizes and
		/// the XY centre for ShiftOrigin.
		/// </summary>
		private BoundingBox secondaryBox;

		/// <summary>
		/// Starts from the DisplayObjectNames config value in the named constructors.
		/// </summary>
		private bool vertical;

		/// <summary>
		/// Serialized as the last property. Its nodes and links are searched by HasConnectorWithId,
		/// and CloneCore rebinds it to the copy.
		/// </summary>
		public SupportData overlay;

		[NonSerialized]
		public Mesh mergedMesh;

		[NonSerialized]
		private List<Mesh> workingPaths;

		[NonSerialized]
		private List<IndexRange> segmentRanges;

		[NonSerialized]
		private OctreeNode tracer;

		/// <summary>
		/// True while a tracer build or weld is in progress. GetTracer polls it before reading the
		/// tracer.
		/// </summary>
		private bool tracing;

		/// <summary>
		/// Set while RebuildTracerAsync or TraceSelection welds vertices. While it is set,
		/// BuildReport returns placeholder -1 values.
		/// </summary>
		private bool inverted;

		private bool dirty;

		[NonSerialized]
		public SliceAnalysisOverlay sliceAnalysis;

		#endregion _2_PROPERTIES_END

		#region _3_CONSTRUCTORS_START
		/// <summary>
		/// When no config is available, vertical keeps its default of false.
		/// </summary>
		public RenderContext(string name)
			: base(name)
		{
			// Starts with an empty list so the many child loops work on a new object.
			SetChildren(new List<ChildItem>());
			SetMode(ItemKind3.Default);
			if (AppSettings.GetConfig() != null)
			{
				SetVertical(AppSettings.GetConfig().DisplayObjectNames);
			}
		}

		public RenderContext(string name, List<FaceMesh> meshes)
			: base(name)
		{
			SetChildren(new List<ChildItem>());
			SetVertical(AppSettings.GetConfig().DisplayObjectNames);
			SetMode(ItemKind3.Default);
			GetMeshes().AddRange(meshes);
		}

		public RenderContext(string name, FaceMesh mesh)
			: base(name)
		{
			SetChildren(new List<ChildItem>());
			SetVertical(AppSettings.GetConfig().DisplayObjectNames);
			SetMode(ItemKind3.Default);
			GetMeshes().Add(mesh);
		}

		/// <summary>
		/// Children are not assigned here. ReadModel assigns them and replaces a null list read
		/// from input with an empty one.
		/// </summary>
		public RenderContext()
		{
			SetMode(ItemKind3.Default);
			SetBaseHeight(0f);
		}

		#endregion _3_CONSTRUCTORS_END
		#region 4_GETTER/SETTER_START
		public float GetBaseHeight()
		{
			return baseHeight;
		}

		public void SetBaseHeight(float value)
		{
			baseHeight = value;
		}

		public ItemKind3 GetMode()
		{
			return mode;
		}

		public void SetMode(ItemKind3 value)
		{
			mode = value;
		}

		public List<ChildItem> GetChildren()
		{
			return children;
		}

		public void SetChildren(List<ChildItem> value)
		{
			children = value;
		}

		public BoundingBox GetPrimaryBox()
		{
			return primaryBox;
		}

		public void SetPrimaryBox(BoundingBox value)
		{
			primaryBox = value;
		}

		public BoundingBox GetSecondaryBox()
		{
			return secondaryBox;
		}

		public void SetSecondaryBox(BoundingBox value)
		{
			secondaryBox = value;
		}

		public bool IsVertical()
		{
			return vertical;
		}

		public void SetVertical(bool value)
		{
			vertical = value;
		}

		/// <summary>
		/// Equals the number of values LoadModel writes after the header. It must change together
		/// with LoadModel and ReadModel.
		/// </summary>
		public short PropertyCount
		{
			get
			{
				return 7;
			}
		}

		/// <summary>
		/// Writes the base object's fields only when not in release mode, then a header carrying
		/// PropertyCount, then seven values. ReadModel reads them back in exactly this order, so
		/// any reordering breaks loading of saved files.
		/// </summary>
		public void LoadModel(IValueSetter output)
		{
			if (!SerializationHelper.IsRelease)
			{
				base.LoadModel(output);
			}
			SerializationHelper.WriteHeader(output, PropertyCount);
			output.Assign(GetBaseHeight());
			// The mode is stored as its integer value, and ReadModel casts it back.
			output.Assign((int)GetMode());
			output.Assign<ChildItem>(GetChildren());
			output.Assign(GetPrimaryBox());
			output.Assign(GetSecondaryBox());
			output.Assign(IsVertical());
			output.Assign<SupportData>(overlay);
		}

		/// <summary>Reads what LoadModel writes, in its order (the project file's reader, GeometryBinaryReader.ReadList).</summary>
		public new void ReadModel(IValueReader input)
		{
			if (!SerializationHelper.IsRelease)
			{
				base.ReadModel(input);
			}
			// The header is consumed here but not checked against PropertyCount.
			SerializationHelper.ReadHeader(input);
			SetBaseHeight(input.ReadFloat());
			SetMode((ItemKind3)input.ReadInt());
			SetChildren(input.ReadList<ChildItem>() ?? new List<ChildItem>());
			// Both boxes are read back with the same reader call, in primary-then-secondary order,
			// matching the two Assign calls in LoadModel.
			SetPrimaryBox(input.ReadMeshSegment());
			SetSecondaryBox(input.ReadMeshSegment());
			SetVertical(input.ReadBool());
			overlay = input.ReadItem<SupportData>();
		}

		/// <summary>
		/// Blocks the calling thread, sleeping 50 ms at a time, for as long as a background build
		/// keeps tracing set. It then builds the tracer inline if none exists yet, so the first
		/// call can be slow.
		/// </summary>
		public OctreeNode GetTracer()
		{
			while (IsTracing())
			{
				Thread.Sleep(50);
			}
			if (tracer == null)
			{
				EnsureTracer();
			}
			return tracer;
		}

		public void SetTracer(OctreeNode value)
		{
			tracer = value;
		}

		public bool IsTracing()
		{
			return tracing;
		}

		public void SetTracing(bool value)
		{
			tracing = value;
		}

		public bool IsInverted()
		{
			return inverted;
		}

		public void SetInverted(bool value)
		{
			inverted = value;
		}

		public bool IsDirty()
		{
			return dirty;
		}

		public void SetDirty(bool value)
		{
			dirty = value;
		}

		/// <summary>
		/// Returns null until Initialize has merged the child meshes.
		/// </summary>
		public Mesh CurrentEntry()
		{
			return mergedMesh;
		}
		#endregion 4_GETTERSETTER_END
		#region 5_METHOD_START
		/// <summary>
		/// Recomputes both boxes from the current geometry. ResolveCollisions and ApplyPoints call
		/// it after editing vertices, and any other vertex edit needs it too, or the boxes go
		/// stale.
		/// </summary>
		public virtual void RefreshBoxes()
		{
			Tuple<BoundingBox, BoundingBox> tuple = AppHost.GetBoundsCalculator().SplitMesh(this);
			SetPrimaryBox(tuple.Item1);
			SetSecondaryBox(tuple.Item2);
		}

		/// <summary>
		/// Transforms the corners of both boxes in place instead of recomputing them from the
		/// meshes.
		/// </summary>
		public virtual void ApplyTransformToBoxes(Matrix4 transform)
		{
			GetPrimaryBox().TransformCorners(transform);
			GetSecondaryBox().TransformCorners(transform);
		}

		/// <summary>
		/// Creates the slice overlay on first use and then refreshes it on every call.
		/// </summary>
		public virtual void RenderShadow()
		{
			if (sliceAnalysis == null)
			{
				sliceAnalysis = new SliceAnalysisOverlay(this);
			}
			sliceAnalysis.Refresh(this);
		}

		public RenderContext Clone()
		{
			return (RenderContext)CloneCore();
		}

		/// <summary>
		/// Copies the scalar fields and clones both boxes. It deep-copies each child and reparents
		/// it to the copy, and clones the overlay and slice analysis bound to the copy. Tracer,
		/// tracing flag and working paths start empty, so the copy rebuilds its own.
		/// </summary>
		protected virtual object CloneCore()
		{
			RenderContext copy = (RenderContext)base.CloneCore();
			copy.SetMode(GetMode());
			copy.SetVertical(IsVertical());
			// A fresh list, so the children added below are never added to the source's list.
			copy.SetChildren(new List<ChildItem>());
			copy.overlay = null;
			copy.SetTracer(null);
			copy.SetTracing(false);
			copy.SetBaseHeight(GetBaseHeight());
			copy.SetPrimaryBox(GetPrimaryBox().Clone());
			copy.SetSecondaryBox(GetSecondaryBox().Clone());
			copy.workingPaths = null;
			copy.segmentRanges = null;
			// Each child copy gets the clone as parent, so later parent lookups from the copy do
			// not reach the original.
			foreach (ChildItem child in GetChildren())
			{
				ChildItem childCopy = child.Copy();
				childCopy.SetParent(copy);
				copy.GetChildren().Add(childCopy);
			}
			if (overlay != null)
			{
				copy.overlay = overlay.CloneFor(copy);
			}
			if (sliceAnalysis != null)
			{
				copy.sliceAnalysis = sliceAnalysis.CloneForObject(copy);
			}
			return copy;
		}

		/// <summary>
		/// Adds the persistence size of the own meshes to the recursive byte size of each child. It
		/// returns 0 when both lists are empty.
		/// </summary>
		public override long GetByteSize()
		{
			long size = 0L;
			foreach (Mesh mesh in GetMeshes())
			{
				size += mesh.GetPersistenceSize();
			}
			foreach (EditableObject child in GetChildren())
			{
				size += child.GetByteSize();
			}
			return size;
		}

		/// <summary>
		/// Updates hashes and indexes of the own meshes, then lets each child do the same.
		/// </summary>
		public override void FinalizePaths()
		{
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.UpdateHashAndIndexes();
			}
			foreach (ChildItem child in GetChildren())
			{
				child.FinalizePaths();
			}
		}

		/// <summary>
		/// Gives every own mesh a new gumball flag set, then has children reset theirs.
		/// </summary>
		public override void ResetStyles()
		{
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.Gumball = new GumballFlags(true, true, false, false);
			}
			foreach (ChildItem child in GetChildren())
			{
				child.ResetStyles();
			}
		}

		/// <summary>
		/// Searches only the children's meshes, not the own meshes or the working paths, and stops
		/// at the first match.
		/// </summary>
		public bool HasChildWithId(uint id)
		{
			foreach (ChildItem child in GetChildren())
			{
				foreach (Mesh mesh in child.GetMeshes())
				{
					if (mesh.MatchesIndex(id))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false until RebuildWorkingPaths has built the merged meshes.
		/// </summary>
		public bool HasWorkingPathWithId(uint id)
		{
			if (workingPaths == null)
			{
				return false;
			}
			foreach (Mesh path in workingPaths)
			{
				if (path.MatchesIndex(id))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Maps a face id from a merged working path back through the first range that contains it.
		/// It returns 0 when the ranges are not built or no range matches, so 0 also means "not
		/// found".
		/// </summary>
		public uint FindSegmentValue(uint id)
		{
			if (segmentRanges == null)
			{
				return 0u;
			}
			IndexRange range = segmentRanges.FirstOrDefault((IndexRange entry) => entry.Contains(id));
			if (range == null)
			{
				return 0u;
			}
			return range.Translate(id);
		}

		/// <summary>
		/// Same search as HasChildWithId, but it returns the matching child mesh, or null.
		/// </summary>
		public Mesh FindPathById(uint id)
		{
			foreach (ChildItem child in GetChildren())
			{
				foreach (Mesh mesh in child.GetMeshes())
				{
					if (mesh.MatchesIndex(id))
					{
						return mesh;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Matches on mesh keys rather than references, so a different instance with an equal key
		/// still finds its child.
		/// </summary>
		public ChildItem FindChildByPath(Mesh path)
		{
			if (path == null)
			{
				return null;
			}
			foreach (ChildItem child in GetChildren())
			{
				foreach (Mesh mesh in child.GetMeshes())
				{
					if (mesh.GetKey().Equals(path.GetKey()))
					{
						return child;
					}
				}
			}
			return null;
		}

		public Vector3? GetNearestPoint(Ray ray)
		{
			Entity? hit = FindNearestSample(ray);
			if (!hit.HasValue)
			{
				return null;
			}
			return hit.Value.GetHitPoint();
		}

		/// <summary>
		/// Casts the ray through the tracer against the first mesh only. Of all hits it picks the
		/// one whose centre projects closest to the ray origin along the ray. For example, centres
		/// projecting 7 and 3 units along give the second hit. With strict less-than, ties keep the
		/// earlier hit.
		/// </summary>
		public Entity? FindNearestSample(Ray ray)
		{
			// GetTracer may wait for a background build and may build the tree inline.
			if (GetTracer() == null)
			{
				return null;
			}
			float bestDistance = float.MaxValue;
			Entity nearest = default(Entity);
			List<Entity> hits = GetTracer().CastRay(ray, GetMeshes().First());
			if (hits == null)
			{
				return null;
			}
			if (hits.Count == 0)
			{
				return null;
			}
			foreach (Entity hit in hits)
			{
				float distance = (ray.ClosestPoint(hit.GetCenter()) - ray.Origin).Length();
				if (distance < bestDistance)
				{
					bestDistance = distance;
					nearest = hit;
				}
			}
			return nearest;
		}

		/// <summary>
		/// With includeChildren false, only the own meshes are checked.
		/// </summary>
		public bool AreAllPathsReady(bool includeChildren)
		{
			foreach (Mesh mesh in GetMeshes())
			{
				if (!mesh.IsReady())
				{
					return false;
				}
			}
			if (includeChildren)
			{
				foreach (ChildItem child in GetChildren())
				{
					if (!child.IsReady())
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Runs only when some own mesh or child is not ready, and only the children are filtered.
		/// A ready child is kept. A not-ready child keeps its ready meshes only when they are more
		/// than half, using integer halving. For example, 3 ready of 5 gives 3 &gt; 2, so the child
		/// is kept and 2 paths are removed, while 2 ready of 4 gives 2 &gt; 2 false, so the child
		/// is dropped. The method returns a formatted summary, or an empty string when nothing
		/// needed filtering.
		/// </summary>
		public string OptimizePaths()
		{
			if (!AreAllPathsReady(true))
			{
				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				int removedPaths = 0;
				int droppedChildren = 0;
				List<ChildItem> keptChildren = new List<ChildItem>();
				foreach (ChildItem child in GetChildren())
				{
					if (child.IsReady())
					{
						keptChildren.Add(child);
					}
					else
					{
						List<Mesh> readyPaths = new List<Mesh>();
						foreach (Mesh mesh in child.GetMeshes())
						{
							if (mesh.IsReady())
							{
								readyPaths.Add(mesh);
							}
						}
						if (readyPaths.Count > child.GetMeshes().Count / 2)
						{
							removedPaths += child.GetMeshes().Count - readyPaths.Count;
							child.SetMeshes(readyPaths);
							keptChildren.Add(child);
						}
						else
						{
							droppedChildren++;
						}
					}
				}
				// The kept children replace the old list, so dropped children are removed but not
				// disposed here.
				SetChildren(keptChildren);
				stopwatch.Stop();
				return string.Format(ResourceStrings.GetString(1582397322), droppedChildren, removedPaths, Name, stopwatch.ElapsedMilliseconds);
			}
			return string.Empty;
		}

		/// <summary>
		/// Does nothing when a tracer exists. Otherwise it builds one over every face index of the
		/// first mesh, with the box widened by 0.11 below its minimum and 0.15 above its maximum,
		/// and splits it from depth 0.
		/// </summary>
		public void EnsureTracer()
		{
			if (tracer == null)
			{
				Mesh mesh = GetMeshes().First();
				BoundingBox2 bounds = new BoundingBox2(mesh.GetBounds().GetMin() - new Vector3(0.11f), mesh.GetBounds().GetMax() + new Vector3(0.15f));
				List<int> faceIndices = new List<int>();
				for (int faceIndex = 0; faceIndex < mesh.GetFaces().Length; faceIndex++)
				{
					faceIndices.Add(faceIndex);
				}
				tracer = new OctreeNode(bounds, faceIndices);
				tracer.Split(mesh, 0, null);
			}
		}

		/// <summary>
		/// Async void, so callers cannot await it. It returns at once when a tracer exists or there
		/// are no meshes.
		/// </summary>
		public async void RebuildTracerDefaultAsync()
		{
			if (tracer != null || GetMeshes().Count <= 0)
			{
				return;
			}
			// Tracing is set before the work is queued, so GetTracer waits instead of building a
			// second tree inline.
			SetTracing(true);
			await Task.Run(() =>
			{
				Mesh mesh = GetMeshes().First();
				BoundingBox2 bounds = new BoundingBox2(mesh.GetBounds().GetMin() - new Vector3(0.11f), mesh.GetBounds().GetMax() + new Vector3(0.15f));
				List<int> faceIndices = new List<int>(mesh.GetFaces().Length);
				for (int faceIndex = 0; faceIndex < mesh.GetFaces().Length; faceIndex++)
				{
					faceIndices.Add(faceIndex);
				}
				// The node is published before Split runs. Readers still wait, because tracing
				// stays true until the split finishes.
				SetTracer(new OctreeNode(bounds, faceIndices));
				tracer.Split(mesh, 0, null);
				SetTracing(false);
			});
		}

		/// <summary>
		/// Welds the first mesh's vertices and assigns neighbours on a worker thread, then builds
		/// the tracer through EnsureTracer. That step only builds when no tracer is set, so an
		/// existing tree is kept. After the await it invalidates the app view and publishes a
		/// selection event for this object.
		/// </summary>
		public async void RebuildTracerAsync(Vector3[] points)
		{
			if (GetMeshes().Count == 0)
			{
				return;
			}
			// Set before the task is queued (as RebuildTracerDefaultAsync does), so a caller waiting on them never starts before the weld.
			SetInverted(true);
			SetTracing(true);
			await Task.Run(() =>
			{
				// The first mesh is cast to FaceMesh, so it must be one.
				FaceMesh mesh = (FaceMesh)GetMeshes().First();
				mesh.SetProcessing(true);
				mesh.WeldVertices(points, 30, 30, false, ModelImporter.CreateVertexComparer());
				mesh.AssignNeighbors(60, 35, false);
				SetInverted(false);
				mesh.SetProcessing(false);
				EnsureTracer();
				SetTracing(false);
			});
			AppSettings.Invalidate();
			EventBus.GetInstance().Publish<ObjectSelectionEventArgs>(new ObjectSelectionEventArgs(this));
		}

		/// <summary>
		/// Does the same weld and neighbour pass as RebuildTracerAsync, but on the calling thread.
		/// It always builds a fresh tree that replaces any existing one, and only publishes it
		/// after Split completes.
		/// </summary>
		public void TraceSelection(Vector3[] points)
		{
			SetInverted(true);
			SetTracing(true);
			FaceMesh faceMesh = (FaceMesh)GetMeshes().First();
			faceMesh.SetProcessing(true);
			faceMesh.WeldVertices(points, 30, 30, false, ModelImporter.CreateVertexComparer());
			faceMesh.AssignNeighbors(60, 35, false);
			SetInverted(false);
			faceMesh.SetProcessing(false);
			if (GetMeshes().Count > 0)
			{
				Mesh mesh = GetMeshes().First();
				BoundingBox2 bounds = new BoundingBox2(mesh.GetBounds().GetMin() - new Vector3(0.11f), mesh.GetBounds().GetMax() + new Vector3(0.15f));
				List<int> faceIndices = new List<int>(mesh.GetFaces().Length);
				for (int faceIndex = 0; faceIndex < mesh.GetFaces().Length; faceIndex++)
				{
					faceIndices.Add(faceIndex);
				}
				OctreeNode node = new OctreeNode(bounds, faceIndices);
				node.Split(mesh, 0, null);
				// Tracing is cleared just before the new node is stored.
				SetTracing(false);
				SetTracer(node);
			}
		}

		/// <summary>
		/// Clears the tracer first so that EnsureTracer or the async rebuild, both of which skip
		/// when a tracer exists, actually rebuild it.
		/// </summary>
		public void ResetTracer(bool runAsync)
		{
			SetTracer(null);
			if (!runAsync)
			{
				EnsureTracer();
				return;
			}
			RebuildTracerDefaultAsync();
		}

		/// <summary>
		/// Affects the own meshes only, not the children's meshes.
		/// </summary>
		public void SetPathsOpacity(float opacity)
		{
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.SetOpacity(opacity);
			}
		}

		/// <summary>
		/// Returns early when hidden. It also returns early with only a bounding box while
		/// translating with no selected child (if box-while-drag is on) and while the camera moves
		/// (if box-while-rotate is on). In the AttributeIcon style, children are drawn first and
		/// the own meshes at half opacity. Otherwise the meshes are drawn opaque and then the
		/// children.
		/// </summary>
		public override void Render()
		{
			if (!IsVisible)
			{
				return;
			}
			if (AppSettings.GetConfig().BoundingBoxDuringDrag && AppSettings.View.TranslateMode)
			{
				if (GetChildren().Count((ChildItem child) => child.IsSelected()) == 0)
				{
					DrawSelectionBox();
					return;
				}
			}
			if (AppSettings.GetConfig().BoundingBoxDuringRotatePanZoom && AppHost.GetViewport() != null && AppHost.GetViewport().Camera.IsMoving())
			{
				DrawSelectionBox();
				return;
			}
			if (AppSettings.Style == ViewStyle.AttributeIcon)
			{
				DrawByState();
			}
			foreach (Mesh mesh in GetMeshes())
			{
				if (AppSettings.Style == ViewStyle.AttributeIcon)
				{
					mesh.SetOpacity(0.5f);
				}
				else
				{
					mesh.SetOpacity(1f);
				}
				// Blend mode 1 is used while the critical-area option is on. It is reset to 0
				// after each mesh and after the children, so it never carries over to other
				// objects.
				if (AppSettings.GetConfig().DrawCriticalArea)
				{
					AppHost.GetDrawCommandSink().SetBlendMode(1);
				}
				// In AttributeIcon style the mesh is skipped while dragging unless the app reports
				// idle.
				if (AppSettings.Style != ViewStyle.AttributeIcon || !AppSettings.IsDragging || AppSettings.IsIdle())
				{
					mesh.Render(sliceAnalysis?.GetPreviewSettings(), sliceAnalysis?.GetPreviewMesh());
				}
				AppHost.GetDrawCommandSink().SetBlendMode(0);
			}
			if (AppSettings.Style != ViewStyle.AttributeIcon)
			{
				if (AppSettings.GetConfig().DrawCriticalArea)
				{
					AppHost.GetDrawCommandSink().SetBlendMode(1);
				}
				DrawByState();
				AppHost.GetDrawCommandSink().SetBlendMode(0);
			}
			// The slice overlay is drawn only when no drag, rotation or translate mode is active.
			if (!AppSettings.IsDragging && !AppSettings.IsRotating && !AppSettings.View.TranslateMode)
			{
				sliceAnalysis?.Draw(this);
			}
		}

		/// <summary>
		/// Chooses between drawing the merged working paths (ApplyWorkingStyle) and drawing each
		/// non-auxiliary child (ApplyToChildren(false)), based on selection mode, camera movement,
		/// translate state, dragging and whether any child is selected. Past the early returns, it
		/// ends by drawing the auxiliary children.
		/// </summary>
		public void DrawByState()
		{
			if (AppSettings.IsIdle() && !AppSettings.InfoPanel.IsShown())
			{
				return;
			}
			if (AppSettings.IsAnyTransforming())
			{
				return;
			}
			int selectedCount = GetChildren().Count((ChildItem child) => child.IsSelected());
			// A non-default selection mode draws children one by one, so individual children can
			// be picked.
			if (AppSettings.SelectionMode != SelectionMode.Default)
			{
				ApplyToChildren(false);
			}
			else if (AppHost.GetViewport().Camera.IsMoving())
			{
				ApplyWorkingStyle();
			}
			else if (AppSettings.View.TranslateMode)
			{
				if (selectedCount == 0 && !IsSelected())
				{
					ApplyWorkingStyle();
				}
				else if (IsSelected())
				{
					if (AppSettings.View.TranslateXMode || AppSettings.View.TranslateXNegativeMode || AppSettings.View.TranslateYMode)
					{
						ApplyWorkingStyle();
					}
					else
					{
						ApplyToChildren(false);
					}
				}
				else
				{
					ApplyToChildren(false);
				}
			}
			else if (AppSettings.IsDragging)
			{
				ApplyWorkingStyle();
			}
			else if (selectedCount > 0)
			{
				ApplyToChildren(false);
			}
			else
			{
				ApplyWorkingStyle();
			}
			// File, base-plate, folder and group children are drawn on every path that reaches
			// this point.
			ApplyToChildren(true);
		}

		/// <summary>
		/// Draws the primary box in dark grey. When this object is selected in translate mode with
		/// a transform box, it also draws the box moved by the pending transform in black.
		/// </summary>
		public void DrawSelectionBox()
		{
			GetPrimaryBox().Draw(SKColors.DarkGray);
			if (!AppSettings.View.TranslateMode)
			{
				return;
			}
			if (!IsSelected())
			{
				return;
			}
			if (AppSettings.View.HasTransformBox())
			{
				// The corners are changed in place, so the inverse transform right after drawing
				// puts the box back where it was.
				GetPrimaryBox().TransformCorners(AppSettings.View.TransformMatrix);
				GetPrimaryBox().Draw(SKColors.Black);
				GetPrimaryBox().TransformCorners(AppSettings.View.TransformMatrix.Inverted());
			}
		}

		/// <summary>
		/// Updates render state for the own meshes except in AttributeIcon style. After the same
		/// idle and panel check as DrawByState, it updates the working paths (only when they exist
		/// and the selection mode is default) and the children.
		/// </summary>
		public override void UpdateRenderState()
		{
			if (!IsVisible)
			{
				return;
			}
			if (AppSettings.Style != ViewStyle.AttributeIcon)
			{
				GetMeshes().ForEach((Mesh mesh) => mesh.UpdateRenderState());
			}
			if (AppSettings.IsIdle() && !AppSettings.InfoPanel.IsShown())
			{
				return;
			}
			if (workingPaths == null)
			{
				return;
			}
			if (AppSettings.SelectionMode == SelectionMode.Default)
			{
				workingPaths.ForEach((Mesh path) => path.UpdateRenderState());
			}
			// The four auxiliary child types are always updated. Other children are updated only
			// outside the default selection mode, which is when DrawByState draws them one by one.
			foreach (ChildItem child in GetChildren())
			{
				if (child is FileItem)
				{
					child.UpdateRenderState();
				}
				else if (child is SupportBasePlate)
				{
					child.UpdateRenderState();
				}
				else if (child is FolderItem)
				{
					child.UpdateRenderState();
				}
				else if (child is NodeGroup)
				{
					child.UpdateRenderState();
				}
				else if (AppSettings.SelectionMode != SelectionMode.Default)
				{
					child.UpdateRenderState();
				}
			}
		}

		/// <summary>
		/// Gives this object a new id and points every linked copy that referenced the old id at
		/// the new one. It then gives each own and child mesh a detached parent, a fresh id and a
		/// hash derived from that id. Children get new ids too, and buffering is cleared so buffers
		/// are rebuilt.
		/// </summary>
		public void RegenerateIds(List<FLinkedCopy> linkedCopies)
		{
			Guid oldId = Id;
			Id = Guid.NewGuid();
			if (linkedCopies != null)
			{
				foreach (FLinkedCopy linkedCopy in linkedCopies.Where((FLinkedCopy copy) => copy.GetLinkedId().Equals(oldId)))
				{
					linkedCopy.SetLinkedId(Id);
				}
			}
			SetBuffered(false);
			overlay?.RegenerateIds();
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.DetachParent();
				mesh.SetId(Guid.NewGuid());
				mesh.SetHash(AppSettings.GenerateHash(mesh.GetId()));
			}
			foreach (ChildItem child in GetChildren())
			{
				child.Id = Guid.NewGuid();
				child.SetBuffered(false);
				foreach (Mesh mesh in child.GetMeshes())
				{
					mesh.DetachParent();
					mesh.SetId(Guid.NewGuid());
					mesh.SetHash(AppSettings.GenerateHash(mesh.GetId()));
				}
			}
		}

		/// <summary>
		/// With history true, it returns a batch recording the children and leaves the list
		/// untouched. If omitConnectors is also true, file, property-block, empty-property-list and
		/// folder children are skipped. With history false, it disposes and clears all children and
		/// returns null.
		/// </summary>
		public SupportBatch ExtractChildren(bool history, bool omitConnectors)
		{
			if (history)
			{
				SupportBatch batch = new SupportBatch();
				foreach (ChildItem child in GetChildren())
				{
					bool isAuxiliary = child is FileItem || child is PropertyBlock || child is EmptyPropertyList || child is FolderItem;
					if (!(isAuxiliary && omitConnectors))
					{
						batch.Add(new ChildRecord(this, child));
					}
				}
				return batch;
			}
			foreach (ChildItem child in GetChildren())
			{
				child.DisposeResources();
			}
			GetChildren().Clear();
			return null;
		}

		/// <summary>
		/// Disposes children, releases the working paths and disposes the overlays, then lets the
		/// base class release its part.
		/// </summary>
		public override void DisposeResources()
		{
			foreach (ChildItem child in GetChildren())
			{
				child.DisposeResources();
			}
			ClearWorkingPaths();
			sliceAnalysis?.Dispose();
			overlay?.Dispose();
			base.DisposeResources();
		}

		/// <summary>
		/// Releases all own and child meshes to the cache and clears the own mesh list. The
		/// children list itself is left in place.
		/// </summary>
		public override void ReleaseAll()
		{
			foreach (ChildItem child in GetChildren())
			{
				foreach (Mesh mesh in child.GetMeshes())
				{
					MeshCache.Release(mesh);
				}
			}
			foreach (Mesh mesh in GetMeshes())
			{
				MeshCache.Release(mesh);
			}
			ClearWorkingPaths();
			sliceAnalysis?.Dispose();
			overlay?.Dispose();
			GetMeshes().Clear();
		}

		public void ResetPathStates()
		{
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.ResetState();
			}
			foreach (ChildItem child in GetChildren())
			{
				foreach (Mesh mesh in child.GetMeshes())
				{
					mesh.ResetState();
				}
			}
		}

		/// <summary>
		/// Returns true as soon as any child is not a FileItem. ShiftOrigin uses it to keep Z
		/// unchanged.
		/// </summary>
		public bool HasNonGroupChildren()
		{
			foreach (ChildItem child in GetChildren())
			{
				if (!(child is FileItem))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same mesh translation as Translate. The two differ only in which child method they call.
		/// </summary>
		public override void Move(float x, float y, float z)
		{
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.Translate(x, y, z);
			}
			foreach (ChildItem child in GetChildren())
			{
				child.Move(x, y, z);
			}
		}

		public override void Translate(float x, float y, float z)
		{
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.Translate(x, y, z);
			}
			foreach (ChildItem child in GetChildren())
			{
				child.Translate(x, y, z);
			}
		}

		/// <summary>
		/// Offsets by (base height + h) minus the current primary-box floor. For example, base 0, h
		/// 2 and floor 5 give an offset of -3, which brings the floor to 2.
		/// </summary>
		public void AdjustHeight(float h)
		{
			OffsetBy(0f, 0f, GetBaseHeight() + h - GetPrimaryBox().GetMin().Height);
		}

		/// <summary>
		/// Undoes each own mesh's rotation by applying the inverse of its rotation matrix. Children
		/// are not touched.
		/// </summary>
		public void ResetOrientation()
		{
			foreach (Mesh mesh in GetMeshes())
			{
				Matrix4 rotation = mesh.GetRotationMatrix(false);
				mesh.ApplyTransform(rotation.Inverted());
			}
		}

		public override void ApplyTransform(float x, float y, float z, Vector3 angles)
		{
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.ApplyTransform(x, y, z, angles, false);
			}
			foreach (ChildItem child in GetChildren())
			{
				child.ApplyTransform(x, y, z, angles);
			}
		}

		/// <summary>
		/// Applies the matrix to own meshes and directly to each child's meshes, bypassing the
		/// children's own transform methods.
		/// </summary>
		public void ApplyBrushToAll(Matrix4 transform)
		{
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.ApplyTransform(transform);
			}
			foreach (ChildItem child in GetChildren())
			{
				foreach (Mesh mesh in child.GetMeshes())
				{
					mesh.ApplyTransform(transform);
				}
			}
		}

		public override void ApplyTransform(Vector3 pivot, Vector3 from, Vector3 to)
		{
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.ApplyTransform(pivot, from, to, false);
			}
			foreach (ChildItem child in GetChildren())
			{
				child.ApplyTransform(pivot, from, to);
			}
		}

		/// <summary>
		/// Scales meshes and children about the pivot and returns the pivot unchanged.
		/// </summary>
		public override Vector3 Transform(float x, float y, float z, Vector3 pivot)
		{
			foreach (Mesh mesh in GetMeshes())
			{
				mesh.Scale(x, y, z, pivot);
			}
			foreach (ChildItem child in GetChildren())
			{
				child.Transform(x, y, z, pivot);
			}
			return pivot;
		}

		/// <summary>
		/// Only the children receive the matrix. The own meshes stay as they are.
		/// </summary>
		public override void ApplyMatrix(Matrix4 matrix, bool inLocalSpace)
		{
			foreach (ChildItem child in GetChildren())
			{
				child.ApplyMatrix(matrix, inLocalSpace);
			}
		}

		/// <summary>
		/// Scales the model uniformly so the chosen box fits the build volume shrunk for copies and
		/// margins, and optionally moves it so its XY centre is at the origin and its floor at
		/// zero.
		/// </summary>
		public virtual void FitToView(float margin, bool recenter, int copies, bool useSecondaryBox)
		{
			Vector3 volume = AppSettings.GetMachine().GetBuildVolume();
			// For each doubling of i below copies, the larger horizontal axis is halved. For
			// example, a 200x100 volume with 3 copies goes to X 100 at i=1, then, since X is not
			// larger, to Y 50 at i=2.
			for (int i = 1; i < copies; i *= 2)
			{
				if (volume.X > volume.Y)
				{
					volume.X = volume.X / 2f;
				}
				else
				{
					volume.Y = volume.Y / 2f;
				}
			}
			// The margin is taken off both sides of every axis, including height.
			volume.X -= 2f * margin;
			volume.Y -= 2f * margin;
			volume.Height -= 2f * margin;
			Vector3 size = GetPrimaryBox().Size();
			Vector3 center = GetPrimaryBox().Center();
			float minZ = GetPrimaryBox().GetMin().Height;
			if (useSecondaryBox)
			{
				size = GetSecondaryBox().Size();
				center = GetSecondaryBox().Center();
				minZ = GetSecondaryBox().GetMin().Height;
			}
			float scaleX = volume.X / size.X;
			float scaleY = volume.Y / size.Y;
			float scaleZ = volume.Height / size.Height;
			// The smallest ratio wins, so every axis fits. A box of zero size on some axis gives
			// an infinite ratio there.
			float factor = Math.Min(scaleX, Math.Min(scaleY, scaleZ));
			ScaleAroundPoint(factor, factor, factor, center);
			if (recenter)
			{
				// The floor height after scaling about the centre is computed from the pre-scale
				// values rather than read from the box.
				float z = Vector3.Rotate(new Vector3(0f, 0f, minZ), MatrixFactory.CreateScale(factor, factor, factor, center)).Height;
				OffsetBy(-center.X, -center.Y, -z);
			}
		}

		/// <summary>
		/// Appends a record for every child, with no type filter, creating the batch when null is
		/// passed.
		/// </summary>
		public SupportBatch ExtractChildrenTo(SupportBatch batch)
		{
			if (batch == null)
			{
				batch = new SupportBatch();
			}
			foreach (ChildItem child in GetChildren())
			{
				batch.Add(new ChildRecord(this, child));
			}
			return batch;
		}

		/// <summary>
		/// Adds the GetVolume of each own mesh to each child's GetTotalWidth. BuildReport reads the
		/// volume through GetTotalSize instead.
		/// </summary>
		public override float GetTotalWidth()
		{
			float total = 0f;
			foreach (Mesh mesh in GetMeshes())
			{
				total += mesh.GetVolume();
			}
			foreach (ChildItem child in GetChildren())
			{
				total += child.GetTotalWidth();
			}
			return total;
		}

		/// <summary>
		/// For an inkjet machine it reads the first mesh's inkjet size. Otherwise it sums the
		/// children's GetTotalWidth. BuildReport and AppendReport report it as support volume.
		/// </summary>
		public float GetInkjetSize()
		{
			float total = 0f;
			if (AppSettings.GetMachine().Type == MachineType.Inkjet)
			{
				total = GetMeshes().First().GetInkjetSize();
			}
			else
			{
				foreach (ChildItem child in GetChildren())
				{
					total += child.GetTotalWidth();
				}
			}
			return total;
		}

		/// <summary>
		/// Sums the surface areas of own meshes plus the children's totals. BuildReport uses it as
		/// surface in mm².
		/// </summary>
		public override float GetTotalHeight()
		{
			float total = 0f;
			foreach (Mesh mesh in GetMeshes())
			{
				total += mesh.GetSurfaceArea();
			}
			foreach (ChildItem child in GetChildren())
			{
				total += child.GetTotalHeight();
			}
			return total;
		}

		/// <summary>
		/// Projects the first mesh's transformed vertices onto XY and returns their convex hull.
		/// </summary>
		public List<Vector2> GetOutlinePoints()
		{
			Vector3[] outline = GetMeshes().First().GetTransformedVertices();
			List<Vector2> points = outline.Select((Vector3 point) => point.Xy()).ToList();
			ProgressReporter.Report(0, 100, ResourceStrings.GetString(1582395402) + Name);
			return PointSetUtil.ConvexHull(points);
		}

		/// <summary>
		/// The width includes the border on both sides, and the pixel size comes from the X span.
		/// For example, width 110 and border 5 give 100 inner pixels. A box 50 wide and 20 deep
		/// then gives 0.5 units per pixel, 40 inner rows and a 110x50 image. The camera sits above
		/// the box centre looking down, covering the X span plus both borders, and draws the model
		/// white on black.
		/// </summary>
		public byte[] RenderBitmap(int width, int border, bool useSecondaryBox, bool applyRaft)
		{
			BoundingBox box = useSecondaryBox ? GetSecondaryBox() : GetPrimaryBox();
			float minX = box.GetMin().X;
			float maxX = box.GetMax().X;
			float minY = box.GetMin().Y;
			float maxY = box.GetMax().Y;
			int innerWidth = width - 2 * border;
			float pixelSize = (maxX - minX) / innerWidth;
			int innerHeight = (int)((maxY - minY) / (maxX - minX) * innerWidth);
			float borderSize = pixelSize * border;
			Rasterizer rasterizer = new Rasterizer(innerWidth + 2 * border, innerHeight + 2 * border, true);
			rasterizer.SetCamera(box.Center() + new Vector3(0f, 0f, box.Size().Height), new Vector3(box.Center().Xy(), 0f), ShadingMode.Flat, maxX - minX + 2f * borderSize);
			rasterizer.SetOverrideColor(SKColors.White);
			rasterizer.FillPixels(SKColors.Black, false, null);
			rasterizer.DrawStlModel(this, useSecondaryBox, applyRaft);
			return rasterizer.GetPixelData(true);
		}

		/// <summary>
		/// Returns the box rectangle as a fallback whenever tracing fails, and sets failed for a
		/// blank image or an exception. One outline returns with its holes. Several outlines are
		/// joined by bridges into one union, and the first merged polygon is returned with all
		/// holes.
		/// </summary>
		public List<List<Vector2>> BuildContours(bool useSecondaryBox, bool applyRaft, out bool failed, out float pixelSize, int resolution)
		{
			failed = false;
			List<List<Vector2>> result = new List<List<Vector2>>();
			BoundingBox box = useSecondaryBox ? GetSecondaryBox() : GetPrimaryBox();
			List<Vector2> rectangle = new List<Vector2>();
			rectangle.Add(box.GetMin().Xy());
			rectangle.Add(new Vector2(box.GetMax().X, box.GetMin().Y));
			rectangle.Add(box.GetMax().Xy());
			rectangle.Add(new Vector2(box.GetMin().X, box.GetMax().Y));
			result.Add(rectangle);
			// The fixed border of 5 pixels must match the border passed to RenderBitmap, or the
			// origin below is offset.
			int border = 5;
			int innerWidth = resolution - 2 * border;
			pixelSize = box.Size().X / innerWidth;
			// Pixel coordinates map to model space from the box minimum, moved back by the border
			// width.
			float originX = box.GetMin().X - border * pixelSize;
			float originY = box.GetMin().Y - border * pixelSize;
			try
			{
				byte[] pixels = RenderBitmap(resolution, border, useSecondaryBox, applyRaft);
				bool hasContent = false;
				for (int i = 0; i < pixels.Length; i++)
				{
					if (pixels[i] > 0)
					{
						hasContent = true;
					}
				}
				if (!hasContent)
				{
					failed = true;
					return result;
				}
				// The row count is pixels.Length divided by resolution, so the data is read as one
				// byte per pixel.
				ContourTracer contourTracer = new ContourTracer(pixels, resolution, pixels.Length / resolution, true, 1, 2);
				List<ContourNode> contours = contourTracer.GetContours(255);
				List<List<Vector2>> outers = new List<List<Vector2>>();
				List<List<Vector2>> holes = new List<List<Vector2>>();
				int outerCount = 0;
				foreach (ContourNode contour in contours)
				{
					List<Vector2> outer = new List<Vector2>();
					foreach (DSVertex point in contour.GetOutline())
					{
						outer.Add(new Vector2(originX + point.X * pixelSize, originY + point.Y * pixelSize));
					}
					// Outer contours are made counter-clockwise and holes clockwise, so the union
					// below treats them correctly.
					if (!GeometryUtil.IsCounterClockwise(outer))
					{
						outer.Reverse();
					}
					outers.Add(outer);
					outerCount++;
					foreach (ContourNode holeContour in contour.InnerPolys)
					{
						List<Vector2> hole = new List<Vector2>();
						foreach (DSVertex point in holeContour.GetOutline())
						{
							hole.Add(new Vector2(originX + point.X * pixelSize, originY + point.Y * pixelSize));
						}
						if (GeometryUtil.IsCounterClockwise(hole))
						{
							hole.Reverse();
						}
						holes.Add(hole);
					}
				}
				// With a single outline no bridge is needed, and the rectangle fallback is not
				// included in the result.
				if (outerCount == 1)
				{
					outers.AddRange(holes);
					return outers;
				}
				List<Vector2> centers = new List<Vector2>();
				List<List<Vector2>> bridges = new List<List<Vector2>>();
				foreach (List<Vector2> outer in outers)
				{
					centers.Add(new Vector2(outer.Average((Vector2 point) => point.X), outer.Average((Vector2 point) => point.Y)));
				}
				// Each pass removes the first remaining centre and bridges it to its nearest
				// remaining centre, so n outlines get n-1 bridges.
				while (centers.Count > 1)
				{
					Vector2 start = centers[0];
					centers.RemoveAt(0);
					Vector2 nearest = Vector2.Zero2;
					float bestDistance = float.MaxValue;
					foreach (Vector2 center in centers)
					{
						float distance = (center - start).Length();
						if (distance < bestDistance)
						{
							nearest = center;
							bestDistance = distance;
						}
					}
					float bridgeWidth = AppSettings.GetSupportSettings().SupportBaseConnectorSetting.Width;
					Vector2 direction = (nearest - start).Normalized();
					// The bridge is a strip of the configured connector width, with a pointed cap
					// reaching half a width beyond each end. The 0.7 points round the caps.
					Vector2 left = new Vector2(-direction.Y, direction.X) * 0.5f * bridgeWidth;
					Vector2 right = new Vector2(direction.Y, -direction.X) * 0.5f * bridgeWidth;
					Vector2 forward = direction * 0.5f * bridgeWidth;
					List<Vector2> bridge = new List<Vector2>();
					bridge.Add(start + right);
					bridge.Add(nearest + right);
					bridge.Add(nearest + 0.7f * forward + 0.7f * right);
					bridge.Add(nearest + forward);
					bridge.Add(nearest + 0.7f * forward + 0.7f * left);
					bridge.Add(nearest + left);
					bridge.Add(start + left);
					bridge.Add(start - 0.7f * forward + 0.7f * left);
					bridge.Add(start - forward);
					bridge.Add(start - 0.7f * forward + 0.7f * right);
					if (!GeometryUtil.IsCounterClockwise(bridge))
					{
						bridge.Reverse();
					}
					bridges.Add(bridge);
				}
				outers.AddRange(bridges);
				List<List<Vector2>> merged = GeometryUtil.ToPolygons(GeometryUtil.Union(GeometryUtil.ToPaths(outers)));
				// An empty union falls back to the rectangle alone.
				if (merged.Count == 0)
				{
					result.Clear();
					result.Add(rectangle);
					return result;
				}
				result.Clear();
				// Only the first merged polygon is kept. Holes are added back unchanged.
				result.Add(merged.First());
				result.AddRange(holes);
				return result;
			}
			catch (Exception)
			{
				failed = true;
				return result;
			}
		}

		/// <summary>
		/// While inverted, it returns sizes from the primary box and -1 placeholders for surface,
		/// volume and vertices, with the face count taken from sample lengths. Otherwise it derives
		/// everything from the secondary box and mesh totals.
		/// </summary>
		public ObjectProperties BuildReport()
		{
			if (IsInverted())
			{
				Vector3 size = GetPrimaryBox().Size();
				Vector3 scalePercent = new Vector3(GetMeshes().First().GetScale() * 100f);
				ObjectProperties properties = new ObjectProperties();
				properties.ObjectName = Name;
				properties.SurfaceMm2 = -1f;
				properties.VolumeMm3 = -1f;
				properties.VolumeMl = -1f;
				properties.SurfaceCm2 = -1f;
				properties.NumberOfFaces = GetMeshes().Sum((Mesh mesh) => mesh.samples.Length);
				properties.NumberOfVertices = -1;
				properties.XSize = size.X;
				properties.YSize = size.Y;
				properties.ZSize = size.Height;
				properties.XSizeOriginal = GetOriginalSize().X;
				properties.YSizeOriginal = GetOriginalSize().Y;
				properties.ZSizeOriginal = GetOriginalSize().Height;
				properties.FloorZCoordinate = GetBaseHeight();
				properties.Scale = ResourceStrings.GetString(1582395425) + scalePercent.X.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582395611) + scalePercent.Y.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582395599) + scalePercent.Height.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582507575);
				return properties;
			}
			Vector3 boxSize = GetSecondaryBox().Size();
			Vector3 scale = new Vector3(GetMeshes().First().GetScale() * 100f);
			ObjectProperties report = new ObjectProperties();
			report.ObjectName = Name;
			report.SurfaceMm2 = GetTotalHeight();
			report.VolumeMm3 = GetTotalSize();
			report.VolumeSupportsMm3 = GetInkjetSize();
			report.NumberOfFaces = GetMeshes().Sum((Mesh mesh) => mesh.GetFaces().Length);
			report.NumberOfVertices = GetMeshes().Sum((Mesh mesh) => mesh.GetVertices().Length);
			report.XSize = boxSize.X;
			report.YSize = boxSize.Y;
			report.ZSize = boxSize.Height;
			report.XSizeOriginal = GetOriginalSize().X;
			report.YSizeOriginal = GetOriginalSize().Y;
			report.ZSizeOriginal = GetOriginalSize().Height;
			report.FloorZCoordinate = GetBaseHeight();
			report.Scale = ResourceStrings.GetString(1582395425) + scale.X.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582395611) + scale.Y.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582395599) + scale.Height.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582507575);
			// The support ratio divides support volume by model volume, and a zero model volume
			// gives infinity or NaN.
			float ratio = report.VolumeSupportsMm3 / report.VolumeMm3;
			report.SupportRatio = ratio.ToString(ResourceStrings.GetString(1582507410)) + ResourceStrings.GetString(1582391666) + ratio.ToString(ResourceStrings.GetString(1582506660)) + ResourceStrings.GetString(1582491481);
			// Unit conversions: 1000 mm³ per ml and 100 mm² per cm².
			report.VolumeMl = report.VolumeMm3 / 1000f;
			report.VolumeSupportsMl = report.VolumeSupportsMm3 / 1000f;
			report.SurfaceCm2 = report.SurfaceMm2 / 100f;
			float cost = AppSettings.GetResin().Cost;
			report.ResinPricePerLiter = cost.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582503709) + AppSettings.GetResin().CostCurrency + ResourceStrings.GetString(1582391627);
			// Cost is per litre, and a litre is 1e6 mm³. For example, 20000 mm³ at a cost of 50
			// gives 1.0.
			float price = AppSettings.GetResin().Cost * report.VolumeMm3 / 1e+06f;
			report.Price = price.ToString(ResourceStrings.GetString(1582530249)) + ResourceStrings.GetString(1582503709) + AppSettings.GetResin().CostCurrency + ResourceStrings.GetString(1582503700);
			float density = AppSettings.GetResin().Density;
			report.ResinDensityGramPerMilliliter = density.ToString() + ResourceStrings.GetString(1582391677);
			// Volume in ml times density gives grams. For example, 20000 mm³ at density 1.1 gives
			// 22.
			float weight = report.VolumeMm3 * AppSettings.GetResin().Density / 1000f;
			report.Weight = weight.ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582503687);
			return report;
		}

		/// <summary>
		/// Moves the secondary-box centre to the XY origin and the primary-box floor to the base
		/// height. When non-FileItem children exist, Z is left unchanged. With useOffset, the given
		/// offsets replace the centre.
		/// </summary>
		public void ShiftOrigin(bool useOffset, float offsetX, float offsetY)
		{
			float x = -GetSecondaryBox().Center().X;
			float y = -GetSecondaryBox().Center().Y;
			float z = GetBaseHeight() + -1f * GetPrimaryBox().GetMin().Height;
			if (HasNonGroupChildren())
			{
				z = 0f;
			}
			if (useOffset)
			{
				x = -offsetX;
				y = -offsetY;
			}
			OffsetBy(x, y, z);
		}

		/// <summary>
		/// Works on the first mesh. Each vertex not kept by the threshold is raised by |most
		/// negative adjacent face-normal Z| times factor. Then the mesh is shifted so its lowest
		/// point returns to the old floor. It returns the vertices as they were before, which
		/// ApplyPoints can restore.
		/// </summary>
		public Vector3[] ResolveCollisions(float factor, bool keepBelowThreshold, float threshold)
		{
			float floorZ = GetPrimaryBox().GetMin().Height;
			float lowestZ = float.MaxValue;
			Mesh mesh = GetMeshes().First();
			// The vertex-to-face lists read below come from this adjacency pass.
			mesh.ComputeAdjacency();
			// The copy is taken before any edit, so the returned array holds the original
			// vertices.
			Vector3[] originalVertices = new Vector3[mesh.GetVertices().Length];
			mesh.GetVertices().CopyTo(originalVertices, 0);
			List<int>[] vertexFaces = mesh.GetVertexFaces();
			for (int i = 0; i < mesh.GetVertices().Length; i++)
			{
				Vector3 worldVertex = mesh.ToWorld(mesh.GetVertices()[i]);
				// With keepBelowThreshold, vertices at or below the threshold stay put and only
				// feed the lowest-Z tracking.
				if (keepBelowThreshold && worldVertex.Height <= threshold)
				{
					if (worldVertex.Height < lowestZ)
					{
						lowestZ = worldVertex.Height;
					}
				}
				else
				{
					if (vertexFaces[i].Count > 0)
					{
						float lowestNormalZ = float.MaxValue;
						foreach (int face in vertexFaces[i])
						{
							Vector3 normal = mesh.GetFaceNormal(face);
							if (normal.Height < 0f && normal.Height < lowestNormalZ)
							{
								lowestNormalZ = normal.Height;
							}
						}
						// Only downward-facing faces lift a vertex. For example, normal Z of -0.8
						// with factor 2 raises it by 1.6 in world space.
						if (lowestNormalZ < 0f)
						{
							Vector3 moved = worldVertex + new Vector3(0f, 0f, Math.Abs(lowestNormalZ) * factor);
							mesh.GetVertices()[i] = mesh.ToLocal(moved);
						}
					}
					Vector3 updated = mesh.ToWorld(i);
					if (updated.Height < lowestZ)
					{
						lowestZ = updated.Height;
					}
				}
			}
			// Exact float comparison. Any difference shifts every vertex by floorZ minus lowestZ.
			if (lowestZ != floorZ)
			{
				for (int j = 0; j < mesh.GetVertices().Length; j++)
				{
					Vector3 shifted = mesh.ToWorld(mesh.GetVertices()[j]) + new Vector3(0f, 0f, floorZ - lowestZ);
					mesh.GetVertices()[j] = mesh.ToLocal(shifted);
				}
			}
			// Normals, buffers and boxes are refreshed after the edits so drawing and fitting see
			// the new shape.
			mesh.RecalculateNormals();
			mesh.RefreshBuffers();
			RefreshBoxes();
			return originalVertices;
		}

		public void ApplyPoints(Vector3[] points)
		{
			Mesh mesh = GetMeshes().First();
			// A new array of the old length is filled from points. CopyTo throws if points is
			// longer, and a shorter array leaves the remaining vertices at zero.
			mesh.SetVertices(new Vector3[mesh.GetVertices().Length]);
			points.CopyTo(mesh.GetVertices(), 0);
			mesh.ComputeAdjacency();
			mesh.RecalculateNormals();
			mesh.RefreshBuffers();
			RefreshBoxes();
		}

		/// <summary>
		/// Returns the face index within the first own mesh that claims the id, or -1.
		/// </summary>
		public int FindSampleIndex(uint id)
		{
			foreach (Mesh mesh in GetMeshes())
			{
				if (!mesh.MatchesIndex(id))
				{
					continue;
				}
				return mesh.GetFaceIndex(id);
			}
			return -1;
		}

		/// <summary>
		/// Checks overlay nodes by id and links by layer index. It returns false when there is no
		/// overlay.
		/// </summary>
		public bool HasConnectorWithId(uint id)
		{
			if (overlay == null)
			{
				return false;
			}
			if (overlay.GetNodes().Count((IIdentifiedItem node) => node.MatchesId(id)) > 0)
			{
				return true;
			}
			if (overlay.GetLinks().Count((DrawableElement link) => link.MatchesLayerIndex(id)) > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the claimed face as a grey triangle, or null. A transformed mesh gives world
		/// vertices without neighbours. Otherwise withNeighbors gives world vertices plus neighbour
		/// faces and edges, and the plain case gives local vertices.
		/// </summary>
		public Triangle FindHandleById(uint id, bool withNeighbors)
		{
			foreach (Mesh mesh in GetMeshes())
			{
				if (!mesh.MatchesIndex(id))
				{
					continue;
				}
				int face = mesh.GetFaceIndex(id);
				if (mesh.IsTransformed())
				{
					return new Triangle(mesh.ToWorld(mesh.GetFaceVertex(face, 0)), mesh.ToWorld(mesh.GetFaceVertex(face, 1)), mesh.ToWorld(mesh.GetFaceVertex(face, 2)), SKColors.Gray, Id, face);
				}
				if (withNeighbors)
				{
					return new Triangle(mesh.ToWorld(mesh.GetFaceVertex(face, 0)), mesh.ToWorld(mesh.GetFaceVertex(face, 1)), mesh.ToWorld(mesh.GetFaceVertex(face, 2)), SKColors.Gray, Id, face)
					{
						NeighborA = mesh.GetFaces()[face].Neighbors[0],
						NeighborB = mesh.GetFaces()[face].Neighbors[1],
						NeighborC = mesh.GetFaces()[face].Neighbors[2],
						EdgeA = NeighborEdge(mesh, face, 0),
						EdgeB = NeighborEdge(mesh, face, 1),
						EdgeC = NeighborEdge(mesh, face, 2)
					};
				}
				return new Triangle(mesh.GetFaceVertex(face, 0), mesh.GetFaceVertex(face, 1), mesh.GetFaceVertex(face, 2), SKColors.Gray, Id, face);
			}
			return null;
		}

		/// <summary>
		/// Collects the drawable meshes of non-auxiliary children, skipping file, base-plate,
		/// folder and group items. Bendable children give only filled node meshes and linked
		/// segment meshes. The batch, when given, records each contributing child.
		/// </summary>
		public List<Mesh> CollectLeafPaths(SupportBatch batch)
		{
			List<Mesh> paths = new List<Mesh>();
			foreach (ChildItem child in GetChildren())
			{
				if (child is FileItem)
				{
					continue;
				}
				if (!(child is SupportBasePlate) && !(child is FolderItem) && !(child is NodeGroup))
				{
					if (child is Bendable bendable)
					{
						foreach (BeamNode beam in bendable.Nodes().Where((BeamNode node) => node.IsFilled()))
						{
							if (beam.GetMesh() != null)
							{
								paths.Add(beam.GetMesh());
							}
						}
						foreach (Connection connection in bendable.Segments().Where((Connection link) => link.IsLinked()))
						{
							if (connection.GetMesh() != null)
							{
								paths.Add(connection.GetMesh());
							}
						}
					}
					else
					{
						paths.AddRange(child.GetMeshes());
					}
					batch?.Add(new ChildRecord(this, child));
				}
			}
			return paths;
		}

		/// <summary>
		/// Unlike CollectLeafPaths, this skips only file and folder items, so base plates and
		/// groups are merged too. It merges everything into mergedMesh with a null colour and logs
		/// the collection and merge times.
		/// </summary>
		public void Initialize()
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			List<Mesh> paths = new List<Mesh>();
			foreach (ChildItem child in GetChildren())
			{
				if (child is FileItem)
				{
					continue;
				}
				if (!(child is FolderItem))
				{
					if (child is Bendable bendable)
					{
						foreach (BeamNode beam in bendable.Nodes().Where((BeamNode node) => node.IsFilled()))
						{
							if (beam.GetMesh() != null)
							{
								paths.Add(beam.GetMesh());
							}
						}
						foreach (Connection connection in bendable.Segments().Where((Connection link) => link.IsLinked()))
						{
							if (connection.GetMesh() != null)
							{
								paths.Add(connection.GetMesh());
							}
						}
						continue;
					}
					paths.AddRange(child.GetMeshes());
				}
			}
			stopwatch.Stop();
			long collectMilliseconds = stopwatch.ElapsedMilliseconds;
			stopwatch.Restart();
			mergedMesh = FaceMesh.MergeMeshesWithFaces(paths, null);
			stopwatch.Stop();
			DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582395587) + collectMilliseconds.ToString() + ResourceStrings.GetString(1582504114) + stopwatch.ElapsedMilliseconds.ToString());
		}

		/// <summary>
		/// Appends a titled text block: volume, support volume and surface totals, the first mesh's
		/// report or a placeholder, then slice warnings, or a no-warnings line when none were
		/// added.
		/// </summary>
		public void AppendReport(List<string> lines)
		{
			lines.Add(string.Empty);
			lines.Add(StringUtils.PadAlternating(Name, 60, '-'));
			lines.Add(ResourceStrings.GetString(1582395624) + Name);
			lines.Add(ResourceStrings.GetString(1582395551) + GetTotalSize().ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582395532));
			lines.Add(ResourceStrings.GetString(1582395526) + GetInkjetSize().ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582395532));
			lines.Add(ResourceStrings.GetString(1582395567) + GetTotalHeight().ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582380666));
			lines.Add(string.Empty);
			lines.Add(ResourceStrings.GetString(1582395743));
			if (GetMeshes().Count > 0 && GetMeshes()[0].HasReport())
			{
				lines.Add(GetMeshes()[0].BuildReport(false));
			}
			else
			{
				lines.Add(ResourceStrings.GetString(1582395715));
			}
			lines.Add(ResourceStrings.GetString(1582395745));
			bool hasWarnings = false;
			if (GetMode() == ItemKind3.Default)
			{
				// Warnings come only from a slice analysis that exists and is not currently
				// slicing.
				if (sliceAnalysis != null && !sliceAnalysis.IsSlicing)
				{
					int cupCount = sliceAnalysis.GetCupCount();
					if (cupCount > 0)
					{
						lines.Add(ResourceStrings.GetString(1582508283) + cupCount.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.CupsFound());
						hasWarnings = true;
					}
					int islandCount = sliceAnalysis.GetIslandCount();
					if (islandCount > 0)
					{
						lines.Add(ResourceStrings.GetString(1582508283) + islandCount.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.IslandsFound());
						hasWarnings = true;
					}
					// Large cross sections add a line but do not count as a warning for the
					// closing line.
					int largeCrossSectionCount = sliceAnalysis.GetLargeCrossSectionCount();
					if (largeCrossSectionCount > 0)
					{
						lines.Add(ResourceStrings.GetString(1582508283) + largeCrossSectionCount.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.LargeCrossSectionsFound());
					}
					if (sliceAnalysis.ShouldShowIslands())
					{
						lines.Add(ResourceStrings.GetString(1582508283) + ResourceStrings2.IslandPreviewAvailable());
						hasWarnings = true;
					}
				}
			}
			if (!hasWarnings)
			{
				lines.Add(ResourceStrings.GetString(1582395654));
			}
		}

		/// <summary>
		/// Rebuilding the working paths is deferred to the scheduler rather than done on the
		/// calling thread.
		/// </summary>
		public void ScheduleUpdate()
		{
			Profiler.Schedule(RebuildWorkingPaths);
		}

		/// <summary>
		/// Records where each path's faces sit in the merged mesh. For example, with a merged base
		/// of 1000 and paths of 4 and 6 faces, the ranges start at 1000 and 1004, each keeping its
		/// path's own base index. The paths must be in the same order they were merged.
		/// </summary>
		private void AddSegments(IEnumerable<Mesh> paths, FaceMesh merged)
		{
			uint offset = 0u;
			foreach (Mesh path in paths)
			{
				IndexRange range = new IndexRange();
				range.start = merged.GetBaseIndexValue() + offset;
				range.length = (uint)path.GetFaces().Length;
				range.baseIndex = path.GetBaseIndexValue();
				segmentRanges.Add(range);
				offset += (uint)path.GetFaces().Length;
			}
		}

		public void ApplyTransformToWorking(Matrix4 transform)
		{
			if (workingPaths == null)
			{
				return;
			}
			workingPaths.ForEach((Mesh path) => path.ApplyTransform(transform));
		}

		/// <summary>
		/// True draws only the file, base-plate, folder and group children. False draws every other
		/// child.
		/// </summary>
		public void ApplyToChildren(bool supportsOnly)
		{
			foreach (ChildItem child in GetChildren())
			{
				if (supportsOnly)
				{
					if (child is FileItem)
					{
						child.Render();
					}
					if (child is SupportBasePlate)
					{
						child.Render();
					}
					if (child is FolderItem)
					{
						child.Render();
					}
					if (child is NodeGroup)
					{
						child.Render();
					}
					continue;
				}
				if (!(child is FileItem) && !(child is SupportBasePlate) && !(child is FolderItem) && !(child is NodeGroup))
				{
					child.Render();
				}
			}
		}

		/// <summary>
		/// In translate mode, the first own mesh's style and brush matrices are lent to the merged
		/// paths for this draw and then reset to None2, so the moved preview does not stay applied.
		/// </summary>
		public void ApplyWorkingStyle()
		{
			if (workingPaths == null)
			{
				return;
			}
			if (AppSettings.View.TranslateMode)
			{
				workingPaths.ForEach(CopyStyleFromFirst);
				workingPaths.ForEach(CopyBrushFromFirst);
			}
			workingPaths.ForEach((Mesh path) => path.Render(default(SliceHeader?), null));
			if (AppSettings.View.TranslateMode)
			{
				workingPaths.ForEach((Mesh path) => path.StyleMatrix = Matrix4.None2);
				workingPaths.ForEach((Mesh path) => path.BrushMatrix = Matrix4.None2);
			}
		}

		/// <summary>
		/// Releases the merged meshes to the cache and nulls both lists, which marks the working
		/// paths as not built.
		/// </summary>
		public void ClearWorkingPaths()
		{
			if (workingPaths == null)
			{
				return;
			}
			MeshCache.ReleaseAll(workingPaths);
			workingPaths = null;
			segmentRanges = null;
		}

		/// <summary>
		/// An empty list stands in when nothing is built, so callers can always enumerate.
		/// </summary>
		public IEnumerable<Mesh> ActiveEntries()
		{
			if (workingPaths == null)
			{
				return new List<Mesh>();
			}
			return workingPaths;
		}

		/// <summary>
		/// Meshes of base-plate, connector and group children.
		/// </summary>
		public IEnumerable<Mesh> PendingEntries()
		{
			List<Mesh> result = new List<Mesh>();
			foreach (ChildItem child in GetChildren().Where((ChildItem item) => item is SupportBasePlate || item is ConnectorItem || item is NodeGroup))
			{
				result.AddRange(child.GetMeshes());
			}
			return result;
		}

		/// <summary>
		/// Takes only the first mesh of each base-plate or connector child that has any meshes.
		/// </summary>
		public IEnumerable<Mesh> GetFirstPathsPerChild()
		{
			List<Mesh> result = new List<Mesh>();
			foreach (ChildItem child in GetChildren().Where((ChildItem item) => item is SupportBasePlate || item is ConnectorItem))
			{
				if (child.GetMeshes().Count > 0)
				{
					result.Add(child.GetMeshes().First());
				}
			}
			return result;
		}

		public IEnumerable<Mesh> Entries()
		{
			return GetMeshes();
		}

		/// <summary>
		/// Guards against a null children list, which the parameterless constructor leaves.
		/// </summary>
		public IEnumerable<ChildItem> ValueEntries()
		{
			List<ChildItem> result = new List<ChildItem>();
			if (GetChildren() == null)
			{
				return result;
			}
			foreach (ChildItem child in GetChildren().Where((ChildItem item) => item.HasContent()))
			{
				result.Add(child);
			}
			return result;
		}

		/// <summary>
		/// Returns the print profile id of the last child without content, or Guid.Empty when every
		/// child has content.
		/// </summary>
		public Guid Identifier()
		{
			Guid result = Guid.Empty;
			foreach (ChildItem child in GetChildren())
			{
				if (child.HasContent())
				{
					continue;
				}
				result = child.PrintProfileId;
			}
			return result;
		}

		/// <summary>
		/// Appends twelve values for the primary box and twelve for the secondary: min, max, size
		/// and centre per axis. A null box falls back to a unit box, or for the secondary, to
		/// whatever box was used before.
		/// </summary>
		public override List<ListElement> GetVariables()
		{
			List<ListElement> entries = base.GetVariables();
			BoundingBox box = new BoundingBox(Vector3.Zero2, Vector3.One);
			if (GetPrimaryBox() != null)
			{
				box = GetPrimaryBox();
			}
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395682), box.GetMin().X));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395856), box.GetMin().Y));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395846), box.GetMin().Height));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395892), box.GetMax().X));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395882), box.GetMax().Y));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395800), box.GetMax().Height));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395790), box.Size().X));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395839), box.Size().Y));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395820), box.Size().Height));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395997), box.Center().X));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395980), box.Center().Y));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582396031), box.Center().Height));
			if (GetSecondaryBox() != null)
			{
				box = GetSecondaryBox();
			}
			entries.Add(new FloatItem(ResourceStrings.GetString(1582396014), box.GetMin().X));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395925), box.GetMin().Y));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395904), box.GetMin().Height));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582395951), box.GetMax().X));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582396122), box.GetMax().Y));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582396097), box.GetMax().Height));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582396140), box.Size().X));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582396058), box.Size().Y));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582396032), box.Size().Height));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582396078), box.Center().X));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582396246), box.Center().Y));
			entries.Add(new FloatItem(ResourceStrings.GetString(1582396286), box.Center().Height));
			return entries;
		}

		/// <summary>
		/// ClearWorkingPaths leaves both lists null, so fresh lists are allocated on each rebuild.
		/// Leaf paths are grouped by colour, and each group becomes one merged FaceMesh whose face
		/// ranges are recorded.
		/// </summary>
		private void RebuildWorkingPaths()
		{
			ClearWorkingPaths();
			if (workingPaths == null)
			{
				workingPaths = new List<Mesh>();
				segmentRanges = new List<IndexRange>();
			}
			segmentRanges.Clear();
			List<Mesh> leafPaths = CollectLeafPaths(null);
			foreach (IGrouping<SKColor, Mesh> colorGroup in leafPaths.GroupBy((Mesh path) => path.GetColor()))
			{
				List<Mesh> members = leafPaths.Where((Mesh path) => path.GetColor().Equals(colorGroup.Key)).ToList();
				if (members.Count > 0)
				{
					// The merged mesh is added before its ranges, keeping mesh order and range
					// order aligned.
					FaceMesh merged = FaceMesh.MergeMeshesWithFaces(members, colorGroup.Key);
					workingPaths.Add(merged);
					AddSegments(members, merged);
				}
			}
		}

		/// <summary>
		/// Reads the first own mesh, so the model needs at least one mesh while translating.
		/// </summary>
		private void CopyStyleFromFirst(Mesh path)
		{
			path.StyleMatrix = GetMeshes().First().StyleMatrix;
		}

		private void CopyBrushFromFirst(Mesh path)
		{
			path.BrushMatrix = GetMeshes().First().BrushMatrix;
		}
		#endregion 5_METHOD_END
	}
}
