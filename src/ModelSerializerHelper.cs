using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using FCore.fobject;
using FCore.objects;

/// <summary>
/// The layer slicer of the part/support design (ObjectGroup, MeshModel, Chunk): cuts every added
/// mesh at the middle of each layer band (Segment2) into closed outlines, copies the outlines of
/// linked copies, adds the outlines of imported slice files, and hands the filled layers to the
/// corrections and the inkjet support commands. It is the counterpart of TimelineBuilder (which
/// does the same for RenderContext / Mesh / Contour); each mesh is cut by its own ContourLayer.
/// </summary>
internal sealed class ModelSerializerHelper
{
    private readonly List<Segment2> segments;

    /// <summary>Level table in thousandths of a millimetre (see LevelSlot), built from segments.</summary>
    private readonly LevelSlot[] levelTable;

    private readonly bool useParallel;

    private readonly List<SliceEntry> entries = new List<SliceEntry>();

    private readonly List<ObjectGroup> parts = new List<ObjectGroup>();

    private readonly List<FLinkedCopy> linkedCopies = new List<FLinkedCopy>();

    private readonly List<SliceObject> sliceObjects = new List<SliceObject>();

    /// <summary>Checked between the steps and before every layer; true stops the slicing.</summary>
    public Func<bool> IsCancelled = () => false;

    /// <summary>Run on every layer after the outlines are in place, in list order.</summary>
    public List<CorrectionBase> Corrections = new List<CorrectionBase>();

    /// <summary>Inkjet support commands, run on the layer stack after the corrections.</summary>
    public List<SupportCommandBase> SupportCommands = new List<SupportCommandBase>();

    /// <summary>
    /// File export: support children without geometry build it before they are sliced (the
    /// counterpart of TimelineBuilder.ResetOnStart).
    /// </summary>
    public bool ExportMode;

    /// <summary>The sliced layers, one per segment (null before slicing).</summary>
    public List<BuildLayer> Layers;

    /// <summary>Cutting the meshes into outlines.</summary>
    public Stopwatch PrepareWatch = new Stopwatch();

    /// <summary>Filling the layers and running the corrections and support commands.</summary>
    public Stopwatch SliceWatch = new Stopwatch();

    /// <summary>
    /// segments are the layer bands (middle height and thickness), in rising order; they are
    /// copied, so later changes to the caller's list do not reach the slicer.
    /// </summary>
    public ModelSerializerHelper(List<Segment2> segments, bool multiThreaded)
    {
        this.segments = new List<Segment2>(segments == null ? 0 : segments.Count);
        if (segments != null)
        {
            foreach (Segment2 segment in segments)
            {
                this.segments.Add(segment.Clone());
            }
        }
        useParallel = multiThreaded;
        levelTable = BuildLevelTable(this.segments);
    }

    /// <summary>The sliced layers under the name some callers use.</summary>
    public List<BuildLayer> Results => Layers;

    public void AddCorrection(CorrectionBase correction)
    {
        if (Corrections == null)
        {
            Corrections = new List<CorrectionBase>();
        }
        if (!Corrections.Contains(correction))
        {
            Corrections.Add(correction);
        }
    }

    /// <summary>
    /// A part: its own meshes and those of its attached objects (supports, drainage holes, added
    /// meshes). The meshes are read when slicing starts, so later transforms are included.
    /// </summary>
    public void AddPart(ObjectGroup part)
    {
        if (part != null && !parts.Contains(part))
        {
            parts.Add(part);
        }
    }

    /// <summary>One mesh, sliced under the given object id and print profile (material) id.</summary>
    public void AddModel(Guid objectId, Guid profileId, MeshModel mesh)
    {
        AddEntry(entries, objectId, profileId, mesh, false, false);
    }

    private static void AddEntry(List<SliceEntry> list, Guid objectId, Guid profileId, MeshModel mesh, bool isSupport, bool isNegative)
    {
        if (mesh == null || mesh.GetVertices() == null || mesh.GetTriangles() == null || mesh.GetTriangles().Length == 0)
        {
            return;
        }
        list.Add(new SliceEntry(objectId, profileId, mesh, isSupport, isNegative));
    }

