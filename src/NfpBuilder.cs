using System;
using System.Collections.Generic;
using System.Linq;

// Builds the path that one polygon traces while it slides along another one without overlapping it.
internal sealed class NfpBuilder
{
    // The unique Id of this path calculation.
    public Guid Id;
    public PathShape MovingPolygon;
    public PathShape FixedPolygon;
    // The contact candidates found in the current step.
    private List<PageLayoutState> candidates;
    public bool IsDone;
    public PlacementStatus Status;
    public StepMode NextStep;
    public bool HasPath;
    public int IterationCount;
    // Ten times the number of points of both polygons.
    private int maxIterations;
    private bool lastMovedA;
    public int TranslationCount;
    public int SpareCount;
    public bool RequiresSliding;
    public LongVector MinBound;
    public LongVector MaxBound;
    public LongVector TopRightPoint;
    public LongVector BottomLeftPoint;
    public LongVector RightBottomPoint;
    public LongVector LeftTopPoint;
    private List<LongVector> translations = new List<LongVector>();
    public List<LongVector> PathPoints = new List<LongVector>();
    public LongVector CurrentPosition = new LongVector(0L, 0L);
    public LongVector LastPosition = new LongVector(0L, 0L);
    // The candidates that were chosen in the previous steps.
    private List<PageLayoutState> history = new List<PageLayoutState>();
    private int lastIndexA = -1;
    private int lastIndexB = -1;
    public List<LongVector[]> Loops = new List<LongVector[]>();

    public NfpBuilder(PathShape layerA, PathShape layerD)
    {
        MovingPolygon = layerA;
        MovingPolygon.IsReference = true;
        FixedPolygon = layerD;
        Id = Guid.NewGuid();
        // The path starts at the first vertex of the fixed polygon, and every recorded position is
        // measured from that vertex.
        CurrentPosition = layerD.Points[0];
        // Any kind other than Outer means the fixed polygon has to be fitted inside the moving
        // one, so it takes the sliding branch in ComputeMove.
        if (layerA.Kind != PolygonKind.Outer)
        {
            RequiresSliding = true;
        }
        // Caps the sliding loop at ten steps per vertex of both polygons. For example, two
        // quadrilaterals give 10 * (4 + 4) = 80 steps.
        maxIterations = 10 * (MovingPolygon.Points.Length + FixedPolygon.Points.Length);
    }

    // Stores the current path as a loop and finds the bounds and extreme points of all loops.
    public void ComputeExtremes()
    {
        // An empty path adds no loop. If Loops is also empty, the bounds and extreme points keep
        // the sentinel values set below.
        if (PathPoints.Count > 0)
        {
            LongVector[] loop = PathPoints.ToArray();
            Loops.Add(loop);
        }
        // Each bound is seeded with the opposite extreme of long, so the first point always
        // replaces it.
        MinBound = new LongVector(long.MaxValue, long.MaxValue);
        MaxBound = new LongVector(long.MinValue, long.MinValue);
        BottomLeftPoint = new LongVector(long.MaxValue, long.MaxValue);
        TopRightPoint = new LongVector(long.MinValue, long.MinValue);
        // X starts at the maximum and Y at the minimum, so a point further left wins and, on equal
        // X, the higher Y wins.
        LeftTopPoint = new LongVector(long.MaxValue, long.MinValue);
        // X starts at the minimum and Y at the maximum, so a point further right wins and, on
        // equal X, the lower Y wins.
        RightBottomPoint = new LongVector(long.MinValue, long.MaxValue);
        foreach (LongVector[] loop in Loops)
        {
            for (int i = 0; i < loop.Length; i++)
            {
                LongVector point = loop[i];
                if (point.X > MaxBound.X)
                {
                    MaxBound.X = point.X;
                }
                if (point.Y > MaxBound.Y)
                {
                    MaxBound.Y = point.Y;
                }
                if (point.X < MinBound.X)
                {
                    MinBound.X = point.X;
                }
                if (point.Y < MinBound.Y)
                {
                    MinBound.Y = point.Y;
                }
                // The highest Y wins, and ties on Y go to the larger X.
                if (point.Y > TopRightPoint.Y)
                {
                    TopRightPoint = point;
                }
                else if (point.Y == TopRightPoint.Y && point.X > TopRightPoint.X)
                {
                    TopRightPoint = point;
                }
                // The lowest Y wins, and ties on Y go to the smaller X.
                if (point.Y < BottomLeftPoint.Y)
                {
                    BottomLeftPoint = point;
                }
                else if (point.Y == BottomLeftPoint.Y && point.X < BottomLeftPoint.X)
                {
                    BottomLeftPoint = point;
                }
                if (point.X < LeftTopPoint.X)
                {
                    LeftTopPoint = point;
                }
                else if (point.X == LeftTopPoint.X && point.Y > LeftTopPoint.Y)
                {
                    LeftTopPoint = point;
                }
                if (point.X > RightBottomPoint.X)
                {
                    RightBottomPoint = point;
                }
                else if (point.X == RightBottomPoint.X && point.Y < RightBottomPoint.Y)
                {
                    RightBottomPoint = point;
                }
            }
        }
    }

