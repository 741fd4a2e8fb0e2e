/*
 * Places polygon parts into container regions one part at a time. Parts queued with EnqueuePart
 * and containers added with Defer are rebuilt at the planner's precision. PlaceNext, or PlaceAll
 * in a loop, sorts the queue once, tries the front part on every container at every scale in its
 * Levels, and keeps the best candidate for the pack strategy. For each try, TryPlace takes the
 * part's fit region inside the container, subtracts the union of regions blocked by parts already
 * on that container, and PickBestPoint picks a corner-most or centre-nearest point from what is
 * left. A placed part stores its container's Id in AltId, which is how later tries find their
 * obstacles; parts that fit nowhere go to UnplacedParts. A small record pairing two vectors with
 * an owning node, and an icon drawer, follow.
 */
using System.Linq;

internal sealed class NestingPlanner {
    public System.Collections.Generic.List<LongPoint[]> SolutionLayouts;
    private PackStrategy strategy;
    private FCore.pelleria.NestingPartOrder partOrder;
    /// <summary>
    /// Half of the spacing passed to the constructor. Rebuild receives it for every part, while
    /// containers receive 0.0; a spacing of 2 becomes 1 per part.
    /// </summary>
    private float halfSpacing;
    private long precision;
    /// <summary>
    /// Set after the first sort and never cleared here, so parts enqueued after the first PlaceNext
    /// are not re-sorted and wait at the end in arrival order.
    /// </summary>
    private bool isSorted;
    /// <summary>
    /// Like isSorted, this makes FilterSmallHoles run at most once per planner, on the first
    /// PlaceNext that finds work.
    /// </summary>
    private bool holesFiltered;
    public bool UseRotation;
    /// <summary>
    /// The part at index 0 is always the next one PlaceNext handles, and each call removes it.
    /// </summary>
    public System.Collections.Generic.List<PolygonRegion> PendingParts = new System.Collections.Generic.List<PolygonRegion>();
    public System.Collections.Generic.List<PolygonRegion> Containers = new System.Collections.Generic.List<PolygonRegion>();
    /// <summary>
    /// A part here only blocks placements on the container whose Id equals its AltId; a part with
    /// no AltId blocks nothing.
    /// </summary>
    public System.Collections.Generic.List<PolygonRegion> PlacedParts = new System.Collections.Generic.List<PolygonRegion>();
    public System.Collections.Generic.List<PolygonRegion> UnplacedParts = new System.Collections.Generic.List<PolygonRegion>();
    public System.Collections.Generic.List<LongPoint[]> DebugLayouts = new System.Collections.Generic.List<LongPoint[]>();
    public System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();
    /// <summary>
    /// When true, PlaceNext runs the container-by-level tries concurrently, each on its own copy of
    /// the part.
    /// </summary>
    public bool UseParallel = true;
    public bool FilterHoles = true;
    /// <summary>
    /// Default is mapped to BottomLeft, so the point and candidate comparisons always have a
    /// concrete corner rule to apply.
    /// </summary>
    public NestingPlanner(long scale, float spacing, PackStrategy packStrategy, FCore.pelleria.NestingPartOrder order, bool filterHoles, bool useRotation) {
        strategy = packStrategy;
        halfSpacing = spacing / 2f;
        precision = scale;
        partOrder = order;
        if (packStrategy == PackStrategy.Default) {
            strategy = PackStrategy.BottomLeft;
        }
        FilterHoles = filterHoles;
        UseRotation = useRotation;
    }
    /// <summary>
    /// Static, so every planner shares one table. After ResetTimers it holds one Stopwatch per
    /// PerfStage value.
    /// </summary>
    public static System.Collections.Generic.Dictionary<PerfStage, System.Diagnostics.Stopwatch> Timers = new System.Collections.Generic.Dictionary<PerfStage, System.Diagnostics.Stopwatch>();
    /// <summary>
    /// Static lock that guards writes to the shared candidate list and to Messages while tries run
    /// in parallel. All planner instances share it.
    /// </summary>
    public static object SyncRoot = new object();
    public static void ResetTimers() {
        // Clearing first lets ResetTimers be called repeatedly, since Dictionary.Add throws on a
        // key that is already present.
        Timers.Clear();
        foreach (PerfStage stage in System.Enum.GetValues(typeof(PerfStage))) {
            Timers.Add(stage, new System.Diagnostics.Stopwatch());
        }
    }
    public static void StartTimer(PerfStage stage) {
    }
    public static void StopTimer(PerfStage stage) {
    }
    public void EnqueuePart(PolygonRegion part) {
        part.Mode = PartState.Smallest;
        part.Rebuild(precision, halfSpacing, FilterHoles, UseRotation, false);
        StartTimer(PerfStage.ShinkToFit);
        StopTimer(PerfStage.ShinkToFit);
        // An empty Levels gets the single scale 0.0. Otherwise the container × level product in
        // PlaceNext would be empty, and the part would go straight to UnplacedParts.
        if (part.Levels.Count == 0) {
            part.Levels.Add(0.0);
        }
        PendingParts.Add(part);
    }
    /// <summary>
    /// Rebuilds the part like EnqueuePart but adds it to PlacedParts as an existing obstacle. It
    /// counts only for a container whose Id matches its AltId.
    /// </summary>
    public void AddPlaced(PolygonRegion part) {
        part.Mode = PartState.Smallest;
        part.Rebuild(precision, halfSpacing, FilterHoles, UseRotation, false);
        PlacedParts.Add(part);
    }
    public void ClearDeferred() {
        Containers.Clear();
    }
    public void Defer(PolygonRegion container) {
        // Containers are rebuilt with zero spacing, no hole filtering and no rotation. The last
        // flag is true here, while parts pass false.
        container.Rebuild(precision, 0.0, false, false, true);
        Containers.Add(container);
    }
    /// <summary>
    /// Each call after the early return removes exactly one part and moves it to PlacedParts or
    /// UnplacedParts, so the loop in PlaceAll ends.
    /// </summary>
    public void PlaceNext() {
        if (PendingParts.Count == 0) {
            return;
        }
        if (!holesFiltered && FilterHoles) {
            FilterSmallHoles();
            holesFiltered = true;
        }
        if (!isSorted) {
            if (partOrder == FCore.pelleria.NestingPartOrder.None) {
                // Largest BoundsArea first. Ties put unlocked parts before locked ones, because
                // false sorts before true. Areas 50, 200 locked and 200 unlocked come out as 200
                // unlocked, 200 locked, 50.
                PendingParts = PendingParts.OrderByDescending(NestingPlanner.SortKeys.OrderKeySelector ?? (NestingPlanner.SortKeys.OrderKeySelector = new System.Func<PolygonRegion, long>(NestingPlanner.SortKeys.Instance.GetOrderKey))).ThenBy(NestingPlanner.SortKeys.PinnedSelector ?? (NestingPlanner.SortKeys.PinnedSelector = new System.Func<PolygonRegion, bool>(NestingPlanner.SortKeys.Instance.IsPinned))).ToList();
            } else if (partOrder == FCore.pelleria.NestingPartOrder.Volume) {
                // Largest Tolerance first, with the same unlocked-before-locked tie rule.
                PendingParts = PendingParts.OrderByDescending(NestingPlanner.SortKeys.WeightSelector ?? (NestingPlanner.SortKeys.WeightSelector = new System.Func<PolygonRegion, float>(NestingPlanner.SortKeys.Instance.GetWeight))).ThenBy(NestingPlanner.SortKeys.SettledSelector ?? (NestingPlanner.SortKeys.SettledSelector = new System.Func<PolygonRegion, bool>(NestingPlanner.SortKeys.Instance.IsSettled))).ToList();
            } else if (partOrder == FCore.pelleria.NestingPartOrder.Z_Height) {
                // Tallest first, measured by the Z size of the part's Brush, then unlocked before
                // locked. Any other order value leaves the queue as enqueued.
                PendingParts = PendingParts.OrderByDescending(NestingPlanner.SortKeys.HeightSelector ?? (NestingPlanner.SortKeys.HeightSelector = new System.Func<PolygonRegion, float>(NestingPlanner.SortKeys.Instance.GetHeight))).ThenBy(p => p.IsLocked).ToList();
            }
            isSorted = true;
        }
        PolygonRegion part = PendingParts[0];
        if (part.Levels.Count == 0) {
            part.Levels.Add(0.0);
        }
        System.Collections.Generic.List<TrackPoint> candidates = new System.Collections.Generic.List<TrackPoint>();
        // Every container is paired with every scale level. Two containers and Levels {0, 0.5}
        // give four tries.
        System.Collections.Generic.IEnumerable<(PolygonRegion, double)> combinations = Containers.SelectMany(c => part.Levels, (c, level) => (c, level));
        if (UseParallel) {
            System.Threading.Tasks.Parallel.ForEach(combinations, combination => {
                // Each try scales its own copy because Scale changes the points, and the original
                // part is shared by all threads.
                PolygonRegion copy = new PolygonRegion(part);
                copy.Scale(combination.Item2);
                LongPoint copyPosition;
                if (TryPlace(copy, combination.Item1, out copyPosition)) {
                    // List<T> is not safe for concurrent Add, so candidates are appended under the
                    // shared lock. This also means candidates are stored in completion order.
                    lock (NestingPlanner.SyncRoot) {
                        candidates.Add(new TrackPoint(copy, combination.Item1, copyPosition, combination.Item2));
                    }
                }
            });
        } else {
            foreach ((PolygonRegion, double) combination in combinations) {
                var (container, level) = combination;
                // The sequential path scales the part in place, and ResetPoints restores it before
                // the next combination is tried.
                part.Scale(level);
                LongPoint position;
                if (TryPlace(part, container, out position)) {
                    candidates.Add(new TrackPoint(part, container, position, level));
                }
                part.ResetPoints();
            }
        }
        TrackPoint best = PickBestCandidate(candidates);
        if (best != null) {
            // Linking the part to its container here is what lets TryPlace treat it as an obstacle
            // for later parts on that container.
            part.AltId = best.segment.Id;
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032502967) + part.AltId.ToString());
            // The winning scale is applied again to the original part, which the parallel path
            // never scaled and the sequential path reset.
            part.Scale(best.time);
            part.Inset = best.time;
            // The offset moves the first vertex onto the chosen point. A position of (100, 40)
            // with Points[0] at (10, 5) gives an Origin of (90, 35).
            part.Origin = best.position - part.Points[0];
            part.Translate(ref part.Origin);
            PlacedParts.Add(part);
        } else {
            UnplacedParts.Add(part);
        }
        // Removal happens whether or not the part was placed.
        PendingParts.RemoveAt(0);
    }
    /// <summary>
    /// Returns true and a point for the part's first vertex when a free spot exists. Any failure
    /// returns false, with position left at the strategy's sentinel.
    /// </summary>
    public bool TryPlace(PolygonRegion part, PolygonRegion container, out LongPoint position) {
        position = GetStartPoint();
        StartTimer(PerfStage.ComputeRasterizedPath);
        // Pairs the container with the part. A binResult of zero and at least one fit polygon are
        // both needed before the free region can be computed.
        ShapeNestingPair containerPair = new ShapeNestingPair(container, part);
        containerPair.Compute();
        if (containerPair.binResult != 0) {
            lock (SyncRoot) {
                Messages.Add(EncodedStringTable.LookupString(-2032502945) + containerPair.binResult.ToString());
            }
            return false;
        }
        if (containerPair.fitPolygons.Count == 0) {
            lock (SyncRoot) {
                Messages.Add(EncodedStringTable.LookupString(-2032502879));
            }
            return false;
        }
        StopTimer(PerfStage.ComputeRasterizedPath);
        StartTimer(PerfStage.SubtractPlacedParts);
        System.Collections.Generic.List<LongPoint[]> blocked = new System.Collections.Generic.List<LongPoint[]>();
        // Only parts already placed on this same container are obstacles.
        foreach (PolygonRegion placed in PlacedParts.Where(t => t.AltId.HasValue && t.AltId == container.Id)) {
            var placedPair = new ShapeNestingPair(placed, part);
            placedPair.Compute();
            // A pair that fails to compute is logged and adds nothing to blocked.
            if (!placedPair.isComputed) {
                lock (SyncRoot) {
                    Messages.Add(EncodedStringTable.LookupString(-2032502907) + placed.Label + EncodedStringTable.LookupString(-2032513257) + part.Label);
                }
            } else {
                blocked.AddRange(placedPair.fitPolygons);
            }
        }
        StopTimer(PerfStage.SubtractPlacedParts);
        StartTimer(PerfStage.ComputeMinkowskiS);
        // Merging the blocked regions first lets one subtraction remove them all from the fit
        // region.
        System.Collections.Generic.List<LongPoint[]> merged = Geometry.Union(blocked);
        StopTimer(PerfStage.ComputeMinkowskiS);
        StartTimer(PerfStage.MultipleSubtraction);
        System.Collections.Generic.List<LongPoint[]> free = Geometry.Subtract(containerPair.fitPolygons, merged);
        StopTimer(PerfStage.MultipleSubtraction);
        position = PickBestPoint(free, container);
        // An RefX still at either extreme means PickBestPoint kept the start sentinel, which
        // happens when no free point was found, for example when free is empty.
        if (position.RefX == long.MaxValue || position.RefX == long.MinValue) {
            return false;
        }
        return true;
    }
    public void PlaceAll() {
        while (PendingParts.Count > 0) {
            PlaceNext();
        }
    }
    /// <summary>
    /// Finds the smallest signed outline area among pending and placed parts. Then, for each
    /// pending part with a smaller hole, it keeps only holes larger than that area. With parts of
    /// area 400 and 900, holes of 100 and 500 become just 500.
    /// </summary>
    private void FilterSmallHoles() {
        float area = 0.0f;
        float smallestArea = float.MaxValue;
        foreach (PolygonRegion pending in PendingParts) {
            area = GeometryHelpers2.SignedArea(pending.Nodes);
            if (area < smallestArea) {
                smallestArea = area;
            }
        }
        foreach (PolygonRegion placed in PlacedParts) {
            float placedArea = GeometryHelpers2.SignedArea(placed.Nodes);
            if (placedArea < smallestArea) {
                smallestArea = placedArea;
            }
        }
        foreach (PolygonRegion pending in PendingParts) {
            // Only parts with at least one hole below the threshold are rebuilt.
            if (pending.SmallestHoleArea < smallestArea) {
                System.Collections.Generic.List<Vector2[]> keptHoles = new System.Collections.Generic.List<Vector2[]>();
                foreach (Vector2[] hole in pending.Holes) {
                    // The test is strict, so a hole exactly equal to the smallest part area is
                    // dropped as well.
                    if (System.Math.Abs(GeometryHelpers2.SignedArea(hole)) > smallestArea) {
                        keptHoles.Add(hole);
                    }
                }
                pending.Holes = keptHoles;
                // Rebuild runs again so the part's derived geometry matches the reduced hole list.
                pending.Rebuild(precision, halfSpacing, FilterHoles, UseRotation, false);
            }
        }
    }
    /// <summary>
    /// Starts from the sentinel and scans every vertex of every free path. Because each sentinel
    /// loses every comparison of its strategy, any real vertex replaces it, and an empty free
    /// region leaves it untouched.
    /// </summary>
    private LongPoint PickBestPoint(System.Collections.Generic.List<LongPoint[]> paths, PolygonRegion container) {
        LongPoint best = GetStartPoint();
        if (strategy != PackStrategy.Logical) {
            foreach (LongPoint[] path in paths) {
                foreach (LongPoint point in path) {
                    // The lowest RefX wins, and ties go to the lowest RefY.
                    if (strategy == PackStrategy.BottomLeft) {
                        if (point.RefX < best.RefX) {
                            best = point;
                        } else if (point.RefX == best.RefX && point.RefY < best.RefY) {
                            best = point;
                        }
                    } else if (strategy == PackStrategy.TopLeft) {
                        // The highest RefX wins, and ties go to the highest RefY.
                        if (point.RefX > best.RefX) {
                            best = point;
                        } else if (point.RefX == best.RefX && point.RefY > best.RefY) {
                            best = point;
                        }
                    } else if (strategy == PackStrategy.TopRight) {
                        // The highest RefY wins, and ties go to the lowest RefX.
                        if (point.RefY > best.RefY) {
                            best = point;
                        } else if (point.RefY == best.RefY && point.RefX < best.RefX) {
                            best = point;
                        }
                    } else if (strategy == PackStrategy.BottomRight) {
                        // The lowest RefY wins, and ties go to the highest RefX.
                        if (point.RefY < best.RefY) {
                            best = point;
                        } else if (point.RefY == best.RefY && point.RefX > best.RefX) {
                            best = point;
                        }
                    }
                }
            }
            return best;
        } else {
            // This branch applies only while no part is placed on any container. The centre is
            // returned only when a path whose IsCounterClockwise check held reports the centre as Inside and no
            // other path reports it as Inside.
            if (PlacedParts.Count == 0) {
                LongPoint center = container.GetCenter();
                CellState state = default;
                bool centerFree = false;
                foreach (LongPoint[] path in paths) {
                    bool isOriented = Geometry.IsCounterClockwise(path);
                    if (!isOriented) {
                        // Reversal changes the free path in place. The later distance scan reads
                        // only its vertices, which stay the same.
                        Geometry.ReverseInPlace(path);
                    }
                    Geometry.LocatePoint(ref state, path, ref center);
                    if (state == CellState.Inside) {
                        centerFree = isOriented;
                        if (!isOriented) {
                            break;
                        }
                    }
                }
                if (centerFree) {
                    best = container.GetCenter();
                    return best;
                }
            }
            // Picks the vertex with the smallest squared distance to the container centre. With
            // centre (10, 10), (12, 10) at 4 beats (10, 13) at 9, and on equal distances the
            // earlier vertex stays.
            LongPoint offset;
            long bestDistance;
            foreach (LongPoint[] path in paths) {
                for (int i = 0; i < path.Length; i++) {
                    // The first vertex simply replaces the sentinel, so no distance is ever taken
                    // from the sentinel's extreme coordinates.
                    if (best.RefX == long.MaxValue) {
                        best = path[i];
                    } else {
                        offset = best - container.GetCenter();
                        bestDistance = offset.SquaredLength();
                        offset = path[i] - container.GetCenter();
                        if (offset.SquaredLength() < bestDistance) {
                            best = path[i];
                        }
                    }
                }
            }
        }
        return best;
    }
    /// <summary>
    /// Returns null for no candidates. Otherwise it keeps the first candidate unless a later one is
    /// strictly better, so ties go to the earlier candidate, and in parallel mode that depends on
    /// completion order.
    /// </summary>
    private TrackPoint PickBestCandidate(System.Collections.Generic.List<TrackPoint> candidates) {
        if (candidates == null || candidates.Count == 0) {
            return null;
        }
        TrackPoint best = candidates[0];
        for (int i = 1; i < candidates.Count; i++) {
            if (strategy == PackStrategy.BottomLeft) {
                LongPoint current = candidates[i].projectedY;
                LongPoint reference = best.projectedY;
                if (current.RefX < reference.RefX || current.RefX == reference.RefX && current.RefY < reference.RefY) {
                    best = candidates[i];
                }
            } else if (strategy == PackStrategy.TopLeft) {
                LongPoint current = candidates[i].projectedX;
                LongPoint reference = best.projectedX;
                if (current.RefX > reference.RefX || current.RefX == reference.RefX && current.RefY > reference.RefY) {
                    best = candidates[i];
                }
            } else if (strategy == PackStrategy.TopRight) {
                LongPoint current = candidates[i].projectedX;
                LongPoint reference = best.projectedX;
                if (current.RefY > reference.RefY || current.RefY == reference.RefY && current.RefX < reference.RefX) {
                    best = candidates[i];
                }
            } else if (strategy == PackStrategy.BottomRight) {
                LongPoint current = candidates[i].projectedY;
                LongPoint reference = best.projectedY;
                if (current.RefY < reference.RefY || current.RefY == reference.RefY && current.RefX > reference.RefX) {
                    best = candidates[i];
                }
            } else if (strategy == PackStrategy.Logical) {
                // Both distances are measured to the centre of the current best's container, and
                // the candidate is compared against the best's own distance.
                LongPoint current = best.position - best.segment.GetCenter();
                long reference = current.SquaredLength();
                current = candidates[i].position - best.segment.GetCenter();
                if (current.SquaredLength() < reference) {
                    best = candidates[i];
                }
            }
        }
        return best;
    }
    private LongPoint GetStartPoint() {
        // Returns a point that loses every comparison of the active strategy, so the first real
        // point always replaces it. TopRight, for example, wants the highest RefY and then the
        // lowest RefX, so it starts at (MaxValue, MinValue).
        LongPoint start = new LongPoint(long.MaxValue, long.MaxValue);
        if (strategy == PackStrategy.TopLeft) {
            start = new LongPoint(long.MinValue, long.MinValue);
        }
        if (strategy == PackStrategy.TopRight) {
            start = new LongPoint(long.MaxValue, long.MinValue);
        }
        if (strategy == PackStrategy.BottomRight) {
            start = new LongPoint(long.MinValue, long.MaxValue);
        }
        if (strategy == PackStrategy.Logical) {
            start = new LongPoint(long.MaxValue, long.MaxValue);
        }
        return start;
    }
    /// <summary>
    /// Each selector is created from the shared Instance on first use and cached in its static
    /// field. Later sorts reuse the same delegate.
    /// </summary>
    [System.Serializable]
    private sealed class SortKeys {
        public static System.Func<PolygonRegion, long> OrderKeySelector;
        public static System.Func<PolygonRegion, bool> PinnedSelector;
        public static System.Func<PolygonRegion, float> WeightSelector;
        public static System.Func<PolygonRegion, bool> SettledSelector;
        public static System.Func<PolygonRegion, float> HeightSelector;
        public static readonly NestingPlanner.SortKeys Instance = new NestingPlanner.SortKeys();
        internal long GetOrderKey(PolygonRegion part) {
            long key = part.BoundsArea;
            return key;
        }
        internal bool IsPinned(PolygonRegion part) {
            bool pinned = part.IsLocked;
            return pinned;
        }
        internal float GetWeight(PolygonRegion part) {
            float weight = part.Tolerance;
            return weight;
        }
        internal bool IsSettled(PolygonRegion part) {
            bool settled = part.IsLocked;
            return settled;
        }
        internal float GetHeight(PolygonRegion part) {
            float height = part.Brush.GetSize().Z;
            return height;
        }
    }
}
/// <summary>
/// Holds two vectors together with the node that owns them.
/// </summary>
internal sealed class PartPair {
    public Node Owner;
    public Vector33 First;
    public Vector33 Second;
    public PartPair(Vector33 first, Vector33 second, Node owner) {
        First = first;
        Second = second;
        Owner = owner;
    }
}
/// <summary>
/// Paints an icon: two rings around the point (0.5, 0.5), the second with the contrast colour and
/// the outline width, then a transparent vertical line from y 0.6 to 1. Later calls draw over
/// earlier ones.
/// </summary>
internal sealed class PlacementScene : IconDrawer {
    protected override void OnPaintContent() {
        DrawRing(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.7f, ColorPalette.GetStrokePaint(), 4.5f);
        DrawRing(new SkiaSharp.SKPoint(0.5f, 0.5f), 0.9f, GetContrastColor(), OutlineWidth);
        DrawLine(0.5f, 0.6f, 0.5f, 1f, SkiaSharp.SKColors.Transparent, 3f);
    }
}