    /// <summary>A linked copy: the outlines of its source part, moved by the copy's offset.</summary>
    public void AddLinkedCopy(FLinkedCopy copy)
    {
        if (copy != null)
        {
            linkedCopies.Add(copy);
        }
    }

    /// <summary>An imported slice file: its outlines are placed in the layers at their heights.</summary>
    public void AddSliceObject(SliceObject sliceObject)
    {
        if (sliceObject != null)
        {
            sliceObjects.Add(sliceObject);
        }
    }

    /// <summary>Slices with curve reduction: outline points closer than epsilon (mm) to the line are dropped.</summary>
    public void ReduceCurves(float epsilon) => Slice(epsilon);

    public void Compute(float epsilon) => Slice(epsilon);

    /// <summary>
    /// Cuts all meshes, adds linked copies and slice files, fills one layer per segment and runs
    /// the corrections and the support commands. epsilon (mm) is the curve reduction error, 0 for
    /// none. A cancel leaves the layers built so far.
    /// </summary>
    public void Slice(float epsilon)
    {
        Layers = new List<BuildLayer>(segments.Count);
        for (int i = 0; i < segments.Count; i++)
        {
            MemorySizeEstimator layer = new MemorySizeEstimator(i, segments[i].Center, segments[i].Width, null);
            layer.SetItems(new List<Chunk>());
            Layers.Add(layer);
        }
        if (segments.Count == 0)
        {
            return;
        }

        PrepareWatch.Start();
        List<SliceEntry> all = new List<SliceEntry>(entries);
        all.AddRange(CollectPartMeshes());
        List<ContourLayer> contourLayers = CutEntries(all, epsilon);
        if (!Cancelled())
        {
            AddLinkedCopyLayers(contourLayers);
        }
        PrepareWatch.Stop();

        SliceWatch.Start();
        if (!Cancelled())
        {
            AssignOverlapGroups(contourLayers);
            DistributeToLayers(contourLayers);
            AddSliceObjectOutlines(epsilon);
        }
        if (!Cancelled())
        {
            RunCorrections();
        }
        if (!Cancelled())
        {
            RunSupportCommands();
        }
        RemoveEmptyOutlines();
        SliceWatch.Stop();
    }

    /// <summary>
    /// New layers holding only the outlines of object id (a part or a linked copy); supportsOnly
    /// keeps only support outlines, partsOnly only the others. The outlines themselves are shared
    /// with the input layers.
    /// </summary>
    public static List<BuildLayer> FilterLayers(Guid id, bool supportsOnly, bool partsOnly, List<BuildLayer> layers)
    {
        List<BuildLayer> result = new List<BuildLayer>(layers.Count);
        for (int i = 0; i < layers.Count; i++)
        {
            IEnumerable<Chunk> items = (layers[i].GetItems() ?? new List<Chunk>()).Where(chunk => chunk.ObjectId == id);
            if (supportsOnly)
            {
                items = items.Where(chunk => chunk.IsSupport);
            }
            if (partsOnly)
            {
                items = items.Where(chunk => !chunk.IsSupport);
            }
            MemorySizeEstimator layer = new MemorySizeEstimator(i, layers[i].ZPositionMm, layers[i].ThicknessMm, layers[i].Filename);
            layer.SetItems(items.ToList());
            result.Add(layer);
        }
        return result;
    }

    public static List<BuildLayer> FilterBuildLayers(Guid id, bool supportsOnly, bool partsOnly, List<BuildLayer> layers) => FilterLayers(id, supportsOnly, partsOnly, layers);

    private bool Cancelled() => IsCancelled != null && IsCancelled();