    public void RunStep()
    {
        Profiler2.StartPhase(ProfileSection.NfpStep);
        ComputeMove();
        Profiler2.EndPhase(ProfileSection.NfpStep);
        if ((IterationCount == maxIterations && !IsDone) || (!IsDone && !RequiresSliding))
        {
            BuildTriangulatedSum();
            IsDone = true;
            Status = PlacementStatus.Placed;
            HasPath = true;
        }
    }

    public void ComputeMove()
    {
        if (RequiresSliding)
        {
            // A rectangular container gets a closed rectangular loop in one pass and skips the
            // stepwise contact search.
            if (MovingPolygon.Kind == PolygonKind.Rectangle)
            {
                if (BuildInitialLoop())
                {
                    IsDone = true;
                    ComputeExtremes();
                }
                HasPath = true;
                return;
            }
            TryComputeSlide();
        }
        else
        {
            // Two convex shapes give the whole path as one Minkowski sum, so no sliding is needed.
            if (MovingPolygon.IsConvex() && FixedPolygon.IsConvex())
            {
                BuildConvexSum();
                return;
            }
            MoveByOffset();
        }
        // This point is recorded only on the offset and slide branches, because the rectangle and
        // convex branches have already returned.
        PathPoints.Add(CurrentPosition);
        LastPosition = CurrentPosition;
    }

    public void SortAndProcess(string stage, List<PageLayoutState> states)
    {
        // Visible candidates come first, because false sorts before true and the order is
        // descending.
        foreach (PageLayoutState state in states.OrderByDescending(s => s.isVisible))
        {
            state.ResetLayout();
        }
    }

    // Finds the touching edges, picks the best slide and moves the fixed polygon along it.
    public void ResolveNextContact()
    {
        IterationCount++;
        // The candidates are rebuilt from scratch on every step from the polygons' current
        // positions.
        FindCandidates();
        SortAndProcess(ResourceStrings.GetString(1582506136), candidates);
        foreach (PageLayoutState candidate in candidates)
        {
            ClassifyCandidate(candidate);
        }
        SortAndProcess(ResourceStrings.GetString(1582506115), candidates);
        foreach (PageLayoutState candidate in candidates)
        {
            RejectInvalidCandidate(candidate);
        }
        SortAndProcess(ResourceStrings.GetString(1582506144), candidates);
        foreach (PageLayoutState candidate in candidates)
        {
            ClampToNearestContact(candidate);
        }
        SortAndProcess(ResourceStrings.GetString(1582506312), candidates);
        // Only visible candidates are kept. Slides along the moving polygon's edges come first,
        // then lower edge indices.
        List<PageLayoutState> ordered = candidates
            .Where(c => c.isVisible)
            .OrderByDescending(c => c.isSelected)
            .ThenBy(c => c.pageIndex)
            .ToList();
        // When no contact allows a slide, both polygons are reset and the step ends with
        // NoContact, without moving anything.
        if (ordered.Count == 0)
        {
            MovingPolygon.Reset();
            FixedPolygon.Reset();
            HasPath = true;
            Status = PlacementStatus.NoContact;
            return;
        }
        PageLayoutState chosen = ordered[0];
        // With several choices and a previous step, the candidate nearest in edge order to the
        // last contact on the polygon that moved is preferred, which keeps the trace going round
        // in one direction.
        if (ordered.Count > 1 && lastIndexA > -1)
        {
            if (lastMovedA)
            {
                ordered = ordered
                    .Where(c => c.previousIndex >= 0 && c.nextIndex >= 0)
                    .OrderBy(c => c.previousIndex)
                    .ThenBy(c => c.nextIndex)
                    .ToList();
                if (ordered.Count > 0)
                {
                    chosen = ordered[0];
                }
                else
                {
                    // The filter above left nothing, so the list is rebuilt from all visible
                    // candidates and only the previous-index condition is required.
                    ordered = candidates
                        .Where(c => c.isVisible)
                        .OrderByDescending(c => c.isSelected)
                        .ThenBy(c => c.pageIndex)
                        .ToList();
                    ordered = ordered
                        .Where(c => c.previousIndex >= 0)
                        .OrderBy(c => c.previousIndex)
                        .ThenBy(c => c.nextIndex)
                        .ToList();
                    if (ordered.Count > 0)
                    {
                        chosen = ordered[0];
                    }
                }
            }
            else
            {
                ordered = ordered
                    .Where(c => c.nextIndex >= 0 && c.previousIndex >= 0)
                    .OrderBy(c => c.nextIndex)
                    .ThenBy(c => c.previousIndex)
                    .ToList();
                if (ordered.Count > 0)
                {
                    chosen = ordered[0];
                }
                else
                {
                    // This mirrors the fallback above, keyed on the next index of the fixed
                    // polygon.
                    ordered = candidates
                        .Where(c => c.isVisible)
                        .OrderByDescending(c => c.isSelected)
                        .ThenBy(c => c.pageIndex)
                        .ToList();
                    ordered = ordered
                        .Where(c => c.nextIndex >= 0)
                        .OrderBy(c => c.nextIndex)
                        .ThenBy(c => c.previousIndex)
                        .ToList();
                    if (ordered.Count > 0)
                    {
                        chosen = ordered[0];
                    }
                }
            }
            SortAndProcess(ResourceStrings.GetString(1582506351), ordered);
            if (chosen == null)
            {
                chosen = ordered.OrderBy(c => c.previousIndex).FirstOrDefault();
            }
        }
        // A dirty candidate had its slide shortened. The contact point is inserted as a new vertex
        // so that the next step starts from a real corner.
        if (chosen.isDirty)
        {
            if (chosen.isLocked)
            {
                MovingPolygon.InsertPoint(ref chosen.leftBounds, chosen.startOffset);
                TranslationCount++;
                // Inserting a vertex at or before the chosen edge shifts that edge up by one. For
                // example, an insert at 2 moves edge 3 to edge 4.
                if (chosen.pageIndex > chosen.startOffset)
                {
                    chosen.pageIndex++;
                }
            }
            else if (chosen.isHidden)
            {
                FixedPolygon.InsertPoint(ref chosen.rightBounds, chosen.endOffset);
                TranslationCount++;
                // The same index shift applies to the fixed polygon's edge.
                if (chosen.pageOrder > chosen.endOffset)
                {
                    chosen.pageOrder++;
                }
            }
            if (chosen.isSelected)
            {
                // This adds the end point of the slide along the moving polygon's edge as an extra
                // vertex.
                LongVector point = MovingPolygon.Points[chosen.pageIndex] + chosen.pageBounds;
                MovingPolygon.InsertPoint(ref point, chosen.pageIndex);
                TranslationCount++;
            }
            else
            {
                // For a slide along the fixed polygon's edge, the end point lies behind that
                // vertex, so the slide is subtracted.
                LongVector point = FixedPolygon.Points[chosen.pageOrder] - chosen.pageBounds;
                FixedPolygon.InsertPoint(ref point, chosen.pageOrder);
                TranslationCount++;
            }
        }
        history.Add(chosen);
        // The fixed polygon is the one translated. The moving polygon stays in place during the
        // whole trace.
        FixedPolygon.Translate(ref chosen.pageBounds);
        translations.Add(chosen.pageBounds);
        LongVector.Add(ref CurrentPosition, ref chosen.pageBounds);
        PathPoints.Add(CurrentPosition);
        // These indices feed the previousIndex and nextIndex differences in the next call to
        // ClassifyCandidate.
        lastIndexA = chosen.pageIndex;
        lastIndexB = chosen.pageOrder;
        lastMovedA = chosen.isSelected;
        CountOverlaps();
        OnStepFinished();
        // The path is closed once we are back at the starting position.
        if (CurrentPosition.Equals(PathPoints[0]))
        {
            IsDone = true;
            HasPath = true;
            ComputeExtremes();
            MovingPolygon.Finish();
            FixedPolygon.Finish();
        }
    }

