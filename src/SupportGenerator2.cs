/*
 * Runs a background support analysis over a list of parts. For each part whose first mesh is a
 * FaceMesh, it waits until the part is idle and records ridge vertices. It then slices the part
 * into contour layers and runs the enabled searches on them: collision tips, shallow edge runs,
 * clusters, shells and large parts. Optionally it builds a shaded raster atlas and checks the
 * supports for bridges. The searches set flags on the same contour objects, so their order in
 * Execute matters. All results go into public dictionaries keyed by part Id. At the end the status
 * bar is cleared and the callback receives the failed state.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

/// <summary>
/// One instance handles one batch of parts. Results accumulate in the dictionaries and are never
/// cleared, so Dictionary.Add throws if the same part Id comes up twice.
/// </summary>
public sealed class SupportGenerator2 : BackgroundTask, IComputeJob, IDisposable
{
    /// <summary>
    /// Parts are processed in list order, and a part's list index is the progress value passed to
    /// GetContext.
    /// </summary>
    private List<RenderContext> parts;
    /// <summary>
    /// Each switch enables one step in Execute. Any of the shell, cluster, collision-tip,
    /// shallow-part or large-part switches makes Execute slice the part into contour layers,
    /// because all five need them.
    /// </summary>
    private bool findShells;
    private bool findClusters;
    private bool checkBridges;
    private bool findCollisionTips;
    private bool findShallowParts;
    private bool findLargeParts;
    private bool buildRaster;

    //Processing
    public Dictionary<Guid, List<PlaneSpan>> RegionsByPart = new Dictionary<Guid, List<PlaneSpan>>();
    public Dictionary<Guid, List<LayerGroup>> ShellsByPart = new Dictionary<Guid, List<LayerGroup>>();
    public Dictionary<Guid, List<ShapeGroup>> ClustersByPart = new Dictionary<Guid, List<ShapeGroup>>();
    public Dictionary<Guid, List<LargePart>> LargePartsByPart = new Dictionary<Guid, List<LargePart>>();
    /// <summary>
    /// Filled by FindCollisionTips with a single collection, and only when at least one contour
    /// lies outside its nearest tip sphere.
    /// </summary>
    public Dictionary<Guid, List<ElementCollection>> SupportPartsByPart = new Dictionary<Guid, List<ElementCollection>>();
    /// <summary>
    /// Gets an entry only when checkBridges is on.
    /// </summary>
    public Dictionary<Guid, bool> HasBridgeByPart = new Dictionary<Guid, bool>();
    /// <summary>
    /// Set only by FindClusters. ClustersByPart gets an entry only when this value is true.
    /// </summary>
    public Dictionary<Guid, bool> IsSolidByPart = new Dictionary<Guid, bool>();
    /// <summary>
    /// Holds the quads of edge runs that FindShallowParts accepted.
    /// </summary>
    public Dictionary<Guid, List<ShallowPart>> ShallowRunsByPart = new Dictionary<Guid, List<ShallowPart>>();
    //Rendering
    public Dictionary<Guid, byte[]> RasterByPart = new Dictionary<Guid, byte[]>();
    public Dictionary<Guid, SliceHeader> RasterInfoByPart = new Dictionary<Guid, SliceHeader>();

    /// <summary>
    /// Slice height for the analysis pass. UpdateLayerThickness sets it again for every part.
    /// </summary>
    private float layerThickness = 0.05f;

    /// <summary>
    /// Only stores its arguments; all work happens in Execute.
    /// </summary>
    public SupportGenerator2(LogCallback log, NotifyHandler notify, List<RenderContext> parts, bool findShells, bool findClusters, bool checkBridges, bool findCollisionTips, bool findShallowParts, bool findLargeParts, bool buildRaster) : base(notify, log)
    {
        this.parts = parts;
        this.findShells = findShells;
        this.findClusters = findClusters;
        this.checkBridges = checkBridges;
        this.findCollisionTips = findCollisionTips;
        this.findShallowParts = findShallowParts;
        this.findLargeParts = findLargeParts;
        this.buildRaster = buildRaster;
    }

    /// <summary>
    /// A failure makes each remaining part skip its work through continue. The loop still ends
    /// normally, after which the status is cleared and the callback is invoked.
    /// </summary>
    protected override void Execute()
    {
        AppHost.GetStatusBar().ShowStatus(ResourceStrings2.SupportAnalysis(), ItemKind.Analysis, ValidationResult.Running);

        foreach (RenderContext part in parts)
        {
            if (IsFailed())
                continue;

            // Only the first mesh is analysed, and only when it is a FaceMesh. Any other part gets
            // no entry in any dictionary.
            Mesh mesh = part.GetMeshes().FirstOrDefault();
            if (mesh == null || !(mesh is FaceMesh))
                continue;

            // wait until the part is ready
            while (part.IsBusy())
            {
                // Polls every 100 ms with no time limit, so a part that stays busy holds up the
                // whole task.
                Thread.Sleep(100);
            }

            if (IsFailed())
                continue;

            // Progress is reported as the part's list index out of the list count.
            GetContext()?.Invoke(string.Concat(ResourceStrings2.AnalyzingPart(), ResourceStrings.GetString(1582503020), part.Name), parts.IndexOf(part), parts.Count, null);
            RegionsByPart.Add(part.Id, mesh.GetRidgeVertices(mesh.GetWorldVertices()));

            if (IsFailed())
                continue;

            if (findShells || findClusters || findCollisionTips || findShallowParts || findLargeParts)
            {
                float modelHeight = LayerMath.GetModelHeight(part);
                // Settings are read again for each part, so a slicer change between parts applies
                // to the next part.
                UpdateLayerThickness();

                // Trimming, trend removal and separate tracks are set only for this analysis
                // slicing. SliceForRaster builds its layers without them.
                TimelineBuilder builder = new TimelineBuilder(LayerMath.CreateLayers(modelHeight, layerThickness), true);
                builder.TrimStartEnabled = true;
                builder.TrimEndEnabled = true;
                builder.ApplyTrendRemoval = true;
                builder.CancelCheck = IsFailed;
                builder.Processors = new List<ActionHandlerBase>();
                builder.ParallelEnabled = false;
                builder.UseSeparateTracks = true;
                builder.AddEntriesFromProvider(part);

                // With shallow-part detection on, the epsilon is 0 instead of the configured
                // value. FindShallowParts reads one normal per point and skips any contour whose
                // normal count differs from its point count.
                float epsilon = AppSettings.Slicing().CurveReductionEpsilon;
                if (findShallowParts)
                {
                    epsilon = 0f;
                }
                builder.BuildTimeline(epsilon);

                // Index 0 is treated as the bottom layer by every search. An empty result skips
                // the part's raster and bridge steps too, because continue leaves the whole
                // iteration.
                List<Contour>[] layers = builder.GetChannelData();
                if (layers == null || layers.Length == 0)
                    continue;

                if (IsFailed())
                    continue;

                // FindClusters flags contours as reached and clustered. FindShells then adds
                // grouped, support and needs-support flags on those same contours. FindLargeParts
                // calls ResetFlags on every contour before collecting, so changing this order
                // changes what each search finds.
                if (findCollisionTips)
                    FindCollisionTips(layers, part);
                if (findShallowParts)
                    FindShallowParts(layers, part);
                if (findClusters)
                    FindClusters(layers, part);
                if (findShells)
                    FindShells(layers, part);
                if (findLargeParts)
                    FindLargeParts(layers, part);
            }

            // BuildRaster slices the part again at its own resolution, so it also runs when no
            // contour search is enabled.
            if (buildRaster)
                BuildRaster(part);

            if (checkBridges)
            {
                GetContext()?.Invoke(string.Concat(ResourceStrings2.CheckingBridges(), ResourceStrings.GetString(1582503020), part.Name), parts.IndexOf(part), parts.Count, string.Empty);

                bool hasBridge = false;
                // UpdateIntersections is called on every Bendable child, even after one has
                // returned true. The part counts as bridged if any call returns true.
                foreach (ChildItem child in part.GetChildren())
                {
                    if (child is Bendable bendable && bendable.UpdateIntersections(true, false))
                    {
                        hasBridge = true;
                    }
                }
                HasBridgeByPart.Add(part.Id, hasBridge);
            }
        }

        AppHost.GetStatusBar().ClearStatus(ValidationResult.Running);
        // runningFlag, failedFlag and callback come from the base class. The callback gets the
        // final failed state and null.
        runningFlag = false;
        callback.Invoke(failedFlag, null);
    }

    /// <summary>
    /// Maps the slicer's layer setting to a slice height: 100 gives 0.1, 200 gives 0.2 and 25 gives
    /// 0.025. Any other value, or a slicer that is not a SliceBuilder, keeps 0.05. The return in
    /// the 200 case only skips the last comparison.
    /// </summary>
    private void UpdateLayerThickness()
    {
        layerThickness = 0.05f;
        if (AppSettings.CurrentSlicer() is SliceBuilder)
        {
            if (AppSettings.Slicing().LayerThickness == 100f)
            {
                layerThickness = 0.1f;
            }
            if (AppSettings.Slicing().LayerThickness == 200f)
            {
                layerThickness = 0.2f;
                return;
            }
            if (AppSettings.Slicing().LayerThickness == 25f)
            {
                layerThickness = 0.025f;
            }
        }
    }

    /// <summary>
    /// Grouping only happens when MarkReachableContours reports the part as solid. Otherwise
    /// IsSolidByPart records false and no cluster entry is made, but the timing is still logged.
    /// </summary>
    private void FindClusters(List<Contour>[] layers, RenderContext part)
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();

        List<Contour> leaves = new List<Contour>();
        bool isSolid = MarkReachableContours(layers, leaves);
        if (IsFailed())
            return;

        IsSolidByPart.Add(part.Id, isSolid);

        if (isSolid)
        {
            List<ShapeGroup> groups = new List<ShapeGroup>();
            // Runs a breadth-first flood from each leaf through neighbours that are overhangs,
            // were not reached from the bottom and are not yet clustered. A contour is flagged
            // when it is queued rather than when it is dequeued, so it can never enter two groups.
            foreach (Contour leaf in leaves)
            {
                if (IsFailed())
                    return;

                if (!leaf.IsClustered())
                {
                    ShapeGroup group = new ShapeGroup();
                    Queue<Contour> queue = new Queue<Contour>();
                    queue.Enqueue(leaf);
                    leaf.SetClustered(true);
                    while (queue.Count > 0)
                    {
                        Contour current = queue.Dequeue();
                        group.Shapes.Add(current);
                        foreach (Contour neighbour in current.Neighbours().Where(c => c.IsOverhang() && !c.IsReached() && !c.IsClustered()))
                        {
                            neighbour.SetClustered(true);
                            queue.Enqueue(neighbour);
                        }
                    }
                    groups.Add(group);
                }
            }

            if (IsFailed())
                return;

            // Each pass scans all ordered pairs and handles only the first overlapping pair: it
            // calls Subtract on groups[i], removes groups[j] and starts over. For groups A, B, C
            // where only A overlaps C, pass one handles (A, C) and leaves A, B; pass two finds
            // nothing and the loop stops. Breaking right after RemoveAt keeps shifted indices from
            // being used.
            bool merging = true;
            while (merging)
            {
                bool merged = false;
                for (int i = 0; i < groups.Count; i++)
                {
                    for (int j = 0; j < groups.Count; j++)
                    {
                        if (j != i && groups[i].Overlaps(groups[j]))
                        {
                            groups[i].Subtract(groups[j]);
                            groups.RemoveAt(j);
                            merged = true;
                            break;
                        }
                    }
                    if (merged)
                        break;
                }
                if (!merged)
                    merging = false;
            }

            // Only groups that pass IsLargeEnough are stored; an empty list is still recorded.
            List<ShapeGroup> result = groups.Where(g => g.IsLargeEnough()).ToList();
            ClustersByPart.Add(part.Id, result);
        }

        stopwatch.Stop();
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582507928) + stopwatch.ElapsedMilliseconds.ToString() + ResourceStrings.GetString(1582507890));
    }

    /// <summary>
    /// Lists contours that need support, groups connected ones by flood fill, merges groups that
    /// share a stroke and keeps the groups that have a large stroke.
    /// </summary>
    private void FindShells(List<Contour>[] layers, RenderContext part)
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();

        List<Contour> unsupported = new List<Contour>();
        CollectUnsupportedContours(layers, unsupported);
        if (IsFailed())
            return;

        List<LayerGroup> groups = new List<LayerGroup>();
        foreach (Contour contour in unsupported)
        {
            if (IsFailed())
                return;

            if (!contour.IsGrouped())
            {
                LayerGroup group = new LayerGroup();
                Queue<Contour> queue = new Queue<Contour>();
                queue.Enqueue(contour);
                contour.SetGrouped(true);
                while (queue.Count > 0)
                {
                    Contour current = queue.Dequeue();
                    group.Contours.Add(current);
                    // The flood only follows neighbours that need support, lack support and are
                    // ungrouped. A seed from the unsupported list is taken even if HasSupport was
                    // set on it.
                    foreach (Contour neighbour in current.Neighbours().Where(c => c.NeedsSupport() && !c.HasSupport() && !c.IsGrouped()))
                    {
                        neighbour.SetGrouped(true);
                        queue.Enqueue(neighbour);
                    }
                }
                groups.Add(group);
            }
        }

        if (IsFailed())
            return;

        // Uses the same restart-on-first-match merge as FindClusters, with SharesStrokeWith as the
        // test and RemoveStrokes applied to groups[i] before groups[j] is dropped.
        bool merging = true;
        while (merging)
        {
            bool merged = false;
            for (int i = 0; i < groups.Count; i++)
            {
                for (int j = 0; j < groups.Count; j++)
                {
                    if (j != i && groups[i].SharesStrokeWith(groups[j]))
                    {
                        groups[i].RemoveStrokes(groups[j]);
                        groups.RemoveAt(j);
                        merged = true;
                        break;
                    }
                }
                if (merged)
                    break;
            }
            if (!merged)
                merging = false;
        }

        List<LayerGroup> result = groups.Where(g => g.HasLargeStroke()).ToList();
        ShellsByPart.Add(part.Id, result);

        stopwatch.Stop();
        DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582507914), stopwatch);
    }

    /// <summary>
    /// Collects connected runs of contours that are large compared with the machine platform, then
    /// merges runs that overlap.
    /// </summary>
    private void FindLargeParts(List<Contour>[] layers, RenderContext part)
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();

        // ResetFlags is applied to every contour before the collection below starts relying on
        // IsCollected.
        foreach (List<Contour> layer in layers)
        {
            foreach (Contour contour in layer)
            {
                contour.ResetFlags();
            }
        }

        if (IsFailed())
            return;

        // Example: SizeX 100, SizeY 50 and 10 percent for both settings give minCircumference 2 ×
        // 0.1 × 150 = 30 and minArea 100 × 50 × 10 / 100 = 500.
        float minCircumference = 2f * (AppSettings.Support().LargeCircumferencePct / 100f) * (AppSettings.Machine().SizeX + AppSettings.Machine().SizeY);
        float minArea = AppSettings.Machine().SizeY * AppSettings.Machine().SizeX * AppSettings.Support().LargeCrossSectionPct / 100f;

        List<LargePart> largeParts = new List<LargePart>();
        for (int layer = 0; layer < layers.Length; layer++)
        {
            foreach (Contour contour in layers[layer])
            {
                // The negated tests mean a contour is large when area ≥ minArea or circumference ≥
                // minCircumference. A contour with area 600 and circumference 20 qualifies.
                if (!(contour.Area() < minArea) || !(contour.Circumference() < minCircumference))
                {
                    if (!contour.IsCollected())
                    {
                        LargePart largePart = new LargePart();
                        Queue<Contour> queue = new Queue<Contour>();
                        queue.Enqueue(contour);
                        contour.SetCollected(true);
                        while (queue.Count > 0)
                        {
                            Contour current = queue.Dequeue();
                            largePart.Contours.Add(current);
                            // Every unvisited neighbour is flagged, but only large neighbours are
                            // queued. A small contour therefore stops the spread and is never
                            // added to any part.
                            foreach (Contour neighbour in current.Neighbours().Where(c => !c.IsCollected()))
                            {
                                neighbour.SetCollected(true);
                                if (!(neighbour.Area() < minArea) || !(neighbour.Circumference() < minCircumference))
                                {
                                    queue.Enqueue(neighbour);
                                }
                            }
                        }
                        largeParts.Add(largePart);
                    }
                }
            }
        }

        if (IsFailed())
            return;

        // Same restart-on-first-match merge as the other searches. Merge folds largeParts[j] into
        // largeParts[i] before j is removed.
        bool merging = true;
        while (merging)
        {
            bool merged = false;
            for (int i = 0; i < largeParts.Count; i++)
            {
                for (int j = 0; j < largeParts.Count; j++)
                {
                    if (j != i && largeParts[i].Overlaps(largeParts[j]))
                    {
                        largeParts[i].Merge(largeParts[j]);
                        largeParts.RemoveAt(j);
                        merged = true;
                        break;
                    }
                }
                if (merged)
                    break;
            }
            if (!merged)
                merging = false;
        }

        LargePartsByPart.Add(part.Id, largeParts);

        stopwatch.Stop();
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582507959) + stopwatch.ElapsedMilliseconds.ToString() + ResourceStrings.GetString(1582507890));
    }

    /// <summary>
    /// Floods reached flags from seed contours and collects leaves. Returns true with no leaves
    /// when there are no layers. Returns false when the bottom layer is empty or no seed is found.
    /// Otherwise it returns true, with leaves holding unreached outer contours whose below contours
    /// are all reached.
    /// </summary>
    private bool MarkReachableContours(List<Contour>[] layers, List<Contour> leaves)
    {
        if (layers.Length == 0)
            return true;
        if (layers[0].Count == 0)
            return false;

        // Every outer contour on the bottom layer is a seed.
        List<Contour> seeds = new List<Contour>();
        foreach (Contour contour in layers[0])
        {
            if (contour.IsOuter())
                seeds.Add(contour);
        }

        // Above the bottom layer, an outer contour is also a seed when some hole on its layer lies
        // inside, touches, overlaps or equals it. One matching hole is enough, hence the break.
        for (int layer = 1; layer < layers.Length; layer++)
        {
            foreach (Contour outer in layers[layer].Where(c => c.IsOuter()))
            {
                foreach (Contour hole in layers[layer].Where(c => c.IsHole))
                {
                    ContourRelation relation = GeometryUtil.Relate(hole, outer, false);
                    if (relation == ContourRelation.Inside || relation == ContourRelation.Touching || relation == ContourRelation.Overlapping || relation == ContourRelation.Equal)
                    {
                        seeds.Add(outer);
                        break;
                    }
                }
            }
        }

        if (seeds.Count == 0)
            return false;

        foreach (Contour seed in seeds)
        {
            MarkReachable(seed);
        }

        // spread upwards from reached contours in the same and the previous layer
        for (int layer = 1; layer < layers.Length; layer++)
        {
            // The reached list is rebuilt for each unreached contour, so contours reached earlier
            // in the same layer count for later ones. A match calls MarkReachable, which also
            // floods through that contour's neighbours.
            foreach (Contour contour in layers[layer].Where(c => c.IsOuter() && !c.IsReached()))
            {
                List<Contour> reached = layers[layer].Where(c => c.IsReached()).ToList();
                reached.AddRange(layers[layer - 1].Where(c => c.IsReached()).ToList());
                foreach (Contour other in reached)
                {
                    ContourRelation relation = GeometryUtil.Relate(contour, other, false);
                    if (relation == ContourRelation.Overlapping || relation == ContourRelation.Inside || relation == ContourRelation.Equal || relation == ContourRelation.Contains)
                    {
                        MarkReachable(contour);
                    }
                }
            }
        }

        // spread into the next layer
        for (int layer = 1; layer < layers.Length - 1; layer++)
        {
            // The loop stops one layer early because it looks at layer + 1. ToList takes a
            // snapshot of the unreached contours before any of them are marked.
            foreach (Contour contour in layers[layer].Where(c => c.IsOuter() && c.IsReached()))
            {
                foreach (Contour next in layers[layer + 1].Where(c => !c.IsReached()).ToList())
                {
                    ContourRelation relation = GeometryUtil.Relate(contour, next, false);
                    if (relation == ContourRelation.Overlapping || relation == ContourRelation.Inside || relation == ContourRelation.Equal || relation == ContourRelation.Contains)
                    {
                        MarkReachable(next);
                    }
                }
            }
        }

        // Count(...) <= 0 means no unreached contour lies below. A contour with an empty Below()
        // list therefore also becomes a leaf.
        for (int layer = 1; layer < layers.Length; layer++)
        {
            foreach (Contour contour in layers[layer].Where(c => c.IsOuter() && !c.IsReached()))
            {
                if (contour.Below().Count(c => !c.IsReached()) <= 0)
                {
                    leaves.Add(contour);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Breadth-first flood over Neighbours(). A contour is flagged when dequeued, so it may be
    /// queued more than once but is expanded only once. A start that is already reached returns at
    /// once.
    /// </summary>
    private void MarkReachable(Contour start)
    {
        if (start.IsReached())
            return;

        Queue<Contour> queue = new Queue<Contour>();
        queue.Enqueue(start);
        while (queue.Count > 0)
        {
            Contour current = queue.Dequeue();
            if (!current.IsReached())
            {
                current.SetReached(true);
                foreach (Contour neighbour in current.Neighbours())
                {
                    if (!neighbour.IsReached())
                        queue.Enqueue(neighbour);
                }
            }
        }
    }

    private void CollectUnsupportedContours(List<Contour>[] layers, List<Contour> unsupported)
    {
        // outer contours touched by thin contours count as supported
        for (int layer = 1; layer < layers.Length; layer++)
        {
            // Above the bottom layer, a thin contour that lies inside, touches or equals an outer
            // contour on the same layer marks that outer contour as supported.
            foreach (Contour thin in layers[layer].Where(c => c.IsThin))
            {
                foreach (Contour outer in layers[layer].Where(c => c.IsOuter()))
                {
                    ContourRelation relation = GeometryUtil.Relate(thin, outer, false);
                    if (relation == ContourRelation.Inside || relation == ContourRelation.Touching || relation == ContourRelation.Equal)
                    {
                        outer.SetHasSupport(true);
                    }
                }
            }
        }

        for (int layer = 0; layer < layers.Length; layer++)
        {
            foreach (Contour contour in layers[layer])
            {
                // A cup is a hollow: only its hole outlines are looked at.
                if (contour.HasSupport() || contour.IsOuter() || contour.IsThin)
                    continue;

                // Overhangs count as supported here and are never listed.
                if (contour.IsOverhang())
                {
                    contour.SetHasSupport(true);
                    continue;
                }

                bool supported = false;
                if (layer == 0)
                {
                    string platformName = AppSettings.Machine().PlatformStlFileName;
                    // This only applies when a platform file name is set, platform drawing is on
                    // and the platform layer is loaded. Otherwise a bottom-layer contour stays
                    // unsupported and is listed.
                    if (!string.IsNullOrEmpty(platformName) && AppSettings.Machine().PlatformDraw && AppSettings.PlatformLayers.ContainsKey(platformName))
                    {
                        Layer2 platform = AppSettings.PlatformLayers[platformName];
                        bool onPlatform = false;
                        // The contour counts as on the platform when any platform point lies
                        // inside it; the two breaks stop at the first such point.
                        foreach (List<Point2D> polygon in platform.GetPlainGroups())
                        {
                            foreach (Point2D point in polygon)
                            {
                                if (GeometryUtil.LocatePoint(contour.Points, point) == PointLocation.Inside)
                                {
                                    onPlatform = true;
                                    break;
                                }
                            }
                            if (onPlatform)
                                break;
                        }
                        if (onPlatform)
                        {
                            supported = true;
                            contour.SetHasSupport(true);
                        }
                    }
                }
                else if (layers[layer - 1].Count(c => c.IsOuter()) == 0)
                {
                    // With no outer contour in the layer below, the contour is treated as
                    // supported.
                    supported = true;
                    contour.SetHasSupport(true);
                }
                else
                {
                    // supported and HasSupport are set separately. Resting on a contour that needs
                    // support keeps this one out of the list without flagging it. Resting on a
                    // supported contour sets HasSupport but still lists it, unless some other
                    // contour below needs support. An empty Below() list sets neither, so the
                    // contour is listed.
                    foreach (Contour below in contour.Below())
                    {
                        if (below.NeedsSupport())
                            supported = true;
                        if (below.HasSupport())
                            contour.SetHasSupport(true);
                    }
                }

                if (!supported)
                {
                    contour.SetNeedsSupport(true);
                    unsupported.Add(contour);
                }
            }
        }
    }

    private void FindCollisionTips(List<Contour>[] layers, RenderContext part)
    {
        List<Contour> hits = new List<Contour>();
        for (int layer = 1; layer < layers.Length; layer++)
        {
            // Each non-support outer contour is paired with the support contours on its layer that
            // are near it and inside, containing or equal to it. The bottom layer is skipped, and
            // a support contour that matches several outers is added once per match.
            foreach (Contour outer in layers[layer].Where(c => c.IsOuter() && !c.IsSupport))
            {
                foreach (Contour hole in layers[layer].Where(c => c.IsSupport))
                {
                    if (!hole.IsNear(outer))
                        continue;

                    ContourRelation relation = GeometryUtil.Relate(hole, outer, false);
                    if (relation == ContourRelation.Inside || relation == ContourRelation.Contains || relation == ContourRelation.Equal)
                    {
                        hits.Add(hole);
                    }
                }
            }
        }

        if (hits.Count == 0)
            return;

        List<Sphere> tips = new List<Sphere>();
        float marginFactor = AppSettings.Support().ExactPartSupportCollisionTipMarginFactor;
        foreach (ChildItem child in part.GetChildren().Where(c => c is Bendable))
        {
            // Because && binds tighter than ||, enabled tip nodes and all contact nodes, enabled
            // or not, become spheres. Each radius is half the node diameter times the margin
            // factor.
            foreach (BeamNode node in ((Bendable)child).Nodes().Where(n => (n.IsEnabled() && n.GetKind() == SegmentKind.Tip) || n.GetKind() == SegmentKind.Contact))
            {
                tips.Add(new Sphere(node.Position(), node.Diameter() / 2f * marginFactor));
            }
        }

        ElementCollection collection = new ElementCollection();
        foreach (Contour contour in hits)
        {
            Vector3 center = GeometryExtensions.ToVector3d(new Coordinate3D(contour.Centroid(), contour.Z));
            // The nearest sphere is picked by distance from the contour's centroid at its Z. With
            // no spheres, the default radius of float.MaxValue means no point can lie beyond it,
            // so no contour is kept.
            float nearestDistance = float.MaxValue;
            Sphere nearest = new Sphere(Vector3.Zero2, float.MaxValue);
            foreach (Sphere tip in tips)
            {
                Vector3 offset = center - tip.GetCenter();
                float distance = offset.Length();
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearest = tip;
                }
            }

            // A hit is kept when any of its points lies farther from the nearest sphere's centre
            // than that sphere's radius.
            bool outside = false;
            foreach (Point2D point in contour.Points)
            {
                Vector3 offset = GeometryExtensions.ToVector3d(new Coordinate3D(point.X, point.Y, contour.Z)) - nearest.GetCenter();
                if (offset.Length() > nearest.GetRadius())
                {
                    outside = true;
                    break;
                }
            }
            if (outside)
                collection.List.Add(contour);
        }

        if (collection.List.Count > 0)
        {
            List<ElementCollection> collections = new List<ElementCollection>();
            collections.Add(collection);
            // The entry is keyed by the first hit's PartId and holds the single collection.
            SupportPartsByPart.Add(hits.First().PartId, collections);
        }
    }

    /// <summary>
    /// Finds runs of consecutive contour edges whose normal is steep enough, turns each edge into a
    /// vertical quad one slice thick, and keeps runs longer than the configured minimum.
    /// </summary>
    private void FindShallowParts(List<Contour>[] layers, RenderContext part)
    {
        List<ShallowPart> result = new List<ShallowPart>();
        List<ShallowPart> run = new List<ShallowPart>();
        double runLength = 0d;
        // An edge is shallow when its normal's Height exceeds the cosine of the minimum angle. For
        // 30 degrees, minCos is about 0.866, so a normal with Height 0.9 counts.
        float minCos = MathUtil.CosDegrees(AppSettings.Support().ShallowPartMinimumAngle);
        float thickness = 0.05f;

        for (int layer = 0; layer < layers.Length; layer++)
        {
            foreach (Contour contour in layers[layer])
            {
                // Holes, contours without normals and contours whose normal count differs from
                // their point count are skipped.
                if (contour.IsHole || contour.Normals() == null || contour.Points.Count != contour.Normals().Count)
                    continue;

                thickness = contour.Thickness();
                int count = contour.Points.Count;
                for (int i = 0; i < count; i++)
                {
                    if (contour.Normals()[i].Height > minCos)
                    {
                        // Edge i runs from point i to point i + 1, and the last edge wraps back to
                        // point 0.
                        Point2D edge = contour.Points[(i + 1) % count] - contour.Points[i];
                        runLength += edge.Length();

                        // The quad spans the edge from half a contour thickness below Z to half
                        // above. With Z 1.0 and thickness 0.05, that is 0.975 to 1.025.
                        Vector3 bottomStart = new Vector3(contour.Points[i].ToVector2f(), (float)(contour.Z - 0.5 * thickness));
                        Vector3 bottomEnd = new Vector3(contour.Points[(i + 1) % count].ToVector2f(), (float)(contour.Z - 0.5 * thickness));
                        Vector3 topEnd = new Vector3(contour.Points[(i + 1) % count].ToVector2f(), (float)(contour.Z + 0.5 * thickness));
                        Vector3 topStart = new Vector3(contour.Points[i].ToVector2f(), (float)(contour.Z + 0.5 * thickness));
                        run.Add(new ShallowPart(bottomStart, bottomEnd, topEnd, topStart));
                    }
                    else
                    {
                        // A steep edge closes the current run. Example: minimum length 2 and
                        // shallow edges of 0.8, 0.7 and 0.6 give a run length of 2.1, so all three
                        // quads are kept. A run of 1.5 would be dropped.
                        if (run.Count > 0 && runLength > AppSettings.Support().ShallowPartsMinimumLength)
                        {
                            result.AddRange(run);
                        }
                        run.Clear();
                        runLength = 0d;
                    }
                }

                // Runs are flushed at the end of each contour. A run therefore never continues
                // into the next contour, and a run that crosses point 0 is judged as two separate
                // runs.
                if (run.Count > 0 && runLength > AppSettings.Support().ShallowPartsMinimumLength)
                {
                    result.AddRange(run);
                }
                run.Clear();
                runLength = 0d;
            }
        }

        ShallowRunsByPart.Add(part.Id, result);
    }

    /// <summary>
    /// Slices the part into about 100 layers with a pixel size tied to the critical angle, renders
    /// each layer, shades pixels supported from below and packs all layers into one atlas.
    /// </summary>
    private void BuildRaster(RenderContext part)
    {
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582506074));

        BoundingBox box = part.GetBoundingBox();
        float criticalAngle = AppSettings.Analysis().CriticalAngle;
        float layerHeight = box.Size().Height / 100f;
        // One pixel per layer then matches the critical slope. Example: height 20 and angle 45
        // give layerHeight 0.2 and pixelSize 0.2 / tan 45 = 0.2.
        float pixelSize = layerHeight / (float)Math.Tan(MathUtil.DegToRad * criticalAngle);
        float pixelsX = box.Size().X / pixelSize;
        float pixelsY = box.Size().Y / pixelSize;
        float maxPixels = 100f;
        // When both sides are under 100 pixels, pixel size and layer height are scaled by the same
        // factor, which keeps the slope. Continuing the example with X 10 and Y 8: pixelsX is 50,
        // so both values are halved to 0.1, and X becomes 100 pixels.
        if (pixelsX < maxPixels && pixelsY < maxPixels)
        {
            if (pixelsX > pixelsY)
            {
                layerHeight = pixelsX / maxPixels * layerHeight;
                pixelSize = pixelsX / maxPixels * pixelSize;
            }
            else
            {
                layerHeight = pixelsY / maxPixels * layerHeight;
                pixelSize = pixelsY / maxPixels * pixelSize;
            }
        }

        List<Contour>[] layers = SliceForRaster(part, layerHeight, pixelSize);
        // SliceForRaster drops leading empty layers, so layers[0] is the lowest non-empty layer.
        if (failedFlag)
            return;

        SliceHeader header = default(SliceHeader);
        // Min holds the pixel size in X and Y and the layer height.
        header.Min.X = pixelSize;
        header.Min.Y = pixelSize;
        header.Min.Height = layerHeight;

        int padding = 1;
        // Flags and Count hold the image width and height in pixels, each with one extra pixel of
        // padding. Reserved holds the number of layers.
        header.Flags = (int)Math.Ceiling(box.Size().X / pixelSize) + padding;
        header.Count = (int)Math.Ceiling(box.Size().Y / pixelSize) + padding;
        header.Reserved = layers.Length;

        // Offset and Length hold the tiles per row and column, ceil(sqrt(layers)). Id and Version
        // hold the atlas width and height in pixels. Example: 37 layers give 7 × 7 tiles, and
        // 101-pixel-wide images give an atlas 707 pixels wide.
        int tiles = (int)Math.Ceiling(Math.Sqrt(header.Reserved));
        header.Offset = tiles;
        header.Length = tiles;
        header.Id = header.Flags * tiles;
        header.Version = header.Count * tiles;

        // Max is the lower corner of the image volume, centred on the box in X and Y and starting
        // half a layer below the first slice. Origin is the upper corner.
        Vector3 extent = new Vector3(header.Flags * pixelSize, header.Count * pixelSize, header.Reserved * layerHeight);
        header.Max.X = box.Center().X - 0.5f * extent.X;
        header.Max.Y = box.Center().Y - 0.5f * extent.Y;
        header.Max.Height = (float)layers[0][0].Z - 0.5f * layerHeight;
        header.Origin.X = box.Center().X + 0.5f * extent.X;
        header.Origin.Y = box.Center().Y + 0.5f * extent.Y;
        header.Origin.Height = header.Max.Height + header.Reserved * header.Min.Height;

        byte[][] images = RenderLayers(layers, box, header, pixelSize);
        if (failedFlag)
            return;

        foreach (byte[] image in images)
        {
            // Each rendered layer is grown by one pixel in all eight directions, set to 255.
            Dilate(image, true, 255, ref header);
        }

        if (failedFlag)
            return;

        // The copy keeps the dilated solid pixels before shading changes them. supportMasks start
        // all zero, one per layer.
        byte[][] original = CopyImages(images);
        byte[][] supportMasks = new byte[header.Reserved][];
        for (int i = 0; i < header.Reserved; i++)
        {
            supportMasks[i] = new byte[header.Flags * header.Count];
        }

        if (failedFlag)
            return;

        DrawSupportTips(part, supportMasks, ref header);
        if (failedFlag)
            return;

        ApplyShading(images, original, supportMasks, ref header);
        if (failedFlag)
            return;

        PropagateDown(images, ref header);
        if (failedFlag)
            return;

        byte[] atlas = BuildAtlas(images, ref header, part.Id);
        if (failedFlag)
            return;

        RasterByPart.Add(part.Id, atlas);
        RasterInfoByPart.Add(part.Id, header);
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582505999));
    }

    /// <summary>
    /// Slices only the part's first mesh at the raster layer height, with curve reduction epsilon
    /// 0.
    /// </summary>
    private List<Contour>[] SliceForRaster(RenderContext part, float layerHeight, float pixelSize)
    {
        TimelineBuilder builder = new TimelineBuilder(LayerMath.CreateLayers(LayerMath.GetModelHeight(part), layerHeight), true);
        builder.CancelCheck = IsFailed;
        builder.Processors = new List<ActionHandlerBase>();
        builder.ParallelEnabled = false;
        builder.AddEntry(part.Id, Guid.Empty, part.GetMeshes().First());
        builder.BuildTimeline(0f);
        if (failedFlag)
            return null;

        List<Contour>[] allLayers = builder.GetChannelData();
        List<List<Contour>> result = new List<List<Contour>>();
        bool started = false;
        for (int i = 0; i < allLayers.Length; i++)
        {
            // skip the empty layers at the bottom
            if (allLayers[i].Count > 0 | started)
            {
                // Once the first non-empty layer is found, every later layer is kept, including
                // empty ones.
                started = true;
                result.Add(allLayers[i]);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Stamps a filled disc into the support masks for each enabled tip node, on the node's layer
    /// and the layers directly below and above it.
    /// </summary>
    private void DrawSupportTips(RenderContext part, byte[][] masks, ref SliceHeader header)
    {
        float tipScale = 8f;
        foreach (ChildItem child in part.GetChildren())
        {
            Bendable support = child as Bendable;
            if (support == null)
                continue;

            foreach (BeamNode node in support.Nodes().Where(n => n.IsEnabled() && n.GetKind() == SegmentKind.Tip).ToList())
            {
                Vector3 position = node.Position();
                // The radius in pixels is 8 × half the diameter over the pixel size, and at least
                // 2. Example: diameter 0.4 and pixel size 0.1 give 0.5 × 8 × 0.4 / 0.1 = 16.
                int radius = (int)(0.5f * tipScale * node.Diameter() / header.Min.X);
                radius = Math.Max(2, radius);
                int x = (int)((position.X - header.Max.X) / header.Min.X);
                // Rows are flipped so that world Y increases towards the top of the image.
                int y = header.Count - (int)((position.Y - header.Max.Y) / header.Min.Y);
                int layer = (int)((position.Height - header.Max.Height) / header.Min.Height);
                // Tips outside the layer range are ignored. The bounds checks keep the
                // neighbouring layers inside the mask array.
                if (layer >= 0 && layer < header.Reserved)
                {
                    if (layer > 0)
                    {
                        FillCircle(masks[layer - 1], header.Flags, header.Count, 255, radius, x, y);
                    }
                    FillCircle(masks[layer], header.Flags, header.Count, 255, radius, x, y);
                    if (layer < header.Reserved - 1)
                    {
                        FillCircle(masks[layer + 1], header.Flags, header.Count, 255, radius, x, y);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Covers columns and rows from centre − radius to centre + radius − 1, sets pixels whose
    /// squared distance is strictly below radius², and skips anything outside the image.
    /// </summary>
    private void FillCircle(byte[] image, int width, int height, byte value, int radius, int centerX, int centerY)
    {
        int sizeX = 2 * radius;
        int sizeY = 2 * radius;
        int left = centerX - radius;
        int top = centerY - radius;
        int radiusSquared = radius * radius;
        for (int x = left; x < left + sizeX; x++)
        {
            for (int y = top; y < top + sizeY; y++)
            {
                if (x >= 0 && y >= 0 && x <= width - 1 && y <= height - 1)
                {
                    int index = y * width + x;
                    if ((x - centerX) * (x - centerX) + (y - centerY) * (y - centerY) < radiusSquared)
                    {
                        image[index] = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes a deep copy, so later writes to the images leave the copy unchanged.
    /// </summary>
    private byte[][] CopyImages(byte[][] images)
    {
        byte[][] copy = new byte[images.GetLength(0)][];
        for (int i = 0; i < images.GetLength(0); i++)
        {
            copy[i] = new byte[images[i].Length];
            Array.Copy(images[i], copy[i], images[i].Length);
        }
        return copy;
    }

    /// <summary>
    /// Renders each layer in parallel, with its own renderer and buffer per iteration. Each
    /// iteration writes only its own result slot.
    /// </summary>
    private byte[][] RenderLayers(List<Contour>[] layers, BoundingBox box, SliceHeader header, float pixelSize)
    {
        byte[][] result = new byte[layers.Length][];
        ParallelRunner.RunFor(true, false, string.Empty, () => failedFlag, 0, layers.Length, (index, loopState) =>
        {
            PathRenderer renderer = new PathRenderer(new DrawTarget(), ColorType.Gray);
            renderer.AddRectangle(0d, 0d, header.Flags, header.Count);
            PartitionBuilder partitionBuilder = new PartitionBuilder();
            MatchTableDecoder decoder = new MatchTableDecoder();

            foreach (Contour contour in layers[index])
            {
                List<Point2D> points = new List<Point2D>(contour.Points.Count);
                foreach (Point2D point in contour.Points)
                {
                    Vector2 vector = (Vector2)point;
                    // Points are shifted so that the box centre becomes the origin of the
                    // rendering.
                    points.Add(new Point2D((double)(vector.X - box.Center().X), (double)(vector.Y - box.Center().Y)));
                }
                Vector2 size = new Vector2(header.Flags * header.Min.X, header.Count * header.Min.Y);
                IntPair resolution = new IntPair(header.Flags, header.Count);
                renderer.AddSegments(points, size, resolution);
            }

            ILayerData buffer = new SampleBuffer(index, header.Flags, header.Count, null);
            partitionBuilder.Decode(buffer, renderer, decoder, null, null, 0);
            result[index] = buffer.GetData();
        });
        return result;
    }

    /// <summary>
    /// Copies the layer images into a row-major grid of tiles. With 3 tiles per row, layers 0, 1
    /// and 2 start at x 0, Flags and 2 × Flags in the top band, and layer 3 starts at x 0, row
    /// Count.
    /// </summary>
    private byte[] BuildAtlas(byte[][] images, ref SliceHeader header, Guid partId)
    {
        byte[] atlas = new byte[header.Id * header.Version];
        int offsetX = 0;
        int offsetY = 0;
        int tileIndex = 0;
        for (int layer = 0; layer < images.GetLength(0); layer++)
        {
            byte[] image = images[layer];
            for (int y = 0; y < header.Count; y++)
            {
                for (int x = 0; x < header.Flags; x++)
                {
                    int source = y * header.Flags + x;
                    int target = (y + offsetY) * header.Id + offsetX + x;
                    atlas[target] = image[source];
                }
            }
            tileIndex++;
            // After every full row of tiles, the column resets and the row offset moves down by
            // one image height.
            if (tileIndex % header.Offset == 0)
            {
                offsetX = 0;
                offsetY += header.Count;
            }
            else
            {
                offsetX += header.Flags;
            }
        }
        return atlas;
    }

    /// <summary>
    /// Grows nonzero pixels by one pixel into zero neighbours, using 4 directions or 8 when
    /// diagonal is set. Writing into a separate buffer keeps the growth to exactly one pixel per
    /// call.
    /// </summary>
    private void Dilate(byte[] image, bool diagonal, byte value, ref SliceHeader header)
    {
        byte[] grown = new byte[image.Length];
        for (int y = 0; y < header.Count; y++)
        {
            for (int x = 0; x < header.Flags; x++)
            {
                int index = y * header.Flags + x;
                if (x > 0)
                {
                    int left = index - 1;
                    if (image[index] > 0 && image[left] == 0)
                        grown[left] = value;
                }
                if (x < header.Flags - 1)
                {
                    int right = index + 1;
                    if (image[index] > 0 && image[right] == 0)
                        grown[right] = value;
                }
                if (y > 0)
                {
                    int up = index - header.Flags;
                    if (image[index] > 0 && image[up] == 0)
                        grown[up] = value;
                }
                if (y < header.Count - 1)
                {
                    int down = index + header.Flags;
                    if (image[index] > 0 && image[down] == 0)
                        grown[down] = value;
                }
                if (diagonal)
                {
                    if (x > 0 && y > 0)
                    {
                        int upLeft = index - 1 - header.Flags;
                        if (image[index] > 0 && image[upLeft] == 0)
                            grown[upLeft] = value;
                    }
                    if (x < header.Flags - 1 && y > 0)
                    {
                        int upRight = index + 1 - header.Flags;
                        if (image[index] > 0 && image[upRight] == 0)
                            grown[upRight] = value;
                    }
                    if (x > 0 && y < header.Count - 1)
                    {
                        int downLeft = index - 1 + header.Flags;
                        if (image[index] > 0 && image[downLeft] == 0)
                            grown[downLeft] = value;
                    }
                    if (x < header.Flags - 1 && y < header.Count - 1)
                    {
                        int downRight = index + 1 + header.Flags;
                        if (image[index] > 0 && image[downRight] == 0)
                            grown[downRight] = value;
                    }
                }
            }
        }
        // Grown pixels are merged afterwards, so pixels that were already set keep their value.
        for (int i = 0; i < grown.Length; i++)
        {
            if (grown[i] > 0)
                image[i] = grown[i];
        }
    }

    /// <summary>
    /// Walks the layers bottom to top and darkens each solid pixel that has support underneath it.
    /// The bottom layer uses the tip masks as support, or its whole solid area when the model
    /// bottom is at or below 0.001.
    /// </summary>
    private void ApplyShading(byte[][] images, byte[][] original, byte[][] supportMasks, ref SliceHeader header)
    {
        byte[] below = supportMasks[0].ToArray();
        if (header.Max.Height <= 0.001f)
        {
            below = original[0].ToArray();
        }

        int pixelCount = header.Count * header.Flags;
        for (int layer = 0; layer < images.GetLength(0); layer++)
        {
            for (int i = 0; i < pixelCount; i++)
            {
                if (original[layer][i] != 0)
                {
                    byte shade = below[i];
                    if (shade > 0)
                    {
                        // A shade of 255 turns the pixel to 0, and a shade of 128 turns it to 127.
                        // Solid pixels with no support below stay at 255.
                        images[layer][i] = (byte)(255 - shade);
                    }
                }
            }

            Array.Clear(below);
            for (int i = 0; i < pixelCount; i++)
            {
                // && binds before ||. A pixel supports the next layer when it was darkened here
                // while solid, or when a tip mask covers it.
                if (images[layer][i] < 255 && original[layer][i] == 255 || supportMasks[layer][i] == 255)
                {
                    below[i] = 255;
                }
            }
            // The 4-direction dilation at 128 lets support spread sideways by one pixel per layer.
            // That spread matches the critical slope the pixel size was built from.
            Dilate(below, false, 128, ref header);
        }
    }

    /// <summary>
    /// A pixel that is 255 in a layer fills an empty pixel at the same spot in the layer below.
    /// Lower layers are handled first, so each pixel reaches only one layer down per call.
    /// </summary>
    private void PropagateDown(byte[][] images, ref SliceHeader header)
    {
        for (int layer = 1; layer < images.GetLength(0); layer++)
        {
            for (int i = 0; i < header.Count * header.Flags; i++)
            {
                if (images[layer][i] == 255 && images[layer - 1][i] == 0)
                {
                    images[layer - 1][i] = 255;
                }
            }
        }
    }
}