    /// <summary>
    /// Level table over thousandth-millimetre slots up to just above the highest band: each slot
    /// holds the band whose middle falls in it and the nearest bands above and below it.
    /// </summary>
    private static LevelSlot[] BuildLevelTable(List<Segment2> segments)
    {
        float top = segments.Count == 0 ? 0f : segments.Max(segment => segment.Center);
        int length = Math.Max((int)(top * 1000f), 0) + 2;
        int[] slotLevel = new int[length];
        for (int slot = 0; slot < length; slot++)
        {
            slotLevel[slot] = -1;
        }
        for (int i = 0; i < segments.Count; i++)
        {
            int slot = (int)(segments[i].Center * 1000f);
            // Two bands in one slot (thinner than a micron) keep the lower one.
            if (slot >= 0 && slot < length && slotLevel[slot] == -1)
            {
                slotLevel[slot] = i;
            }
        }
        LevelSlot[] table = new LevelSlot[length];
        int above = -1;
        for (int slot = length - 1; slot >= 0; slot--)
        {
            table[slot].Level = slotLevel[slot];
            table[slot].Above = above;
            if (slotLevel[slot] != -1)
            {
                above = slotLevel[slot];
            }
        }
        int below = -1;
        for (int slot = 0; slot < length; slot++)
        {
            table[slot].Below = below;
            if (slotLevel[slot] != -1)
            {
                below = slotLevel[slot];
            }
        }
        return table;
    }