    public void MoveByOffset()
    {
        // This translation puts the fixed polygon's OrbitPoint on the moving polygon's
        // ContactPoint, and the current position follows by the same offset.
        LongVector offset = MovingPolygon.ContactPoint - FixedPolygon.OrbitPoint;
        FixedPolygon.Translate(ref offset);
        LongVector.Add(ref CurrentPosition, ref offset);
    }

    public bool TryComputeSlide()
    {
        LongVector sizeA = MovingPolygon.GetSize();
        LongVector sizeD = FixedPolygon.GetSize();
        // The check fails when the container is smaller than the part on either axis.
        if (sizeA.X < sizeD.X || sizeA.Y < sizeD.Y)
        {
            Status = PlacementStatus.TooLarge;
            return false;
        }
        if (MovingPolygon.Kind == PolygonKind.Rectangle)
        {
            long spareY = MovingPolygon.GetSize().Y - FixedPolygon.GetSize().Y;
            LongVector anchor = FixedPolygon.Anchor;
            long x = MovingPolygon.Anchor.X;
            // The part is centred vertically in the spare height. Integer division rounds down, so
            // a spare height of 7 gives an offset of 3.
            long y = MovingPolygon.Anchor.Y + (anchor.Y - FixedPolygon.MinBound.Y) + spareY / 2L;
            LongVector target = new LongVector(x, y);
            MovingPolygon.InsertPoint(ref target, 1);
            LongVector offset = target - anchor;
            FixedPolygon.Translate(ref offset);
            LongVector.Add(ref CurrentPosition, ref offset);
        }
        else if (MovingPolygon.Kind == PolygonKind.Outer)
        {
            Status = PlacementStatus.InvalidKind;
            return false;
        }
        return true;
    }

