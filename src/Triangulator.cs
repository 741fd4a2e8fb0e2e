/*
 * Builds a constrained Delaunay triangulation from polygon outlines and optional extra points.
 * Triangulate first checks the input and wraps every point in one large enclosing triangle. It
 * inserts the points in random order, either splitting the triangle or edge that holds each one or
 * flipping edges that fail the circumcircle test. It then forces every polygon edge into the mesh
 * by rebuilding the triangles that edge crosses. Last, it drops triangles that touch the enclosing
 * triangle, hole seeds and boundary triangles. Triangles carry neighbor links and pending point
 * lists that every split and flip must update together, and the static Timers record time per
 * phase when enabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed class Triangulator
{
    /// <summary>
    /// One stopwatch per phase name, keyed by strings from EncodedStringTable; the dictionary is
    /// static and nothing here resets it, so elapsed times add up across calls.
    /// </summary>
    public static Dictionary<string, Stopwatch> Timers = new Dictionary<string, Stopwatch>();

    /// <summary>
    /// Each Triangulate call overwrites this flag, and StartTimer and StopTimer read it on every
    /// call.
    /// </summary>
    public static bool TimingEnabled = false;

    /// <summary>
    /// Shared source of the random insertion order; the randomized incremental method relies on a
    /// random order to keep the expected work for point location and flips low.
    /// </summary>
    private static Random random = new Random();

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this must run only once; Triangulate ensures
    /// that by calling it only while Timers is empty.
    /// </summary>
    private static void InitializeTimers()
    {
        Timers.Add(EncodedStringTable.LookupString(-2032454288), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454332), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454309), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454212), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454264), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454246), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454175), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454157), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454186), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454601), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454628), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454534), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454561), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454496), new Stopwatch());
        Timers.Add(EncodedStringTable.LookupString(-2032454514), new Stopwatch());
    }

    /// <summary>
    /// Does nothing when timing is off; when it is on, name must be one of the keys added by
    /// InitializeTimers, or the indexer throws KeyNotFoundException.
    /// </summary>
    private static void StartTimer(string name)
    {
        if (!TimingEnabled)
            return;
        Timers[name].Start();
    }

    private static void StopTimer(string name)
    {
        if (!TimingEnabled)
            return;
        Timers[name].Stop();
    }

    /// <summary>
    /// Every polygon must be free of self-intersections and of repeated vertices, or an exception
    /// is thrown before any mesh is built. Clockwise (non-counterclockwise) polygons are treated as
    /// holes by RemoveHoles. The returned triangles no longer carry constraint flags when at least
    /// one polygon was given.
    /// </summary>
    public static List<Triangle3> Triangulate(List<LongPoint[]> polygons, List<LongPoint> extraPoints, bool measureTimes)
    {
        TimingEnabled = measureTimes;
        if (TimingEnabled)
        {
            if (Timers.Count == 0)
            {
                InitializeTimers();
            }
        }

        StartTimer(EncodedStringTable.LookupString(-2032454288));

        StartTimer(EncodedStringTable.LookupString(-2032454309));
        // Every polygon is checked before the duplicate test, so a self-intersecting polygon
        // reports InvalidInputException even if it also has repeated points.
        foreach (LongPoint[] polygon in polygons)
        {
            if (Geometry.HasSelfIntersections(polygon))
                throw new InvalidInputException(EncodedStringTable.LookupString(-2032454504));
        }

        foreach (LongPoint[] polygon in polygons)
        {
            // Distinct relies on LongPoint equality, and the test runs on one polygon at a time; a
            // point shared by two different polygons does not trigger it.
            if (polygon.Distinct().Count() != polygon.Length)
                throw new DuplicatePointException();
        }

        StopTimer(EncodedStringTable.LookupString(-2032454309));

        StartTimer(EncodedStringTable.LookupString(-2032454212));
        // A single triangle with no extra points is returned directly. extraPoints must be null
        // and not just empty for this shortcut.
        if (polygons.Count == 1 && polygons[0].Length == 3 && extraPoints == null)
            return new List<Triangle3> { new Triangle3(polygons[0][0], polygons[0][1], polygons[0][2]) };
        List<LongPoint> points = new List<LongPoint>();
        foreach (LongPoint[] polygon in polygons)
        {
            points.AddRange(polygon);
        }

        if (extraPoints != null)
        {
            // allPoints refers to the same list as points, so the extra points are appended to
            // points itself and are inserted along with the polygon vertices.
            List<LongPoint> allPoints = points;
            allPoints.AddRange(extraPoints);
        }

        // The enclosing triangle covers every point, so each point starts inside an existing
        // triangle and can be located there.
        Triangle3 superTriangle = CreateSuperTriangle(points);
        // Incremental triangulation of n points yields roughly 2n triangles, and the extra 100 is
        // slack for the enclosing triangle and small inputs.
        List<Triangle3> triangles = new List<Triangle3>(points.Count * 2 + 100);
        triangles.Add(superTriangle);
        // Each LayerSlot pairs a point with the triangle that holds it. The same slot objects sit
        // in both pending and superTriangle.PendingPoints, so when RedistributePoints updates a
        // slot, the insertion loop sees the new triangle.
        List<LayerSlot> pending = new List<LayerSlot>();
        foreach (LongPoint point in points)
        {
            pending.Add(new LayerSlot(point, superTriangle));
        }

        superTriangle.PendingPoints.AddRange(pending);
        StopTimer(EncodedStringTable.LookupString(-2032454212));

        StartTimer(EncodedStringTable.LookupString(-2032454264));
        while (pending.Count > 0)
        {
            // Picks a random pending slot; RemoveAt then shifts the later elements, which costs
            // time in proportion to the number still pending.
            int index = random.Next(0, pending.Count - 1);
            InsertPoint(triangles, pending[index]);
            pending.RemoveAt(index);
        }

        StopTimer(EncodedStringTable.LookupString(-2032454264));
        StartTimer(EncodedStringTable.LookupString(-2032454246));
        // Collects the polygon edges whose two endpoints do not appear in this order in any
        // triangle after all points are inserted; the edges that are found get their constraint
        // flags set here.
        List<LongPointPair> missingEdges = new List<LongPointPair>();
        foreach (LongPoint[] polygon in polygons)
        {
            missingEdges.AddRange(MarkEdgesAndCollectMissing(triangles, polygon));
        }

        StopTimer(EncodedStringTable.LookupString(-2032454246));

        StartTimer(EncodedStringTable.LookupString(-2032454175));
        // These two points are reused as the bounding box of the current edge, which TryMarkEdge
        // and FindCrossedTriangles use to skip far-away triangles.
        LongPoint min = new LongPoint(0L, 0L);
        LongPoint max = new LongPoint(0L, 0L);
        foreach (LongPointPair edge in missingEdges)
        {
            min.X = Math.Min(edge.Start.X, edge.End.X);
            min.Y = Math.Min(edge.Start.Y, edge.End.Y);
            max.X = Math.Max(edge.Start.X, edge.End.X);
            max.Y = Math.Max(edge.Start.Y, edge.End.Y);
            // Tried again because recovering an earlier missing edge may already have created this
            // one.
            if (TryMarkEdge(triangles, ref edge.Start, ref edge.End, ref min, ref max))
                continue;
            List<Triangle3> crossed = FindCrossedTriangles(triangles, edge, ref min, ref max);
            List<LongPointPair> edgesToRestore = new List<LongPointPair>();
            // The crossed triangles are about to be replaced, which would lose their constraint
            // flags, so each constrained edge is recorded for re-marking on the new triangles.
            foreach (Triangle3 triangle in crossed)
            {
                if (triangle.IsConstrainedAB)
                    edgesToRestore.Add(new LongPointPair(triangle.A, triangle.B));
                if (triangle.IsConstrainedBC)
                    edgesToRestore.Add(new LongPointPair(triangle.B, triangle.C));
                if (triangle.IsConstrainedCA)
                    edgesToRestore.Add(new LongPointPair(triangle.C, triangle.A));
            }

            // The edge being forced in is also re-marked, so it becomes constrained in whichever
            // new triangle has it in start-to-end order.
            edgesToRestore.Add(edge);
            List<LongPoint> upperChain = new List<LongPoint>();
            List<LongPoint> lowerChain = new List<LongPoint>();
            // Splits the cavity's boundary vertices into two chains, one on each side of the edge.
            // Each chain runs between the edge's endpoints, so each chain plus the edge closes a
            // polygon.
            CollectCavityChains(crossed, upperChain, lowerChain, edge);
            LongPoint[] upperPoints = upperChain.ToArray();
            LongPoint[] lowerPoints = lowerChain.ToArray();
            // Each side of the cavity is triangulated on its own, so no new triangle can cross the
            // forced edge.
            List<Triangle3> upperTriangles = TriangulationBuilder.Build(upperPoints, null);
            List<Triangle3> lowerTriangles = TriangulationBuilder.Build(lowerPoints, null);

            // If any new triangle has a zero orientation sign, the chain's start vertex is rotated
            // and the side is rebuilt, for at most as many tries as the chain has points. If every
            // try still gives a zero sign, the last result is kept.
            if (upperTriangles.Any((Triangle3 t) => t.OrientationSign() == 0))
            {
                for (int i = 0; i < upperChain.Count; i++)
                {
                    Geometry.RotatePoints(upperPoints);
                    upperTriangles = TriangulationBuilder.Build(upperPoints, null);
                    if (!upperTriangles.Any((Triangle3 t) => t.OrientationSign() == 0))
                        break;
                }
            }

            if (lowerTriangles.Any((Triangle3 t) => t.OrientationSign() == 0))
            {
                for (int j = 0; j < lowerChain.Count; j++)
                {
                    Geometry.RotatePoints(lowerPoints);
                    lowerTriangles = TriangulationBuilder.Build(lowerPoints, null);
                    if (!lowerTriangles.Any((Triangle3 t) => t.OrientationSign() == 0))
                        break;
                }
            }

            // Each recorded edge is tried on both new sets. TryMarkEdge marks only a triangle that
            // holds the edge in start-to-end vertex order, and it stops at the first match.
            foreach (LongPointPair restored in edgesToRestore)
            {
                min.X = Math.Min(restored.Start.X, restored.End.X);
                min.Y = Math.Min(restored.Start.Y, restored.End.Y);
                max.X = Math.Max(restored.Start.X, restored.End.X);
                max.Y = Math.Max(restored.Start.Y, restored.End.Y);
                TryMarkEdge(upperTriangles, ref restored.Start, ref restored.End, ref min, ref max);
                TryMarkEdge(lowerTriangles, ref restored.Start, ref restored.End, ref min, ref max);
            }

            // The old triangles go first, so their surviving neighbors drop their links to them.
            // AddTriangle then links each new triangle to every triangle in the list that shares
            // an edge with it.
            foreach (Triangle3 triangle in crossed)
            {
                RemoveTriangle(triangles, triangle);
            }

            foreach (Triangle3 triangle in upperTriangles)
            {
                AddTriangle(triangles, triangle);
            }

            foreach (Triangle3 triangle in lowerTriangles)
            {
                AddTriangle(triangles, triangle);
            }
        }

        StopTimer(EncodedStringTable.LookupString(-2032454175));

        StartTimer(EncodedStringTable.LookupString(-2032454157));
        // Any triangle that uses a vertex of the enclosing triangle is dropped, which leaves only
        // triangles built from the input points.
        RemoveSuperTriangle(triangles, superTriangle);
        StopTimer(EncodedStringTable.LookupString(-2032454157));
        // With no polygons, the result is the plain Delaunay triangulation of the extra points,
        // without hole or boundary cleanup.
        if (polygons.Count > 0)
        {
            StartTimer(EncodedStringTable.LookupString(-2032454186));
            RemoveHoles(triangles, polygons);
            StopTimer(EncodedStringTable.LookupString(-2032454186));
            StartTimer(EncodedStringTable.LookupString(-2032454628));
            RemoveBoundaryTriangles(triangles);
            StopTimer(EncodedStringTable.LookupString(-2032454628));

            StartTimer(EncodedStringTable.LookupString(-2032454534));
            // Constraint flags are only needed while the mesh is being built, so they are cleared
            // before the triangles are returned.
            foreach (Triangle3 triangle in triangles)
            {
                triangle.ClearConstraints();
            }

            StopTimer(EncodedStringTable.LookupString(-2032454534));
        }

        StopTimer(EncodedStringTable.LookupString(-2032454288));

        return triangles;
    }

    /// <summary>
    /// Loops over a copy because RemoveTriangle changes the list while it runs.
    /// </summary>
    private static void RemoveSuperTriangle(List<Triangle3> triangles, Triangle3 superTriangle)
    {
        foreach (Triangle3 triangle in triangles.ToList())
        {
            if (triangle.HasVertex(ref superTriangle.A) || triangle.HasVertex(ref superTriangle.B) || triangle.HasVertex(ref superTriangle.C))
            {
                RemoveTriangle(triangles, triangle);
            }
        }
    }

    /// <summary>
    /// Runs the checks in this order, and the first one that fails throws.
    /// </summary>
    private static void Validate(List<Triangle3> triangles)
    {
        CheckOrientation(triangles);
        CheckAreaAndDelaunay(triangles);
        CheckDuplicates(triangles);
        CheckOverlaps(triangles);
    }

    /// <summary>
    /// Compares every ordered pair, so the cost grows with the square of the count. Two distinct
    /// objects with the same three vertices in any order throw.
    /// </summary>
    private static void CheckDuplicates(List<Triangle3> triangles)
    {
        foreach (Triangle3 first in triangles)
        {
            foreach (Triangle3 second in triangles)
            {
                if (first == second)
                    continue;
                if (first.HasVertex(ref second.A) && first.HasVertex(ref second.B) && first.HasVertex(ref second.C))
                {
                    throw new Exception(EncodedStringTable.LookupString(-2032454407));
                }
            }
        }
    }

    /// <summary>
    /// Every triangle must have C to the left of the line from A to B, which is counterclockwise
    /// vertex order.
    /// </summary>
    private static void CheckOrientation(List<Triangle3> triangles)
    {
        foreach (Triangle3 triangle in triangles)
        {
            if (!Geometry.IsLeftOf(ref triangle.A, ref triangle.B, ref triangle.C))
            {
                throw new Exception(EncodedStringTable.LookupString(-2032454439));
            }
        }
    }

    /// <summary>
    /// Only pairs whose bounding boxes overlap are tested. It throws if an edge of the first
    /// triangle intersects the second's region, or if the second lies wholly inside the first.
    /// </summary>
    private static void CheckOverlaps(List<Triangle3> triangles)
    {
        foreach (Triangle3 first in triangles)
        {
            foreach (Triangle3 second in triangles)
            {
                if (first != second && !(first.Max.X < second.Min.X || second.Max.X < first.Min.X || first.Max.Y < second.Min.Y || second.Max.Y < first.Min.Y))
                {
                    if (second.IntersectsRegion(new LongPointPair(first.A, first.B)))
                        throw new Exception(EncodedStringTable.LookupString(-2032454860));
                    if (second.IntersectsRegion(new LongPointPair(first.B, first.C)))
                        throw new Exception(EncodedStringTable.LookupString(-2032454860));
                    if (second.IntersectsRegion(new LongPointPair(first.C, first.A)))
                        throw new Exception(EncodedStringTable.LookupString(-2032454860));
                    bool insideA = Geometry.IsPointInTriangle(ref second.A, ref first.A, ref first.B, ref first.C);
                    bool insideB = Geometry.IsPointInTriangle(ref second.B, ref first.A, ref first.B, ref first.C);
                    bool insideC = Geometry.IsPointInTriangle(ref second.C, ref first.A, ref first.B, ref first.C);
                    if (insideA && insideB && insideC)
                        throw new Exception(EncodedStringTable.LookupString(-2032454887));
                }
            }
        }
    }

    /// <summary>
    /// A zero cross product means the three vertices are collinear, so the triangle has no area;
    /// after that, every triangle must pass its own IsDelaunay test.
    /// </summary>
    private static void CheckAreaAndDelaunay(List<Triangle3> triangles)
    {
        foreach (Triangle3 triangle in triangles)
        {
            if (Geometry.CrossProduct(ref triangle.A, ref triangle.B, ref triangle.C) == 0L)
            {
                throw new Exception(EncodedStringTable.LookupString(-2032454836));
            }
        }

        foreach (Triangle3 triangle in triangles)
        {
            if (!triangle.IsDelaunay())
            {
                throw new Exception(EncodedStringTable.LookupString(-2032454822));
            }
        }
    }

    /// <summary>
    /// Walks through the crossed triangles, taking one step per triangle. The first step seeds both
    /// chains with edge.Start and sorts the first triangle's other two vertices by their side of
    /// the edge. Each middle step adds the next triangle's new vertex to the chain on its side and
    /// moves on through the neighbor links. The last step appends edge.End to both chains. With
    /// three crossed triangles, each chain ends up as Start, one or two vertices, then End.
    /// </summary>
    private static void CollectCavityChains(List<Triangle3> crossed, List<LongPoint> upperChain, List<LongPoint> lowerChain, LongPointPair edge)
    {
        int step = 0;
        Triangle3 current = null;
        while (step < crossed.Count)
        {
            if (step == 0)
            {
                upperChain.Add(edge.Start);
                lowerChain.Add(edge.Start);
                // The walk must begin at a triangle that touches edge.Start, and it throws when no
                // crossed triangle does.
                Triangle3 first = crossed.FirstOrDefault((Triangle3 t) => t.HasVertex(ref edge.Start));
                if (first == null)
                    throw new Exception(EncodedStringTable.LookupString(-2032454723));
                first.GetOtherVertices(ref edge.Start, out var vertex1, out var vertex2);
                if (Geometry.IsLeftOf(ref edge.Start, ref edge.End, ref vertex1))
                {
                    upperChain.Add(vertex1);
                    lowerChain.Add(vertex2);
                    current = first.GetNeighborOpposite(ref vertex2);
                }
                else
                {
                    upperChain.Add(vertex2);
                    lowerChain.Add(vertex1);
                    current = first.GetNeighborOpposite(ref vertex1);
                }

                step++;
                continue;
            }

            if (step > 0 && step < crossed.Count - 1)
            {
                LongPoint upperLast = upperChain[upperChain.Count - 1];
                LongPoint lowerLast = lowerChain[lowerChain.Count - 1];
                // The last points of the two chains are the endpoints of the edge just crossed
                // into current, so the vertex not among them is the only new one.
                LongPoint next = current.GetOppositeVertex(ref upperLast, ref lowerLast);
                if (Geometry.IsLeftOf(ref edge.Start, ref edge.End, ref next))
                {
                    upperChain.Add(next);
                    current = current.GetNeighborOpposite(ref lowerLast);
                }
                else
                {
                    lowerChain.Add(next);
                    current = current.GetNeighborOpposite(ref next);
                }

                step++;
            }
            else if (step == crossed.Count - 1)
            {
                upperChain.Add(edge.End);
                lowerChain.Add(edge.End);
                step++;
            }
        }

        // After the reversal, the upper chain runs from End back to Start while the lower one runs
        // from Start to End.
        upperChain.Reverse();
    }

    /// <summary>
    /// Counterclockwise polygons, and polygons with no interior point from TryGetInteriorPoint, are
    /// skipped. For each remaining polygon, only the first triangle that contains the interior
    /// point is removed, and its neighbors lose their links to it.
    /// </summary>
    private static void RemoveHoles(List<Triangle3> triangles, List<LongPoint[]> polygons)
    {
        List<Triangle3> toRemove = new List<Triangle3>(0);
        foreach (LongPoint[] polygon in polygons)
        {
            if (Geometry.IsCounterClockwise(polygon) || !Geometry.TryGetInteriorPoint(polygon, out var inside))
                continue;
            foreach (Triangle3 triangle in triangles)
            {
                if (!Geometry.IsPointInTriangle(ref inside, ref triangle.A, ref triangle.B, ref triangle.C))
                    continue;
                toRemove.Add(triangle);
                break;
            }
        }

        foreach (Triangle3 triangle in toRemove)
        {
            RemoveTriangle(triangles, triangle);
        }
    }

    /// <summary>
    /// Works as a breadth-first removal. It seeds the queue with every triangle that reports
    /// IsOnBoundary, and after each removal it queues any neighbors that now report IsOnBoundary.
    /// The removed triangle's own neighbor fields are still readable, because RemoveTriangle clears
    /// only the neighbors' links back to it.
    /// </summary>
    private static void RemoveBoundaryTriangles(List<Triangle3> triangles)
    {
        Queue<Triangle3> queue = new Queue<Triangle3>();
        foreach (Triangle3 triangle in triangles)
        {
            if (!triangle.IsOnBoundary())
                continue;
            queue.Enqueue(triangle);
        }

        while (queue.Count > 0)
        {
            Triangle3 triangle = queue.Dequeue();
            RemoveTriangle(triangles, triangle);
            if (triangle.NeighborAB != null && triangle.NeighborAB.IsOnBoundary())
            {
                queue.Enqueue(triangle.NeighborAB);
            }

            if (triangle.NeighborBC != null && triangle.NeighborBC.IsOnBoundary())
            {
                queue.Enqueue(triangle.NeighborBC);
            }

            if (triangle.NeighborCA != null && triangle.NeighborCA.IsOnBoundary())
            {
                queue.Enqueue(triangle.NeighborCA);
            }
        }
    }

    /// <summary>
    /// Marks each polygon edge from vertex i to vertex i+1 on every triangle that holds it in that
    /// vertex order, without reporting which edges were never found.
    /// </summary>
    private static void MarkEdges(List<Triangle3> triangles, LongPoint[] polygon)
    {
        StartTimer(EncodedStringTable.LookupString(-2032454561));
        LongPoint[] edgeMin = new LongPoint[polygon.Length];
        LongPoint[] edgeMax = new LongPoint[polygon.Length];
        for (int i = 0; i < polygon.Length; i++)
        {
            // The modulo closes the polygon: for four vertices, i = 3 pairs with vertex 0.
            int next = (i + 1) % polygon.Length;
            edgeMin[i].X = Math.Min(polygon[i].X, polygon[next].X);
            edgeMin[i].Y = Math.Min(polygon[i].Y, polygon[next].Y);
            edgeMax[i].X = Math.Max(polygon[i].X, polygon[next].X);
            edgeMax[i].Y = Math.Max(polygon[i].Y, polygon[next].Y);
        }

        StopTimer(EncodedStringTable.LookupString(-2032454561));
        for (int j = 0; j < polygon.Length; j++)
        {
            int next = (j + 1) % polygon.Length;
            foreach (Triangle3 triangle in triangles)
            {
                // Bounding-box overlap test with strict comparisons, so boxes that only touch
                // still count as overlapping.
                if (!(edgeMax[j].X < triangle.Min.X) && !(edgeMax[j].Y < triangle.Min.Y) &&
                    !(triangle.Max.X < edgeMin[j].X) && !(triangle.Max.Y < edgeMin[j].Y))
                {
                    if (triangle.A.IsSamePoint(ref polygon[j]))
                    {
                        if (triangle.B.IsSamePoint(ref polygon[next]))
                            triangle.IsConstrainedAB = true;
                    }
                    else if (triangle.B.IsSamePoint(ref polygon[j]))
                    {
                        if (triangle.C.IsSamePoint(ref polygon[next]))
                            triangle.IsConstrainedBC = true;
                    }
                    else if (triangle.C.IsSamePoint(ref polygon[j]) && triangle.A.IsSamePoint(ref polygon[next]))
                    {
                        triangle.IsConstrainedCA = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works like MarkEdges but stops at the first triangle that marks an edge, and returns every
    /// edge that no triangle holds in start-to-end order.
    /// </summary>
    private static List<LongPointPair> MarkEdgesAndCollectMissing(List<Triangle3> triangles, LongPoint[] polygon)
    {
        StartTimer(EncodedStringTable.LookupString(-2032454561));
        LongPoint[] edgeMin = new LongPoint[polygon.Length];
        LongPoint[] edgeMax = new LongPoint[polygon.Length];
        for (int i = 0; i < polygon.Length; i++)
        {
            int next = (i + 1) % polygon.Length;
            edgeMin[i].X = Math.Min(polygon[i].X, polygon[next].X);
            edgeMin[i].Y = Math.Min(polygon[i].Y, polygon[next].Y);
            edgeMax[i].X = Math.Max(polygon[i].X, polygon[next].X);
            edgeMax[i].Y = Math.Max(polygon[i].Y, polygon[next].Y);
        }

        StopTimer(EncodedStringTable.LookupString(-2032454561));
        List<LongPointPair> missing = new List<LongPointPair>();
        for (int j = 0; j < polygon.Length; j++)
        {
            int next = (j + 1) % polygon.Length;
            // found is reset for each edge, so every edge is judged on its own.
            bool found = false;
            foreach (Triangle3 triangle in triangles)
            {
                if (!(edgeMax[j].X < triangle.Min.X) && !(edgeMax[j].Y < triangle.Min.Y) &&
                    !(triangle.Max.X < edgeMin[j].X) && !(triangle.Max.Y < edgeMin[j].Y))
                {
                    if (triangle.A.IsSamePoint(ref polygon[j]))
                    {
                        if (triangle.B.IsSamePoint(ref polygon[next]))
                        {
                            triangle.IsConstrainedAB = true;
                            found = true;
                        }
                    }
                    else if (triangle.B.IsSamePoint(ref polygon[j]))
                    {
                        if (triangle.C.IsSamePoint(ref polygon[next]))
                        {
                            triangle.IsConstrainedBC = true;
                            found = true;
                        }
                    }
                    else if (triangle.C.IsSamePoint(ref polygon[j]) && triangle.A.IsSamePoint(ref polygon[next]))
                    {
                        triangle.IsConstrainedCA = true;
                        found = true;
                    }

                    if (found)
                        break;
                }
            }

            if (!found)
            {
                missing.Add(new LongPointPair(polygon[j], polygon[next]));
            }
        }

        return missing;
    }

    /// <summary>
    /// min and max must already hold the bounding box of start and end. Only the first triangle
    /// that has start followed by end in its vertex order is marked, and the result is false when
    /// none has it. The neighbor that holds the edge the other way round stays unmarked.
    /// </summary>
    private static bool TryMarkEdge(List<Triangle3> triangles, ref LongPoint start, ref LongPoint end, ref LongPoint min, ref LongPoint max)
    {
        foreach (Triangle3 triangle in triangles)
        {
            if (triangle.Max.X < min.X)
                continue;
            if (max.X >= triangle.Min.X && triangle.Max.Y >= min.Y && max.Y >= triangle.Min.Y)
            {
                if (triangle.A.IsSamePoint(ref start))
                {
                    if (triangle.B.IsSamePoint(ref end))
                    {
                        triangle.IsConstrainedAB = true;
                        return true;
                    }
                }
                else if (triangle.B.IsSamePoint(ref start))
                {
                    if (triangle.C.IsSamePoint(ref end))
                    {
                        triangle.IsConstrainedBC = true;
                        return true;
                    }
                }
                else if (triangle.C.IsSamePoint(ref start) && triangle.A.IsSamePoint(ref end))
                {
                    triangle.IsConstrainedCA = true;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same bounding-box pruning as TryMarkEdge, followed by the exact IntersectsRegion test
    /// against the segment.
    /// </summary>
    private static List<Triangle3> FindCrossedTriangles(List<Triangle3> triangles, LongPointPair edge, ref LongPoint min, ref LongPoint max)
    {
        List<Triangle3> crossed = new List<Triangle3>();
        foreach (Triangle3 triangle in triangles)
        {
            if (triangle.Max.X < min.X)
                continue;
            if (max.X >= triangle.Min.X && triangle.Max.Y >= min.Y && max.Y >= triangle.Min.Y &&
                triangle.IntersectsRegion(edge))
                crossed.Add(triangle);
        }

        return crossed;
    }

    /// <summary>
    /// Brute-force check of every vertex against every other triangle's circumcircle. Vertices
    /// shared with the first triangle are skipped, since they lie on its circle.
    /// </summary>
    private static void CheckDelaunay(List<Triangle3> triangles)
    {
        foreach (Triangle3 first in triangles)
        {
            foreach (Triangle3 second in triangles)
            {
                if (first != second)
                {
                    if (!first.HasVertex(ref second.A) && IsInCircumcircle(ref first.A, ref first.B, ref first.C, ref second.A))
                    {
                        throw new Exception(EncodedStringTable.LookupString(-2032454675));
                    }

                    if (!first.HasVertex(ref second.B) && IsInCircumcircle(ref first.A, ref first.B, ref first.C, ref second.B))
                    {
                        throw new Exception(EncodedStringTable.LookupString(-2032454675));
                    }

                    if (!first.HasVertex(ref second.C) && IsInCircumcircle(ref first.A, ref first.B, ref first.C, ref second.C))
                    {
                        throw new Exception(EncodedStringTable.LookupString(-2032454675));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the links back to this triangle in its neighbors but leaves the triangle's own
    /// neighbor fields as they are.
    /// </summary>
    private static void RemoveTriangle(List<Triangle3> triangles, Triangle3 triangle)
    {
        triangles.Remove(triangle);
        triangle.NeighborAB?.ReplaceNeighbor(triangle, null);
        triangle.NeighborBC?.ReplaceNeighbor(triangle, null);
        triangle.NeighborCA?.ReplaceNeighbor(triangle, null);
    }

    /// <summary>
    /// Scans every triangle in the list and links the new one through each edge that a
    /// bounding-box-overlapping triangle shares, matching by vertices, before adding it to the
    /// list.
    /// </summary>
    private static void AddTriangle(List<Triangle3> triangles, Triangle3 triangle)
    {
        foreach (Triangle3 other in triangles)
        {
            if (triangle.Max.X < other.Min.X)
                continue;
            if (other.Max.X >= triangle.Min.X && triangle.Max.Y >= other.Min.Y && other.Max.Y >= triangle.Min.Y)
            {
                if (other.HasBothVertices(ref triangle.A, ref triangle.B))
                {
                    other.LinkNeighbors(ref triangle.A, ref triangle.B, triangle);
                    triangle.NeighborAB = other;
                }

                if (other.HasBothVertices(ref triangle.B, ref triangle.C))
                {
                    other.LinkNeighbors(ref triangle.B, ref triangle.C, triangle);
                    triangle.NeighborBC = other;
                }

                if (other.HasBothVertices(ref triangle.C, ref triangle.A))
                {
                    other.LinkNeighbors(ref triangle.C, ref triangle.A, triangle);
                    triangle.NeighborCA = other;
                }
            }
        }

        triangles.Add(triangle);
    }

    /// <summary>
    /// slot.Settings holds the triangle that currently contains the point, as kept up to date by
    /// RedistributePoints, and a null there throws with the point appended. A positive Side sends
    /// the point to SplitEdge on that edge; otherwise the triangle is split into three.
    /// </summary>
    private static void InsertPoint(List<Triangle3> triangles, LayerSlot slot)
    {
        Triangle3 container = slot.Settings;
        LongPoint point = slot.Layer;
        if (container == null)
        {
            throw new Exception(EncodedStringTable.LookupString(-2032454664) + point);
        }

        if (slot.Side > 0)
        {
            StartTimer(EncodedStringTable.LookupString(-2032454514));
            SplitEdge(triangles, container, point, slot.Side);
            StopTimer(EncodedStringTable.LookupString(-2032454514));
        }
        else
        {
            StartTimer(EncodedStringTable.LookupString(-2032454496));
            SplitTriangle(triangles, container, point);
            StopTimer(EncodedStringTable.LookupString(-2032454496));
        }
    }

    /// <summary>
    /// The point lies on the edge from before to after. The triangle becomes (before, point,
    /// opposite) and (point, after, opposite). If a triangle lies across that edge, it is split the
    /// same way, so up to four triangles share the new point. Pending points from both old
    /// triangles are handed out again, and then each new triangle is legalized.
    /// </summary>
    private static void SplitEdge(List<Triangle3> triangles, Triangle3 triangle, LongPoint point, int side)
    {
        LongPoint before = triangle.VertexBefore(side);
        LongPoint after = triangle.VertexAfter(side);
        LongPoint opposite = triangle.GetOppositeVertex(ref before, ref after);
        Triangle3 first = new Triangle3(before, point, opposite);
        Triangle3 second = new Triangle3(point, after, opposite);
        Triangle3 outerFirst = triangle.GetNeighborOpposite(ref opposite);
        Triangle3 outerSecond = triangle.GetNeighborOpposite(ref after);
        // AB of both halves lies on the split edge, so it stays null unless a triangle across that
        // edge is split below.
        first.NeighborAB = null;
        first.NeighborBC = second;
        first.NeighborCA = outerFirst;
        second.NeighborAB = null;
        second.NeighborBC = outerSecond;
        second.NeighborCA = first;
        outerFirst?.ReplaceNeighbor(triangle, first);
        outerSecond?.ReplaceNeighbor(triangle, second);
        Triangle3 across = triangle.GetNeighbor(side);
        Triangle3 third = null;
        Triangle3 fourth = null;
        if (across != null)
        {
            LongPoint acrossOpposite = across.GetOppositeVertex(ref before, ref after);
            third = new Triangle3(before, acrossOpposite, point);
            fourth = new Triangle3(point, acrossOpposite, after);
            Triangle3 outerThird = across.GetNeighborOpposite(ref before);
            Triangle3 outerFourth = across.GetNeighborOpposite(ref acrossOpposite);
            third.NeighborAB = outerThird;
            third.NeighborBC = fourth;
            third.NeighborCA = first;
            fourth.NeighborAB = third;
            fourth.NeighborBC = outerFourth;
            fourth.NeighborCA = second;
            outerThird?.ReplaceNeighbor(across, third);
            outerFourth?.ReplaceNeighbor(across, fourth);
            first.NeighborAB = third;
            second.NeighborAB = fourth;
            triangles.Remove(across);
            triangles.Add(third);
            triangles.Add(fourth);
        }

        triangles.Remove(triangle);
        triangles.Add(first);
        triangles.Add(second);
        // Both old triangles' pending points are handed out over all four new triangles, since a
        // point can end up in either half on either side.
        RedistributePoints(triangle, first, second, third, fourth);
        if (across != null)
        {
            RedistributePoints(across, first, second, third, fourth);
        }

        // Each new triangle is checked against the neighbor that GetNeighborOnSide returns for the
        // new point; Legalize does nothing when that neighbor is null.
        Legalize(triangles, first, first.GetNeighborOnSide(ref point));
        Legalize(triangles, second, second.GetNeighborOnSide(ref point));
        if (third != null && fourth != null)
        {
            Legalize(triangles, third, third.GetNeighborOnSide(ref point));
            Legalize(triangles, fourth, fourth.GetNeighborOnSide(ref point));
        }
    }

    /// <summary>
    /// Makes a fan of three triangles around the point, each keeping one old edge as its AB and the
    /// matching outer neighbor, with the inner edges linked in a cycle. For example, triangle (A,
    /// B, C) with point P gives (A, B, P), which borders the old AB neighbor.
    /// </summary>
    private static void SplitTriangle(List<Triangle3> triangles, Triangle3 triangle, LongPoint point)
    {
        Triangle3 first = new Triangle3(triangle.A, triangle.B, point);
        Triangle3 second = new Triangle3(triangle.B, triangle.C, point);
        Triangle3 third = new Triangle3(triangle.C, triangle.A, point);
        first.NeighborAB = triangle.NeighborAB;
        first.NeighborBC = second;
        first.NeighborCA = third;
        second.NeighborAB = triangle.NeighborBC;
        second.NeighborBC = third;
        second.NeighborCA = first;
        third.NeighborAB = triangle.NeighborCA;
        third.NeighborBC = first;
        third.NeighborCA = second;
        triangle.NeighborAB?.ReplaceNeighbor(triangle, first);
        triangle.NeighborBC?.ReplaceNeighbor(triangle, second);
        triangle.NeighborCA?.ReplaceNeighbor(triangle, third);
        triangles.Remove(triangle);
        triangles.Add(first);
        triangles.Add(second);
        triangles.Add(third);
        RedistributePoints(triangle, first, second, third, null);
        // The old triangle's neighbor fields were never cleared, so they still name the outer
        // neighbors to test against.
        Legalize(triangles, first, triangle.NeighborAB);
        Legalize(triangles, second, triangle.NeighborBC);
        Legalize(triangles, third, triangle.NeighborCA);
    }

    /// <summary>
    /// Moves each pending slot into the first new triangle that contains it, and updates its
    /// Settings and Side. Candidates are tried in order, so a point on a shared edge goes to the
    /// earlier one. A slot that matches none keeps its old Settings, and the old triangle's list is
    /// left as it is.
    /// </summary>
    private static void RedistributePoints(Triangle3 oldTriangle, Triangle3 first, Triangle3 second, Triangle3 third, Triangle3 fourth)
    {
        foreach (LayerSlot slot in oldTriangle.PendingPoints)
        {
            if (Geometry.IsPointInTriangle(ref slot.Layer, ref first.A, ref first.B, ref first.C, out var side))
            {
                slot.Settings = first;
                slot.Side = side;
                first.PendingPoints.Add(slot);
            }
            else if (Geometry.IsPointInTriangle(ref slot.Layer, ref second.A, ref second.B, ref second.C, out side))
            {
                slot.Settings = second;
                slot.Side = side;
                second.PendingPoints.Add(slot);
            }
            else if (third != null && Geometry.IsPointInTriangle(ref slot.Layer, ref third.A, ref third.B, ref third.C, out side))
            {
                slot.Settings = third;
                slot.Side = side;
                third.PendingPoints.Add(slot);
            }
            else if (fourth != null && Geometry.IsPointInTriangle(ref slot.Layer, ref fourth.A, ref fourth.B, ref fourth.C, out side))
            {
                slot.Settings = fourth;
                slot.Side = side;
                fourth.PendingPoints.Add(slot);
            }
        }
    }

    /// <summary>
    /// Flips the edge shared with neighbor when neighbor's far vertex lies in this triangle's
    /// circumcircle. The pair is replaced by two triangles along the other diagonal, apex to
    /// opposite. The four outer neighbors are rewired, pending points are moved, and the two outer
    /// edges that came from neighbor are then legalized in turn. Constraint flags are not consulted
    /// here.
    /// </summary>
    private static void Legalize(List<Triangle3> triangles, Triangle3 triangle, Triangle3 neighbor)
    {
        if (neighbor == null)
            return;
        LongPoint opposite = neighbor.GetUnsharedVertex(triangle);
        if (!IsInCircumcircle(ref triangle.A, ref triangle.B, ref triangle.C, ref opposite))
            return;
        LongPoint apex = triangle.GetUnsharedVertex(neighbor);
        LongPoint second = triangle.GetVertexOutside(ref apex);
        LongPoint third = triangle.GetVertexOutside(ref second);
        Triangle3 neighborApex = triangle.GetNeighborOpposite(ref apex);
        Triangle3 neighborThird = triangle.GetNeighborOpposite(ref third);
        Triangle3 neighborSecond = neighbor.GetNeighborOpposite(ref second);
        Triangle3 neighborOpposite = neighbor.GetNeighborOpposite(ref opposite);
        Triangle3 flippedFirst = new Triangle3(apex, second, opposite);
        Triangle3 flippedSecond = new Triangle3(apex, opposite, third);
        flippedFirst.NeighborAB = neighborApex;
        flippedFirst.NeighborBC = neighborSecond;
        flippedFirst.NeighborCA = flippedSecond;
        flippedSecond.NeighborAB = flippedFirst;
        flippedSecond.NeighborBC = neighborOpposite;
        flippedSecond.NeighborCA = neighborThird;
        neighborApex?.ReplaceNeighbor(triangle, flippedFirst);
        neighborThird?.ReplaceNeighbor(triangle, flippedSecond);
        neighborSecond?.ReplaceNeighbor(neighbor, flippedFirst);
        neighborOpposite?.ReplaceNeighbor(neighbor, flippedSecond);
        triangles.Remove(triangle);
        triangles.Remove(neighbor);
        triangles.Add(flippedFirst);
        triangles.Add(flippedSecond);
        RedistributePoints(triangle, flippedFirst, flippedSecond, null, null);
        RedistributePoints(neighbor, flippedFirst, flippedSecond, null, null);
        // These two outer edges came from neighbor and now face the new diagonal, so they are the
        // ones that may have become illegal.
        Legalize(triangles, flippedSecond, neighborOpposite);
        Legalize(triangles, flippedFirst, neighborSecond);
    }

    /// <summary>
    /// Sizes an upward triangle around the bounding box's center. halfHeight is 1.1 times half the
    /// box diagonal. Dividing by 0.57735026919, which is 1/√3, multiplies by √3. For a 30 by 40
    /// box, whose diagonal is 50, halfHeight is 27.5, halfWidth is about 47.6 and top is 55. With
    /// the center at (15, 20), the vertices are (-32, -7), (62, -7) and (15, 75), in
    /// counterclockwise order.
    /// </summary>
    private static Triangle3 CreateSuperTriangle(List<LongPoint> points)
    {
        Geometry.GetBounds(points.ToArray(), out var min, out var max);
        LongPoint size = new LongPoint(max.X - min.X, max.Y - min.Y);
        LongPoint center = new LongPoint((max.X + min.X) / 2, (max.Y + min.Y) / 2);
        double halfHeight = 1.1 * 0.5 * Math.Sqrt(size.SquaredLength());
        double halfWidth = halfHeight / 0.57735026919;
        double top = Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
        LongPoint left = new LongPoint(center.X - (long)halfWidth, center.Y - (long)halfHeight);
        LongPoint right = new LongPoint(center.X + (long)halfWidth, center.Y - (long)halfHeight);
        LongPoint apex = new LongPoint(center.X, center.Y + (long)top);
        return new Triangle3(left, right, apex);
    }

    /// <summary>
    /// Two collinear results mean the point sits at a vertex, which counts as outside. Three
    /// matching non-collinear orientations mean the point is inside the triangle, which counts as
    /// inside for either winding. Otherwise the sign of the determinant with rows (x, y, x²+y², 1)
    /// decides, and zero also counts as inside, so a point exactly on the circle leads to a flip.
    /// </summary>
    private static bool IsInCircumcircle(ref LongPoint a, ref LongPoint b, ref LongPoint c, ref LongPoint point)
    {
        Orientation orientationAB = Geometry.GetOrientation(ref a, ref b, ref point);
        Orientation orientationBC = Geometry.GetOrientation(ref b, ref c, ref point);
        Orientation orientationCA = Geometry.GetOrientation(ref c, ref a, ref point);
        if (orientationAB == Orientation.Collinear && orientationBC == Orientation.Collinear)
            return false;
        if (orientationBC == Orientation.Collinear && orientationCA == Orientation.Collinear)
            return false;
        if (orientationCA == Orientation.Collinear && orientationAB == Orientation.Collinear)
            return false;
        if ((orientationAB == Orientation.Clockwise && orientationBC == Orientation.Clockwise && orientationCA == Orientation.Clockwise) ||
            (orientationAB == Orientation.CounterClockwise && orientationBC == Orientation.CounterClockwise && orientationCA == Orientation.CounterClockwise))
        {
            return true;
        }

        InCircleMatrix matrix = new InCircleMatrix(a.X, a.Y, a.SquaredLength(), 1L, b.X, b.Y, b.SquaredLength(), 1L, c.X, c.Y, c.SquaredLength(), 1L,
            point.X, point.Y, point.SquaredLength(), 1L);
        if (matrix.Determinant() >= 0.0)
        {
            return true;
        }

        return false;
    }
}