    /// <summary>
    /// Turns the added parts into entries: the part's meshes, then its attached objects' meshes
    /// (supports marked as support outlines, drainage holes as negative ones). All outlines of a
    /// part carry the part's id and its print profile id.
    /// </summary>
    private List<SliceEntry> CollectPartMeshes()
    {
        List<SliceEntry> result = new List<SliceEntry>();
        foreach (ObjectGroup part in parts)
        {
            foreach (MeshModel mesh in part.GetMeshes())
            {
                AddEntry(result, part.Id, part.PrintProfileId, mesh, false, false);
            }
            if (part.GetChildren() == null)
            {
                continue;
            }
            foreach (AttachedObjectGroup child in part.GetChildren())
            {
                if (ExportMode && child.GetMeshes().Count == 0)
                {
                    child.InitializeShape();
                }
                bool isNegative = child.IsSpecialKind();
                bool isSupport = child.IsSupport();
                // A lattice keeps no meshes of its own: its geometry is built from its nodes and beams.
                foreach (MeshModel mesh in child is SupportLattice lattice ? lattice.CreateRenderGroups() : child.GetMeshes())
                {
                    AddEntry(result, part.Id, part.PrintProfileId, mesh, isSupport, isNegative);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Cuts every entry with its own ContourLayer. Many entries run side by side with each cut
    /// serial; few entries cut their levels in parallel instead, so the two never nest.
    /// </summary>
    private List<ContourLayer> CutEntries(List<SliceEntry> entries, float epsilon)
    {
        ContourLayer[] cut = new ContourLayer[entries.Count];
        bool outerParallel = useParallel && entries.Count > ParallelRunner.GetDegreeOfParallelism() * 2;
        bool innerParallel = useParallel && !outerParallel;
        ParallelRunner.TimedLoopWithStop(outerParallel, outerParallel, LocalizedStrings.LocalizedText1333(), IsCancelled ?? (() => false), 0, entries.Count, (index, state) =>
        {
            SliceEntry entry = entries[index];
            EnsureTriangleLinks(entry.Mesh);
            ContourLayer layer = new ContourLayer(entry.ObjectId, entry.ProfileId, entry.Mesh, false);
            layer.SetSimplified(entry.IsSupport);
            layer.Generate(innerParallel, !outerParallel, epsilon, IsCancelled ?? (() => false), index, entries.Count, 0f, segments, levelTable);
            layer.Reset();
            if (layer.GetContourLevels() != null)
            {
                foreach (List<Chunk> level in layer.GetContourLevels())
                {
                    foreach (Chunk chunk in level)
                    {
                        chunk.IsSupportCurve = entry.IsSupport;
                        chunk.IsNegative = entry.IsNegative;
                    }
                }
            }
            cut[index] = layer;
        });
        return cut.Where(layer => layer != null && layer.GetContourLevels() != null && layer.GetContourLevels().Length > 0).ToList();
    }

    /// <summary>
    /// The cut chains crossing segments through the triangles' neighbour links, so a mesh whose
    /// triangles were never linked (every link of its first triangle open) is linked first.
    /// </summary>
    private static void EnsureTriangleLinks(MeshModel mesh)
    {
        Triangle2[] triangles = mesh.GetTriangles();
        if (triangles.Length < 2)
        {
            return;
        }
        if (triangles[0].Neighbors[0] == -1 && triangles[0].Neighbors[1] == -1 && triangles[0].Neighbors[2] == -1)
        {
            mesh.EnsureAdjacency();
            mesh.RelinkTriangles();
        }
    }

    /// <summary>
    /// Each linked copy gets a moved copy of every outline set of its source part. The offset is
    /// the copy's position relative to the centre of the source part's bounds; a zero offset
    /// would put the copy on its source, so it adds nothing.
    /// </summary>
    private void AddLinkedCopyLayers(List<ContourLayer> contourLayers)
    {
        if (linkedCopies.Count == 0)
        {
            return;
        }
        List<ContourLayer> copies = new List<ContourLayer>();
        foreach (FLinkedCopy copy in linkedCopies)
        {
            Guid sourceId = copy.GetLinkedId();
            ObjectGroup source = parts.FirstOrDefault(part => part.Id == sourceId);
            if (source == null && SceneState.stlObjects != null)
            {
                source = SceneState.stlObjects.FirstOrDefault(part => part.Id == sourceId);
            }
            if (source == null || source.GetSecondaryBounds() == null)
            {
                continue;
            }
            Vector3 offset3 = copy.GetOffset() - source.GetSecondaryBounds().GetCenter();
            DoublePoint offset = new DoublePoint(offset3.X, offset3.Y);
            if (offset.X == 0.0 && offset.Y == 0.0)
            {
                continue;
            }
            foreach (ContourLayer layer in contourLayers.Where(layer => layer.Id == sourceId))
            {
                copies.Add(layer.CloneWithOffset(copy.Id, offset));
            }
        }
        contourLayers.AddRange(copies);
    }

    /// <summary>
    /// Numbers the sets of outline stacks whose bounds touch, directly or through others, from 0;
    /// every outline of a set gets the set number as its kind.
    /// </summary>
    private static void AssignOverlapGroups(List<ContourLayer> contourLayers)
    {
        int[] group = new int[contourLayers.Count];
        for (int i = 0; i < group.Length; i++)
        {
            group[i] = -1;
        }
        int next = 0;
        for (int start = 0; start < contourLayers.Count; start++)
        {
            if (group[start] != -1)
            {
                continue;
            }
            Queue<int> queue = new Queue<int>();
            queue.Enqueue(start);
            group[start] = next;
            while (queue.Count > 0)
            {
                int current = queue.Dequeue();
                for (int other = 0; other < contourLayers.Count; other++)
                {
                    if (group[other] == -1 && contourLayers[other].GetExtent().Intersects(contourLayers[current].GetExtent()))
                    {
                        group[other] = next;
                        queue.Enqueue(other);
                    }
                }
            }
            next++;
        }
        for (int i = 0; i < contourLayers.Count; i++)
        {
            contourLayers[i].AssignLevelIndex(group[i]);
        }
    }

    /// <summary>Moves the outlines into the layer of their segment.</summary>
    private void DistributeToLayers(List<ContourLayer> contourLayers)
    {
        foreach (ContourLayer contourLayer in contourLayers)
        {
            List<Chunk>[] levels = contourLayer.GetContourLevels();
            for (int level = 0; level < levels.Length; level++)
            {
                int target = contourLayer.OffsetFromMinIndex(level);
                if (target < 0 || target >= Layers.Count)
                {
                    continue;
                }
                foreach (Chunk chunk in levels[level])
                {
                    chunk.LayerIndex = target;
                    chunk.Exposure = segments[target].Width;
                    Layers[target].GetItems().Add(chunk);
                }
            }
        }
    }

    /// <summary>
    /// The outlines of imported slice files, mapped through the file mesh's transform and placed
    /// in the segment whose band holds their height (outside every band: dropped).
    /// </summary>
    private void AddSliceObjectOutlines(float epsilon)
    {
        foreach (SliceObject sliceObject in sliceObjects)
        {
            foreach (CurvesDisplay curves in sliceObject.GetMeshes().OfType<CurvesDisplay>())
            {
                if (curves.GetLayers() == null)
                {
                    continue;
                }
                foreach (KeyValuePair<float, List<Vector2[]>> layer in curves.GetLayers())
                {
                    foreach (Vector2[] outline in layer.Value)
                    {
                        if (outline == null || outline.Length < 3)
                        {
                            continue;
                        }
                        List<DoublePoint> points = new List<DoublePoint>(outline.Length);
                        float z = 0f;
                        foreach (Vector2 point in outline)
                        {
                            Vector3 moved = curves.TransformPoint(new Vector3(point.X, point.Y, layer.Key));
                            points.Add(new DoublePoint(moved.X, moved.Y));
                            z = moved.Z;
                        }
                        int target = FindSegment(z);
                        if (target < 0)
                        {
                            continue;
                        }
                        if (epsilon > 0f)
                        {
                            points = PolylineMath.SimplifyDouglasPeucker(points, epsilon);
                        }
                        Chunk chunk = new Chunk(points, segments[target].Center, 0, false, target, false, sliceObject.Id, sliceObject.PrintProfileId, segments[target].Width);
                        Layers[target].GetItems().Add(chunk);
                    }
                }
            }
        }
    }

    private int FindSegment(float z)
    {
        for (int i = 0; i < segments.Count; i++)
        {
            if (z >= segments[i].GetBottom() && z < segments[i].GetTop())
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>Every correction runs on each layer; layers are independent, so they may run side by side.</summary>
    private void RunCorrections()
    {
        if (Corrections == null || Corrections.Count == 0)
        {
            return;
        }
        ParallelRunner.TimedLoopWithStop(useParallel, true, LocalizedStrings.LocalizedText1333(), IsCancelled ?? (() => false), 0, Layers.Count, (index, state) =>
        {
            foreach (CorrectionBase correction in Corrections)
            {
                correction.Apply(Layers[index]);
            }
        });
    }

    /// <summary>
    /// Each support command first sees the whole stack (PostProcess builds what its layer step
    /// reads), then runs on every layer in order: top down for active commands, which carry
    /// outlines from the layer above into the one below, bottom up for the others.
    /// </summary>
    private void RunSupportCommands()
    {
        if (SupportCommands == null)
        {
            return;
        }
        foreach (SupportCommandBase command in SupportCommands)
        {
            if (Cancelled())
            {
                return;
            }
            command.PostProcess(Layers);
            for (int step = 0; step < Layers.Count; step++)
            {
                if (Cancelled())
                {
                    return;
                }
                int index = command.IsActive ? Layers.Count - step - 1 : step;
                command.Do(Layers[index].GetItems(), index, Layers);
                ProgressReporter.Progress(step + 1, Layers.Count, command.GetName());
            }
        }
    }

    /// <summary>Drops outlines without points and orders each layer by object id, so the result does not depend on thread timing.</summary>
    private void RemoveEmptyOutlines()
    {
        foreach (BuildLayer layer in Layers)
        {
            List<Chunk> items = layer.GetItems() ?? new List<Chunk>();
            layer.SetItems(items.Where(chunk => chunk.Points != null && chunk.Points.Count > 0).OrderBy(chunk => chunk.ObjectId).ToList());
        }
    }

    private sealed class SliceEntry
    {
        public readonly Guid ObjectId;
        public readonly Guid ProfileId;
        public readonly MeshModel Mesh;
        public readonly bool IsSupport;
        public readonly bool IsNegative;

        public SliceEntry(Guid objectId, Guid profileId, MeshModel mesh, bool isSupport, bool isNegative)
        {
            ObjectId = objectId;
            ProfileId = profileId;
            Mesh = mesh;
            IsSupport = isSupport;
            IsNegative = isNegative;
        }
    }
}