    // Builds the rectangular path the fixed polygon can move along inside the moving one.
    public bool BuildInitialLoop()
    {
        LongVector sizeA = MovingPolygon.GetSize();
        LongVector sizeD = FixedPolygon.GetSize();
        if (sizeA.X < sizeD.X || sizeA.Y < sizeD.Y)
        {
            Status = PlacementStatus.TooLarge;
            return false;
        }
        // The free travel on each axis. For example, a 100×50 container and a 30×20 part give
        // spareX = 70 and spareY = 30.
        long spareY = sizeA.Y - sizeD.Y;
        long spareX = sizeA.X - sizeD.X;
        // This keeps the offset of the first vertex from the part's minimum corner, so each path
        // point is where that vertex sits.
        LongVector offset = FixedPolygon.Points[0] - FixedPolygon.MinBound;
        LongVector first = MovingPolygon.MinBound + offset;
        LongVector second = first + new LongVector(spareX, 0L);
        LongVector third = second + new LongVector(0L, spareY);
        LongVector fourth = third + new LongVector(-spareX, 0L);
        // The fifth point equals the first, which closes the rectangle, for example (0,0) → (70,0)
        // → (70,30) → (0,30) → (0,0) relative to the start.
        LongVector fifth = fourth + new LongVector(0L, -spareY);
        PathPoints.Add(first);
        PathPoints.Add(second);
        PathPoints.Add(third);
        PathPoints.Add(fourth);
        PathPoints.Add(fifth);
        // This rectangle loop is complete in one call, and the current position is left at the
        // fixed polygon's first vertex.
        CurrentPosition = FixedPolygon.Points[0];
        LastPosition = FixedPolygon.Points[0];
        HasPath = true;
        return true;
    }

    // Collects all pairs of edges of both polygons that touch or intersect.
    public void FindCandidates()
    {
        candidates = new List<PageLayoutState>();
        IntersectionState hit = default(IntersectionState);
        for (int a = 0; a < MovingPolygon.Points.Length; a++)
        {
            // The modulo pairs the last vertex with vertex 0, so the closing edge is tested as
            // well.
            int nextA = (a + 1) % MovingPolygon.Points.Length;
            for (int d = 0; d < FixedPolygon.Points.Length; d++)
            {
                int nextD = (d + 1) % FixedPolygon.Points.Length;
                // A cheap bounding-box test on the segments runs before the exact intersection
                // test.
                if (MovingPolygon.SegmentMax[a].X >= FixedPolygon.SegmentMin[d].X
                    && MovingPolygon.SegmentMax[a].Y >= FixedPolygon.SegmentMin[d].Y
                    && MovingPolygon.SegmentMin[a].X <= FixedPolygon.SegmentMax[d].X
                    && MovingPolygon.SegmentMin[a].Y <= FixedPolygon.SegmentMax[d].Y
                    && PolygonGeometry.ComputeSegmentIntersection(ref hit, ref MovingPolygon.Points[a], ref MovingPolygon.Points[nextA], ref FixedPolygon.Points[d], ref FixedPolygon.Points[nextD]))
                {
                    candidates.Add(new PageLayoutState(a, d, hit));
                }
            }
        }
    }

    // Works out the slide a contact allows and marks contacts that allow none.
    public void ClassifyCandidate(PageLayoutState a)
    {
        LongVector aStart = MovingPolygon.Points[a.pageIndex];
        LongVector aEnd = MovingPolygon.Points[(a.pageIndex + 1) % MovingPolygon.Points.Length];
        LongVector bStart = FixedPolygon.Points[a.pageOrder];
        LongVector bEnd = FixedPolygon.Points[(a.pageOrder + 1) % FixedPolygon.Points.Length];
        // Any columnIndex set here selects the matching rejection rule in RejectInvalidCandidate.
        // isSelected true means the slide follows an edge of the moving polygon.
        if (a.owner.IsParallel)
        {
            a.columnIndex = 8;
            if (a.owner.IsOppositeDirection)
            {
                // Parallel edges that run in opposite directions allow no slide along each other.
                a.isVisible = false;
            }
            else
            {
                LongVector.Subtract(ref aEnd, ref bEnd, out a.pageBounds);
                a.isSelected = true;
                // A zero slide would not move anything, so the candidate is dropped.
                if (a.pageBounds.X == 0L && a.pageBounds.Y == 0L)
                {
                    a.isVisible = false;
                }
            }
        }
        else if (a.owner.IsVertexTouch())
        {
            if (a.owner.TouchesStartA && a.owner.TouchesStartB)
            {
                // When both edges start at the same vertex, the side of the fixed edge's end point
                // decides which of the two edges gives the slide.
                if (PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref bEnd))
                {
                    LongVector.Subtract(ref bStart, ref bEnd, out a.pageBounds);
                    a.columnIndex = 1;
                    a.isSelected = false;
                }
                else
                {
                    LongVector.Subtract(ref aEnd, ref aStart, out a.pageBounds);
                    a.columnIndex = 2;
                    a.isSelected = true;
                }
            }
            else if (a.owner.TouchesStartA && a.owner.TouchesEndB)
            {
                if (PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref bStart))
                {
                    a.isVisible = false;
                    a.columnIndex = 3;
                }
                else
                {
                    LongVector.Subtract(ref aEnd, ref aStart, out a.pageBounds);
                    a.columnIndex = 4;
                    a.isSelected = true;
                }
            }
            else if (a.owner.TouchesEndA && a.owner.TouchesStartB)
            {
                if (PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref bEnd))
                {
                    a.isVisible = false;
                    a.columnIndex = 5;
                }
                else
                {
                    LongVector.Subtract(ref bStart, ref bEnd, out a.pageBounds);
                    a.columnIndex = 6;
                    a.isSelected = false;
                }
            }
            else if (a.owner.TouchesEndA && a.owner.TouchesEndB)
            {
                // Touching at both end points gives no slide here, and only columnIndex 7 is kept
                // for the rejection rules.
                a.isVisible = false;
                a.columnIndex = 7;
            }
        }
        else if (a.owner.IsEdgeTouch())
        {
            if (a.owner.TouchesStartA)
            {
                LongVector.Subtract(ref aStart, ref bEnd, out a.pageBounds);
                a.columnIndex = 9;
                a.isSelected = false;
            }
            else if (a.owner.TouchesEndA)
            {
                LongVector.Subtract(ref aEnd, ref bEnd, out a.pageBounds);
                a.columnIndex = 10;
                a.isSelected = false;
            }
            else if (a.owner.TouchesStartB)
            {
                LongVector.Subtract(ref aEnd, ref bStart, out a.pageBounds);
                a.columnIndex = 11;
                a.isSelected = true;
            }
            else if (a.owner.TouchesEndB)
            {
                LongVector.Subtract(ref aEnd, ref bEnd, out a.pageBounds);
                a.columnIndex = 12;
                a.isSelected = true;
            }
            else
            {
                // An edge touch has to involve one of the four end points. Anything else aborts
                // the step.
                throw new ArgumentException(ResourceStrings.GetString(1582506266));
            }
        }
        // The edge offsets are measured from the last chosen contact. On the first step both last
        // indices are -1, so each offset is the index plus one.
        a.previousIndex = a.pageIndex - lastIndexA;
        a.nextIndex = a.pageOrder - lastIndexB;
        a.parentIndex = a.previousIndex + a.nextIndex;
    }

    // Drops candidates that would undo the previous step or move into one of the other contacts.
    public void RejectInvalidCandidate(PageLayoutState a)
    {
        if (!a.isVisible)
        {
            return;
        }
        if (history.Count > 0)
        {
            PageLayoutState last = history[history.Count - 1];
            // A slide that exactly negates the previous one along the same edge would undo that
            // step. rowIndex records which rule dropped a candidate, using values from 99 to 117.
            if (last.pageBounds.X == -1L * a.pageBounds.X && last.pageBounds.Y == -1L * a.pageBounds.Y)
            {
                if (last.isSelected && a.isSelected && last.pageIndex == a.pageIndex)
                {
                    a.isVisible = false;
                    a.rowIndex = 99;
                    return;
                }
                if (!last.isSelected && !a.isSelected && last.pageOrder == a.pageOrder)
                {
                    a.isVisible = false;
                    a.rowIndex = 100;
                    return;
                }
            }
        }
        LongVector moved = new LongVector(0L, 0L);
        LongVector aStart = new LongVector(0L, 0L);
        LongVector aEnd = new LongVector(0L, 0L);
        LongVector bStart = new LongVector(0L, 0L);
        LongVector bEnd = new LongVector(0L, 0L);
        foreach (PageLayoutState other in candidates)
        {
            // A candidate is never tested against itself.
            if (other.pageIndex == a.pageIndex && other.pageOrder == a.pageOrder)
            {
                continue;
            }
            // This is the other contact's touch point moved by this candidate's slide. It is
            // tested against the sides of that contact's edges.
            LongVector.Add(ref other.owner.Point, ref a.pageBounds, out moved);
            aStart = MovingPolygon.Points[other.pageIndex];
            aEnd = MovingPolygon.Points[(other.pageIndex + 1) % MovingPolygon.Points.Length];
            bStart = FixedPolygon.Points[other.pageOrder];
            bEnd = FixedPolygon.Points[(other.pageOrder + 1) % FixedPolygon.Points.Length];
            switch (other.columnIndex)
            {
                case 1:
                    if (PolygonGeometry.IsRightOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsRightOf(ref bStart, ref bEnd, ref moved))
                    {
                        a.isVisible = false;
                        a.rowIndex = 101;
                        return;
                    }
                    break;
                case 2:
                    if (PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsLeftOf(ref bStart, ref bEnd, ref moved))
                    {
                        a.isVisible = false;
                        a.rowIndex = 102;
                        return;
                    }
                    break;
                case 3:
                    if (PolygonGeometry.IsRightOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsLeftOf(ref bStart, ref bEnd, ref moved))
                    {
                        a.isVisible = false;
                        a.rowIndex = 103;
                        return;
                    }
                    break;
                case 4:
                    if (PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsRightOf(ref bStart, ref bEnd, ref moved))
                    {
                        a.isVisible = false;
                        a.rowIndex = 104;
                        return;
                    }
                    break;
                case 5:
                    if (PolygonGeometry.IsRightOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsLeftOf(ref bStart, ref bEnd, ref moved))
                    {
                        a.isVisible = false;
                        a.rowIndex = 105;
                        return;
                    }
                    break;
                case 6:
                    if (PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsRightOf(ref bStart, ref bEnd, ref moved))
                    {
                        a.isVisible = false;
                        a.rowIndex = 106;
                        return;
                    }
                    break;
                case 7:
                    if (PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref bStart))
                    {
                        if (PolygonGeometry.IsRightOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsRightOf(ref bStart, ref bEnd, ref moved))
                        {
                            a.isVisible = false;
                            a.rowIndex = 107;
                            return;
                        }
                        break;
                    }
                    if (PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsLeftOf(ref bStart, ref bEnd, ref moved))
                    {
                        a.isVisible = false;
                        a.rowIndex = 108;
                        return;
                    }
                    break;
                case 8:
                    // Opposite parallel edges never drop a candidate. When they overlap, they
                    // switch NextStep to Slide instead.
                    if (other.owner.IsOppositeDirection)
                    {
                        if (other.owner.IsOverlapping)
                        {
                            NextStep = StepMode.Slide;
                        }
                        break;
                    }
                    if (other.owner.IsOverlapping && PolygonGeometry.IsRightOf(ref bStart, ref bEnd, ref moved))
                    {
                        a.isVisible = false;
                        a.rowIndex = 109;
                        return;
                    }
                    break;
                case 9:
                    if (PolygonGeometry.IsRightOf(ref bStart, ref bEnd, ref moved) && PolygonGeometry.IsRightOf(ref bStart, ref bEnd, ref aEnd))
                    {
                        a.isVisible = false;
                        a.rowIndex = 110;
                        return;
                    }
                    if (PolygonGeometry.IsLeftOf(ref bStart, ref bEnd, ref moved) && PolygonGeometry.IsLeftOf(ref bStart, ref bEnd, ref aEnd))
                    {
                        a.isVisible = false;
                        a.rowIndex = 111;
                        return;
                    }
                    break;
                case 10:
                    if (PolygonGeometry.IsRightOf(ref bStart, ref bEnd, ref moved) && PolygonGeometry.IsRightOf(ref bStart, ref bEnd, ref aStart))
                    {
                        a.isVisible = false;
                        a.rowIndex = 112;
                        return;
                    }
                    if (PolygonGeometry.IsLeftOf(ref bStart, ref bEnd, ref moved) && PolygonGeometry.IsLeftOf(ref bStart, ref bEnd, ref aStart))
                    {
                        a.isVisible = false;
                        a.rowIndex = 113;
                        return;
                    }
                    break;
                case 11:
                    if (PolygonGeometry.IsRightOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref bEnd))
                    {
                        a.isVisible = false;
                        a.rowIndex = 114;
                        return;
                    }
                    if (PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsRightOf(ref aStart, ref aEnd, ref bEnd))
                    {
                        a.isVisible = false;
                        a.rowIndex = 115;
                        return;
                    }
                    break;
                case 12:
                    if (PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsRightOf(ref aStart, ref aEnd, ref bStart))
                    {
                        a.isVisible = false;
                        a.rowIndex = 116;
                        return;
                    }
                    if (PolygonGeometry.IsRightOf(ref aStart, ref aEnd, ref moved) && PolygonGeometry.IsLeftOf(ref aStart, ref aEnd, ref bStart))
                    {
                        a.isVisible = false;
                        a.rowIndex = 117;
                        return;
                    }
                    break;
            }
        }
    }

    // Shortens the slide of a candidate to the nearest point where the polygons would touch.
    public void ClampToNearestContact(PageLayoutState a)
    {
        if (!a.isVisible)
        {
            return;
        }
        // A slide cut down to zero would stall the trace, so the candidate is dropped.
        if (a.pageBounds.X == 0L && a.pageBounds.Y == 0L)
        {
            a.isVisible = false;
            return;
        }
        if (a.isSelected)
        {
            LongVector target;
            LongVector.Add(ref FixedPolygon.Points[0], ref a.pageBounds, out target);
            LongVector start = PathPoints[0];
            // If the slide passes through the starting point of the path, it is cut off there so
            // that the loop closes exactly on PathPoints[0].
            if (PolygonGeometry.IsPointStrictlyOnSegment(ref FixedPolygon.Points[0], ref target, ref start))
            {
                a.pageBounds = start - FixedPolygon.Points[0];
                a.isDirty = true;
                return;
            }
        }
        LongVector moved = new LongVector(0L, 0L);
        LongVector best = a.pageBounds;
        // Squared lengths avoid square roots. Only strictly shorter hits replace the current best,
        // so the earlier hit wins a tie.
        long originalLength = LongVector.SquaredLength(ref a.pageBounds);
        long bestLength = originalLength;
        LongVector min = new LongVector(0L, 0L);
        LongVector max = new LongVector(0L, 0L);
        IntersectionState hit = default(IntersectionState);
        // First, each fixed vertex is swept forward along the slide against the moving polygon's
        // edges.
        for (int i = 0; i < FixedPolygon.Points.Length; i++)
        {
            LongVector.Add(ref FixedPolygon.Points[i], ref a.pageBounds, out moved);
            min.X = Math.Min(FixedPolygon.Points[i].X, moved.X);
            min.Y = Math.Min(FixedPolygon.Points[i].Y, moved.Y);
            max.X = Math.Max(FixedPolygon.Points[i].X, moved.X);
            max.Y = Math.Max(FixedPolygon.Points[i].Y, moved.Y);
            for (int j = 0; j < MovingPolygon.Points.Length; j++)
            {
                int next = (j + 1) % MovingPolygon.Points.Length;
                if (MovingPolygon.SegmentMax[j].X >= min.X
                    && MovingPolygon.SegmentMax[j].Y >= min.Y
                    && MovingPolygon.SegmentMin[j].X <= max.X
                    && MovingPolygon.SegmentMin[j].Y <= max.Y
                    && PolygonGeometry.ComputeSegmentIntersection(ref hit, ref MovingPolygon.Points[j], ref MovingPolygon.Points[next], ref FixedPolygon.Points[i], ref moved)
                    && (hit.Kind == HitKind.Crossing || hit.Kind == HitKind.Touching))
                {
                    LongVector delta = hit.Point - FixedPolygon.Points[i];
                    if (delta.LengthSquared() < bestLength)
                    {
                        bestLength = delta.LengthSquared();
                        best = delta;
                        a.isLocked = true;
                        a.startOffset = j;
                        a.leftBounds = hit.Point;
                    }
                }
            }
        }
        // Second, each moving vertex is swept backward, because relative to the fixed polygon it
        // moves the opposite way.
        for (int i = 0; i < MovingPolygon.Points.Length; i++)
        {
            LongVector.Subtract(ref MovingPolygon.Points[i], ref a.pageBounds, out moved);
            min.X = Math.Min(MovingPolygon.Points[i].X, moved.X);
            min.Y = Math.Min(MovingPolygon.Points[i].Y, moved.Y);
            max.X = Math.Max(MovingPolygon.Points[i].X, moved.X);
            max.Y = Math.Max(MovingPolygon.Points[i].Y, moved.Y);
            for (int j = 0; j < FixedPolygon.Points.Length; j++)
            {
                int next = (j + 1) % FixedPolygon.Points.Length;
                if (FixedPolygon.SegmentMax[j].X >= min.X
                    && FixedPolygon.SegmentMax[j].Y >= min.Y
                    && FixedPolygon.SegmentMin[j].X <= max.X
                    && FixedPolygon.SegmentMin[j].Y <= max.Y
                    && PolygonGeometry.ComputeSegmentIntersection(ref hit, ref MovingPolygon.Points[i], ref moved, ref FixedPolygon.Points[j], ref FixedPolygon.Points[next])
                    && (hit.Kind == HitKind.Crossing || hit.Kind == HitKind.Touching))
                {
                    LongVector delta = MovingPolygon.Points[i] - hit.Point;
                    if (delta.LengthSquared() < bestLength)
                    {
                        bestLength = delta.LengthSquared();
                        best = delta;
                        a.isHidden = true;
                        // Only the latest and shortest kind of hit is kept, so the lock from the
                        // first sweep is cleared.
                        a.isLocked = false;
                        a.endOffset = j;
                        a.rightBounds = hit.Point;
                    }
                }
            }
        }
        // The candidate is dirty only when the slide was actually shortened.
        if (bestLength < originalLength)
        {
            a.pageBounds = best;
            a.isDirty = true;
        }
    }

    public void OnStepFinished()
    {
    }

    // Both polygons are convex, so the path is their Minkowski sum.
    private void BuildConvexSum()
    {
        Profiler2.StartPhase(ProfileSection.ConvexSum);
        LongVector[] sum = MinkowskiSum(MovingPolygon.Points, FixedPolygon.Points);
        MoveByOffset();
        // Subtracting the zero vector leaves the offset equal to the fixed polygon's first vertex
        // after the move.
        LongVector offset = FixedPolygon.Points[0] - new LongVector(0L, 0L);
        for (int i = 0; i < sum.Length; i++)
        {
            PathPoints.Add(sum[i] + offset);
        }
        // The first point is repeated so that the path is closed.
        PathPoints.Add(PathPoints[0]);
        LastPosition = FixedPolygon.Points[0];
        HasPath = true;
        IsDone = true;
        Loops.Add(PathPoints.ToArray());
        Profiler2.EndPhase(ProfileSection.ConvexSum);
    }

    // Builds the path as the union of the Minkowski sums of all triangle pairs of both polygons.
    private void BuildTriangulatedSum()
    {
        Profiler2.StartPhase(ProfileSection.TriangleSums);
        MoveByOffset();
        // These buffers are reused for every pair of triangles and refilled before each sum.
        LongVector[] triangleA = new LongVector[3];
        LongVector[] triangleD = new LongVector[3];
        List<LongVector[]> sums = new List<LongVector[]>();
        foreach (VoxelIndex indexA in MovingPolygon.Triangles)
        {
            foreach (VoxelIndex indexD in FixedPolygon.Triangles)
            {
                triangleA[0] = MovingPolygon.Points[indexA.X];
                triangleA[1] = MovingPolygon.Points[indexA.Y];
                triangleA[2] = MovingPolygon.Points[indexA.Z];
                triangleD[0] = FixedPolygon.Points[indexD.X];
                triangleD[1] = FixedPolygon.Points[indexD.Y];
                triangleD[2] = FixedPolygon.Points[indexD.Z];
                LongVector[] sum = MinkowskiSum(triangleA, triangleD);
                int lowest = PolygonGeometry.FindBottomLeftIndex(triangleA);
                int highest = PolygonGeometry.FindTopRightIndex(triangleD);
                // This shift places each triangle sum relative to the fixed polygon's first
                // vertex, matching the bottom-left vertex of the moving triangle with the
                // top-right vertex of the fixed one.
                LongVector shift = FixedPolygon.Points[0] + triangleA[lowest] - triangleD[highest];
                for (int i = 0; i < sum.Length; i++)
                {
                    sum[i] += shift;
                }
                sums.Add(sum);
            }
        }
        Profiler2.EndPhase(ProfileSection.TriangleSums);
        Profiler2.StartPhase(ProfileSection.Union);
        // The union replaces any loops stored earlier.
        Loops = PolygonGeometry.UnionPolygons(sums);
        Profiler2.EndPhase(ProfileSection.Union);
    }

    // Minkowski sum of a counter-clockwise and a clockwise polygon by merging their edges sorted by angle.
    private LongVector[] MinkowskiSum(LongVector[] a, LongVector[] d)
    {
        bool reversedA = false;
        bool reversedD = false;
        // The input arrays are reversed in place to get the expected orientations, and restored
        // before returning.
        if (PolygonGeometry.IsClockwise(a))
        {
            PolygonGeometry.Reverse(a);
            reversedA = true;
        }
        if (PolygonGeometry.IsCounterClockwise(d))
        {
            PolygonGeometry.Reverse(d);
            reversedD = true;
        }
        List<LongVector> edges = new List<LongVector>(d.Length + a.Length);
        for (int i = 0; i < a.Length; i++)
        {
            int next = (i + 1) % a.Length;
            LongVector edge;
            LongVector.Subtract(ref a[next], ref a[i], out edge);
            edges.Add(edge);
        }
        for (int i = 0; i < d.Length; i++)
        {
            int next = (i + 1) % d.Length;
            LongVector edge;
            LongVector.Subtract(ref d[next], ref d[i], out edge);
            edges.Add(edge);
        }
        // Merging the edge vectors of both polygons in angle order and summing them up traces the
        // outline of the sum.
        PolygonGeometry.SortByAngle(edges);
        LongVector[] result = PolygonGeometry.ComputeCumulativeSums(edges);
        if (reversedA)
        {
            PolygonGeometry.Reverse(a);
        }
        if (reversedD)
        {
            PolygonGeometry.Reverse(d);
        }
        return result;
    }

    public void CountOverlaps()
    {
        IntersectionState hit = default(IntersectionState);
        int count = 0;
        for (int a = 0; a < MovingPolygon.Points.Length; a++)
        {
            int nextA = (a + 1) % MovingPolygon.Points.Length;
            for (int d = 0; d < FixedPolygon.Points.Length; d++)
            {
                int nextD = (d + 1) % FixedPolygon.Points.Length;
                // This uses the same bounding-box prefilter as FindCandidates. Only crossing and
                // touching hits are counted.
                if (MovingPolygon.SegmentMax[a].X >= FixedPolygon.SegmentMin[d].X
                    && MovingPolygon.SegmentMax[a].Y >= FixedPolygon.SegmentMin[d].Y
                    && MovingPolygon.SegmentMin[a].X <= FixedPolygon.SegmentMax[d].X
                    && MovingPolygon.SegmentMin[a].Y <= FixedPolygon.SegmentMax[d].Y
                    && PolygonGeometry.ComputeSegmentIntersection(ref hit, ref MovingPolygon.Points[a], ref MovingPolygon.Points[nextA], ref FixedPolygon.Points[d], ref FixedPolygon.Points[nextD]))
                {
                    if (hit.Kind == HitKind.Crossing || hit.Kind == HitKind.Touching)
                    {
                        count++;
                    }
                }
            }
        }
    }
}
