/*
 * Builds a constrained Delaunay triangulation of integer-coordinate polygons plus optional loose
 * points. Triangulate checks the input, wraps every point in one large enclosing triangle, and
 * inserts the points in random order. Each insertion splits the triangle or edge that holds the
 * point, and Legalize then flips edges. Unplaced points ride along in PendingPoint entries that
 * Redistribute moves into the new triangles. Polygon edges not already present are forced in by
 * cutting out the triangles they cross and retriangulating both sides. Triangles touching the
 * enclosing triangle, holes and the exterior are then removed. Each phase is timed in the shared
 * static Timers dictionary, which the first call fills.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

/// <summary>
/// Stateless apart from the two static fields, which are shared by every call and are not
/// synchronized.
/// </summary>
internal sealed class Delaunay
{
    /// <summary>
    /// Stopwatches are only started and stopped, never reset, so each entry accumulates time across
    /// all calls to Triangulate.
    /// </summary>
    public static Dictionary<string, Stopwatch> Timers = new Dictionary<string, Stopwatch>();
    /// <summary>
    /// Picks the insertion order of pending points in Triangulate.
    /// </summary>
    private static Random random = new Random();

    /// <summary>
    /// Registers fifteen named stopwatches; Dictionary.Add throws on a repeated key, so this must
    /// run only while Timers is empty, as Triangulate ensures.
    /// </summary>
    private static void InitializeTimers()
    {
        Timers.Add(ResourceStrings.GetString(1582453706), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582453758), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582453743), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582453654), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582453634), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582453676), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582455893), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582455879), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582455912), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582455819), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582455862), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582456012), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582456051), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582455962), new Stopwatch());
        Timers.Add(ResourceStrings.GetString(1582455936), new Stopwatch());
    }

    /// <summary>
    /// Returns the triangles of the result, linked to their neighbours through ChildA, ChildB and
    /// ChildC. Clockwise polygons that have a kernel point are treated as holes; extraPoints may be
    /// null.
    /// </summary>
    public static List<TriangleNode> Triangulate(List<LongVector[]> polygons, List<LongVector> extraPoints)
    {
        // Lazy initialisation on first use; two threads entering together could both call
        // InitializeTimers, and the second Add would throw.
        if (Timers.Count == 0)
        {
            InitializeTimers();
        }
        Timers[ResourceStrings.GetString(1582453706)].Start();
        Timers[ResourceStrings.GetString(1582453743)].Start();
        // Self-intersecting rings are rejected before any point is inserted.
        foreach (LongVector[] polygon in polygons)
            if (PolygonGeometry.HasSelfIntersection(polygon))
                throw new InvalidInputException(ResourceStrings.GetString(1582455986));
        foreach (LongVector[] polygon in polygons)
        {
            // Distinct uses LongVector equality, so a vertex repeated within one polygon throws;
            // the same point in two different polygons is not caught here.
            if (Enumerable.Count(Enumerable.Distinct(polygon)) != polygon.Length)
            {
                throw new DuplicatePointException();
            }
        }
        Timers[ResourceStrings.GetString(1582453743)].Stop();
        Timers[ResourceStrings.GetString(1582453654)].Start();
        // A lone triangle with no extra points is already its own triangulation and skips all
        // insertion work.
        if (polygons.Count == 1 && polygons[0].Length == 3 && extraPoints == null)
        {
            return new List<TriangleNode>() { new TriangleNode(polygons[0][0], polygons[0][1], polygons[0][2]) };
        }
        else
        {
            // Every polygon vertex and extra point becomes an insertion site; polygon order and
            // vertex order are kept here.
            List<LongVector> points = new List<LongVector>();
            foreach (LongVector[] polygon in polygons)
            {
                points.AddRange(polygon);
            }
            if (extraPoints != null)
            {
                points.AddRange(extraPoints);
            }
            // Every point lies inside this triangle, so each point has a container before
            // insertion starts.
            TriangleNode superTriangle = CreateSuperTriangle(points);
            // Capacity guess of about two triangles per point plus slack, e.g. 50 points reserve
            // 200 slots.
            List<TriangleNode> triangles = new List<TriangleNode>(points.Count * 2 + 100);
            triangles.Add(superTriangle);
            List<PendingPoint> pending = new List<PendingPoint>();
            foreach (LongVector point in points)
            {
                // Each pending point starts out contained by the enclosing triangle.
                pending.Add(new PendingPoint(point, superTriangle));
            }
            // The triangle's Entries hold the same PendingPoint objects as pending, so when
            // Redistribute moves an entry, the copy in pending sees the new container.
            superTriangle.Entries.AddRange(pending);
            Timers[ResourceStrings.GetString(1582453654)].Stop();
            Timers[ResourceStrings.GetString(1582453634)].Start();
            while (pending.Count > 0)
            {
                // Random insertion order keeps the expected cost of the incremental algorithm low
                // regardless of input order.
                int index = random.Next(0, pending.Count - 1);
                InsertPoint(triangles, pending[index]);
                pending.RemoveAt(index);
            }
            Timers[ResourceStrings.GetString(1582453634)].Stop();
            Timers[ResourceStrings.GetString(1582453676)].Start();
            // Polygon edges that no triangle side matches in the same direction are collected for
            // the repair pass below.
            List<Edge> missingEdges = new List<Edge>();
            foreach (LongVector[] polygon in polygons)
            {
                missingEdges.AddRange(MarkPolygonEdges(triangles, polygon));
            }
            Timers[ResourceStrings.GetString(1582453676)].Stop();
            Timers[ResourceStrings.GetString(1582455893)].Start();
            // Scratch bounding box, reassigned per edge; MarkEdge and FindCrossedTriangles use it
            // to skip triangles quickly.
            LongVector min = new LongVector(0L, 0L);
            LongVector max = new LongVector(0L, 0L);
            foreach (Edge edge in missingEdges)
            {
                min.X = Math.Min(edge.Start.X, edge.End.X);
                min.Y = Math.Min(edge.Start.Y, edge.End.Y);
                max.X = Math.Max(edge.Start.X, edge.End.X);
                max.Y = Math.Max(edge.Start.Y, edge.End.Y);
                // An edge may have appeared while earlier missing edges were repaired, so it is
                // looked up once more before the costly repair.
                if (!MarkEdge(triangles, ref edge.Start, ref edge.End, ref min, ref max))
                {
                    // The triangles that the constraint edge passes through form the cavity that
                    // will be rebuilt.
                    List<TriangleNode> crossed = FindCrossedTriangles(triangles, edge, ref min, ref max);
                    List<Edge> boundaryEdges = new List<Edge>();
                    // Constraint sides already marked on crossed triangles are remembered so the
                    // replacement triangles can carry the marks again.
                    foreach (TriangleNode triangle in crossed)
                    {
                        if (triangle.CoversAB)
                        {
                            boundaryEdges.Add(new Edge(triangle.PointA, triangle.PointB));
                        }
                        if (triangle.CoversBC)
                        {
                            boundaryEdges.Add(new Edge(triangle.PointB, triangle.PointC));
                        }
                        if (triangle.CoversCA)
                        {
                            boundaryEdges.Add(new Edge(triangle.PointC, triangle.PointA));
                        }
                    }
                    // The forced edge itself is marked in the new triangles too, so later passes
                    // treat it as a constraint.
                    boundaryEdges.Add(edge);
                    List<LongVector> upperPoints = new List<LongVector>();
                    List<LongVector> lowerPoints = new List<LongVector>();
                    // Splits the cavity outline into the vertex chain left of the edge and the
                    // chain right of it, both ending at the edge endpoints.
                    CollectCavityPoints(crossed, upperPoints, lowerPoints, edge);
                    LongVector[] upperArray = upperPoints.ToArray();
                    LongVector[] lowerArray = lowerPoints.ToArray();
                    // Each chain is a simple polygon bounded by the forced edge and is
                    // triangulated on its own.
                    List<TriangleNode> upperTriangles = PolygonTriangulator.TriangulateToTriangles(upperArray, null);
                    List<TriangleNode> lowerTriangles = PolygonTriangulator.TriangulateToTriangles(lowerArray, null);
                    // A zero-measure triangle means the chain was cut through collinear vertices.
                    // Rotating the start vertex and retrying gives up to one full turn of
                    // attempts; if all fail, the last result is kept.
                    if (Enumerable.Any(upperTriangles, triangle => triangle.Measure() == 0))
                    {
                        for (int attempt = 0; attempt < upperPoints.Count; attempt++)
                        {
                            PolygonGeometry.ShiftLeft(upperArray);
                            upperTriangles = PolygonTriangulator.TriangulateToTriangles(upperArray, null);
                            if (!Enumerable.Any(upperTriangles, triangle => triangle.Measure() == 0))
                            {
                                break;
                            }
                        }
                    }
                    if (Enumerable.Any(lowerTriangles, triangle => triangle.Measure() == 0))
                    {
                        for (int attempt = 0; attempt < lowerPoints.Count; attempt++)
                        {
                            PolygonGeometry.ShiftLeft(lowerArray);
                            lowerTriangles = PolygonTriangulator.TriangulateToTriangles(lowerArray, null);
                            if (!Enumerable.Any(lowerTriangles, triangle => triangle.Measure() == 0))
                            {
                                break;
                            }
                        }
                    }
                    // Marks are copied into the new triangles before they join the mesh, since
                    // AddTriangle does not carry them over.
                    foreach (Edge boundary in boundaryEdges)
                    {
                        min.X = Math.Min(boundary.Start.X, boundary.End.X);
                        min.Y = Math.Min(boundary.Start.Y, boundary.End.Y);
                        max.X = Math.Max(boundary.Start.X, boundary.End.X);
                        max.Y = Math.Max(boundary.Start.Y, boundary.End.Y);
                        MarkEdge(upperTriangles, ref boundary.Start, ref boundary.End, ref min, ref max);
                        MarkEdge(lowerTriangles, ref boundary.Start, ref boundary.End, ref min, ref max);
                    }
                    // Crossed triangles leave first so that AddTriangle links the new ones only to
                    // surviving neighbours.
                    foreach (TriangleNode removed in crossed)
                    {
                        RemoveTriangle(triangles, removed);
                    }
                    foreach (TriangleNode added in upperTriangles)
                    {
                        AddTriangle(triangles, added);
                    }
                    foreach (TriangleNode added in lowerTriangles)
                    {
                        AddTriangle(triangles, added);
                    }
                }
            }
            Timers[ResourceStrings.GetString(1582455893)].Stop();
            Timers[ResourceStrings.GetString(1582455879)].Start();
            // Any triangle using an enclosing-triangle vertex lies outside the input and is
            // dropped.
            RemoveSuperTriangle(triangles, superTriangle);
            Timers[ResourceStrings.GetString(1582455879)].Stop();
            // With no polygons the result is a plain Delaunay triangulation of the extra points,
            // so hole and exterior removal and flag clearing are skipped.
            if (polygons.Count > 0)
            {
                Timers[ResourceStrings.GetString(1582455912)].Start();
                RemoveHoleTriangles(triangles, polygons);
                Timers[ResourceStrings.GetString(1582455912)].Stop();
                Timers[ResourceStrings.GetString(1582455862)].Start();
                RemoveExteriorTriangles(triangles);
                Timers[ResourceStrings.GetString(1582455862)].Stop();
                Timers[ResourceStrings.GetString(1582456012)].Start();
                // Cover flags only matter during construction and are cleared on the returned
                // triangles.
                foreach (TriangleNode triangle in triangles)
                {
                    triangle.ClearCover();
                }
                Timers[ResourceStrings.GetString(1582456012)].Stop();
            }
            Timers[ResourceStrings.GetString(1582453706)].Stop();
            return triangles;
        }
    }

    /// <summary>
    /// Iterates over a copy because RemoveTriangle removes entries from the list being scanned.
    /// </summary>
    private static void RemoveSuperTriangle(List<TriangleNode> triangles, TriangleNode superTriangle)
    {
        foreach (TriangleNode triangle in triangles.ToList())
        {
            if (triangle.HasVertex(ref superTriangle.PointA) || triangle.HasVertex(ref superTriangle.PointB) || triangle.HasVertex(ref superTriangle.PointC))
            {
                RemoveTriangle(triangles, triangle);
            }
        }
    }

    /// <summary>
    /// Walks the crossed triangles from the one at edge.Start toward edge.End, adding one vertex
    /// per step to upper (left of the directed edge) or lower (right of it). For three crossed
    /// triangles, step 0 adds Start plus one vertex to each chain, step 1 adds one more vertex to
    /// one chain, and step 2 adds End to both.
    /// </summary>
    private static void CollectCavityPoints(List<TriangleNode> crossed, List<LongVector> upper, List<LongVector> lower, Edge edge)
    {
        int step = 0;
        TriangleNode current = null;
        while (step < crossed.Count)
        {
            if (step == 0)
            {
                upper.Add(edge.Start);
                lower.Add(edge.Start);
                TriangleNode first = Enumerable.FirstOrDefault(crossed, triangle => triangle.HasVertex(ref edge.Start));
                if (first == null)
                {
                    // The walk needs a crossed triangle with edge.Start as a vertex; without one
                    // the cavity cannot be traced.
                    throw new Exception(ResourceStrings.GetString(1582456209));
                }
                LongVector firstVertex, secondVertex;
                // SplitAt returns the two vertices of first other than edge.Start, which become
                // the first entries after Start on each side.
                first.SplitAt(ref edge.Start, out firstVertex, out secondVertex);
                // The vertex left of the edge starts the upper chain, the other starts the lower
                // chain, and the walk moves on through the neighbour GetNeighborAt returns.
                if (PolygonGeometry.IsLeftOf(ref edge.Start, ref edge.End, ref firstVertex))
                {
                    upper.Add(firstVertex);
                    lower.Add(secondVertex);
                    current = first.GetNeighborAt(ref secondVertex);
                }
                else
                {
                    upper.Add(secondVertex);
                    lower.Add(firstVertex);
                    current = first.GetNeighborAt(ref firstVertex);
                }
                step++;
            }
            else if (step > 0 && step < crossed.Count - 1)
            {
                LongVector lastUpper = upper[upper.Count - 1];
                LongVector lastLower = lower[lower.Count - 1];
                // The current triangle's vertex that is on neither chain tail is the only new
                // vertex it adds.
                LongVector next = current.GetOtherVertex(ref lastUpper, ref lastLower);
                if (PolygonGeometry.IsLeftOf(ref edge.Start, ref edge.End, ref next))
                {
                    upper.Add(next);
                    current = current.GetNeighborAt(ref lastLower);
                }
                else
                {
                    lower.Add(next);
                    current = current.GetNeighborAt(ref next);
                }
                step++;
            }
            else if (step == crossed.Count - 1)
            {
                // The final step closes both chains at edge.End instead of inspecting the last
                // triangle's vertices.
                upper.Add(edge.End);
                lower.Add(edge.End);
                step++;
            }
        }
        // After reversing, upper runs from End back to Start while lower runs from Start to End.
        upper.Reverse();
    }

    /// <summary>
    /// Only clockwise polygons with a kernel point are handled, and for each one only the first
    /// triangle containing that point is removed here; RemoveExteriorTriangles runs on the result
    /// next.
    /// </summary>
    private static void RemoveHoleTriangles(List<TriangleNode> triangles, List<LongVector[]> polygons)
    {
        // Seeds are gathered first and removed afterwards, since removing inside the foreach would
        // change the list during enumeration.
        List<TriangleNode> holes = new List<TriangleNode>(0);
        foreach (LongVector[] polygon in polygons)
        {
            LongVector inner;
            if (PolygonGeometry.IsCounterClockwise(polygon) || !PolygonGeometry.HasKernelPoint(polygon, out inner))
            {
                continue;
            }
            foreach (TriangleNode triangle in triangles)
            {
                if (PolygonGeometry.IsInsideTriangleInclusive(ref inner, ref triangle.PointA, ref triangle.PointB, ref triangle.PointC))
                {
                    holes.Add(triangle);
                    break;
                }
            }
        }
        foreach (TriangleNode hole in holes)
        {
            RemoveTriangle(triangles, hole);
        }
    }

    /// <summary>
    /// Breadth-first removal starting from every triangle reported exterior, then spreading through
    /// neighbour links to neighbours that are also exterior.
    /// </summary>
    private static void RemoveExteriorTriangles(List<TriangleNode> triangles)
    {
        Queue<TriangleNode> queue = new Queue<TriangleNode>();
        foreach (TriangleNode triangle in triangles)
        {
            if (!triangle.IsExterior())
            {
                continue;
            }
            queue.Enqueue(triangle);
        }
        while (queue.Count > 0)
        {
            // RemoveTriangle clears the neighbours' links back to current but leaves current's own
            // Child fields, so its neighbours can still be read below.
            TriangleNode current = queue.Dequeue();
            RemoveTriangle(triangles, current);
            // A triangle can be queued more than once; removing it a second time is a no-op for
            // the List.
            if (current.ChildA != null && current.ChildA.IsExterior())
            {
                queue.Enqueue(current.ChildA);
            }
            if (current.ChildB != null && current.ChildB.IsExterior())
            {
                queue.Enqueue(current.ChildB);
            }
            if (current.ChildC != null && current.ChildC.IsExterior())
            {
                queue.Enqueue(current.ChildC);
            }
        }
    }

    /// <summary>
    /// Checks each polygon edge i to i+1, wrapping the last vertex to the first, e.g. edge 3 to 0
    /// for a four-vertex ring. An edge counts as present only when a triangle holds it in the same
    /// direction, as A to B, B to C or C to A; that side is marked covered. Edges with no such
    /// triangle are returned.
    /// </summary>
    private static List<Edge> MarkPolygonEdges(List<TriangleNode> triangles, LongVector[] polygon)
    {
        Timers[ResourceStrings.GetString(1582456051)].Start();
        // Per-edge bounding boxes are computed once so that each triangle scan can reject distant
        // triangles with four comparisons.
        LongVector[] minCorners = new LongVector[polygon.Length];
        LongVector[] maxCorners = new LongVector[polygon.Length];
        {
            int i = 0;
            while (i < polygon.Length)
            {
                int next = (i + 1) % polygon.Length;
                minCorners[i].X = Math.Min(polygon[i].X, polygon[next].X);
                minCorners[i].Y = Math.Min(polygon[i].Y, polygon[next].Y);
                maxCorners[i].X = Math.Max(polygon[i].X, polygon[next].X);
                maxCorners[i].Y = Math.Max(polygon[i].Y, polygon[next].Y);
                i++;
            }
        }
        Timers[ResourceStrings.GetString(1582456051)].Stop();
        int following;
        bool found;
        List<Edge> missing = new List<Edge>();
        for (int current = 0; current < polygon.Length; current++)
        {
            following = (current + 1) % polygon.Length;
            found = false;
            foreach (TriangleNode triangle in triangles)
            {
                // Axis-aligned box overlap between the edge and the triangle; only overlapping
                // triangles are checked vertex by vertex.
                if (maxCorners[current].X >= triangle.MinCorner.X && maxCorners[current].Y >= triangle.MinCorner.Y && triangle.MaxCorner.X >= minCorners[current].X && triangle.MaxCorner.Y >= minCorners[current].Y)
                {
                    // The else-if chain is enough because a triangle's vertices are distinct, so
                    // at most one of them can equal polygon[current].
                    if (triangle.PointA.IsSameAs(ref polygon[current]))
                    {
                        if (triangle.PointB.IsSameAs(ref polygon[following]))
                        {
                            triangle.CoversAB = true;
                            found = true;
                        }
                    }
                    else if (triangle.PointB.IsSameAs(ref polygon[current]))
                    {
                        if (triangle.PointC.IsSameAs(ref polygon[following]))
                        {
                            triangle.CoversBC = true;
                            found = true;
                        }
                    }
                    else if (triangle.PointC.IsSameAs(ref polygon[current]) && triangle.PointA.IsSameAs(ref polygon[following]))
                    {
                        triangle.CoversCA = true;
                        found = true;
                    }
                    if (found)
                    {
                        break;
                    }
                }
            }
            if (!found)
            {
                missing.Add(new Edge(polygon[current], polygon[following]));
            }
        }
        return missing;
    }

    /// <summary>
    /// Marks the first triangle holding start to end as a directed side and returns true; returns
    /// false if none does. min and max must be the edge's bounding box.
    /// </summary>
    private static bool MarkEdge(List<TriangleNode> triangles, ref LongVector start, ref LongVector end, ref LongVector min, ref LongVector max)
    {
        foreach (TriangleNode triangle in triangles)
        {
            // Cheap first reject on X before the full box test.
            if (triangle.MaxCorner.X < min.X)
            {
                continue;
            }
            if (max.X >= triangle.MinCorner.X && triangle.MaxCorner.Y >= min.Y && max.Y >= triangle.MinCorner.Y)
            {
                if (triangle.PointA.IsSameAs(ref start))
                {
                    if (!triangle.PointB.IsSameAs(ref end))
                    {
                        // Start is vertex A but the side A to B ends elsewhere; the other sides
                        // cannot start at start, so the triangle is skipped.
                        continue;
                    }
                    triangle.CoversAB = true;
                    return true;
                }
                if (triangle.PointB.IsSameAs(ref start))
                {
                    if (!triangle.PointC.IsSameAs(ref end))
                    {
                        continue;
                    }
                    triangle.CoversBC = true;
                    return true;
                }
                if (triangle.PointC.IsSameAs(ref start) && triangle.PointA.IsSameAs(ref end))
                {
                    triangle.CoversCA = true;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns every triangle whose box meets the edge's box (min and max) and whose Overlaps test
    /// passes for the edge.
    /// </summary>
    private static List<TriangleNode> FindCrossedTriangles(List<TriangleNode> triangles, Edge edge, ref LongVector min, ref LongVector max)
    {
        List<TriangleNode> crossed = new List<TriangleNode>();
        foreach (TriangleNode triangle in triangles)
        {
            if (triangle.MaxCorner.X < min.X)
            {
                continue;
            }
            if (max.X >= triangle.MinCorner.X && triangle.MaxCorner.Y >= min.Y && max.Y >= triangle.MinCorner.Y && triangle.Overlaps(edge))
            {
                crossed.Add(triangle);
            }
        }
        return crossed;
    }

    /// <summary>
    /// Unlinks the triangle from the list and from each neighbour's links; the removed triangle
    /// keeps its own links.
    /// </summary>
    private static void RemoveTriangle(List<TriangleNode> triangles, TriangleNode triangle)
    {
        triangles.Remove(triangle);
        triangle.ChildA?.ReplaceChild(triangle, null);
        triangle.ChildB?.ReplaceChild(triangle, null);
        triangle.ChildC?.ReplaceChild(triangle, null);
    }

    /// <summary>
    /// Scans every triangle, so each addition costs time linear in the mesh size. ChildA, ChildB
    /// and ChildC hold the neighbours across sides AB, BC and CA, and each shared side is linked in
    /// both directions.
    /// </summary>
    private static void AddTriangle(List<TriangleNode> triangles, TriangleNode triangle)
    {
        foreach (TriangleNode other in triangles)
        {
            if (triangle.MaxCorner.X < other.MinCorner.X)
            {
                continue;
            }
            if (other.MaxCorner.X >= triangle.MinCorner.X && triangle.MaxCorner.Y >= other.MinCorner.Y && other.MaxCorner.Y >= triangle.MinCorner.Y)
            {
                if (other.ContainsEdge(ref triangle.PointA, ref triangle.PointB))
                {
                    other.LinkNeighbors(ref triangle.PointA, ref triangle.PointB, triangle);
                    triangle.ChildA = other;
                }
                if (other.ContainsEdge(ref triangle.PointB, ref triangle.PointC))
                {
                    other.LinkNeighbors(ref triangle.PointB, ref triangle.PointC, triangle);
                    triangle.ChildB = other;
                }
                if (other.ContainsEdge(ref triangle.PointC, ref triangle.PointA))
                {
                    other.LinkNeighbors(ref triangle.PointC, ref triangle.PointA, triangle);
                    triangle.ChildC = other;
                }
            }
        }
        triangles.Add(triangle);
    }

    /// <summary>
    /// Points whose EdgeIndex is positive go through SplitEdge using that index; the rest split
    /// their container into three.
    /// </summary>
    private static void InsertPoint(List<TriangleNode> triangles, PendingPoint pending)
    {
        TriangleNode container = pending.Container;
        LongVector point = pending.Position;
        if (container == null)
        {
            // A pending point with no container cannot be placed; its coordinates are added to the
            // message.
            throw new Exception(ResourceStrings.GetString(1582456402) + point.ToString());
        }
        if (pending.EdgeIndex > 0)
        {
            Timers[ResourceStrings.GetString(1582455936)].Start();
            SplitEdge(triangles, container, point, pending.EdgeIndex);
            Timers[ResourceStrings.GetString(1582455936)].Stop();
            return;
        }
        Timers[ResourceStrings.GetString(1582455962)].Start();
        SplitTriangle(triangles, container, point);
        Timers[ResourceStrings.GetString(1582455962)].Stop();
    }

    /// <summary>
    /// Splits the container into left and right at the point on the edge picked by edgeIndex. If a
    /// triangle lies across that edge, it is split as well, giving four triangles around the point.
    /// Pending points are then redistributed and the outer sides legalized.
    /// </summary>
    private static void SplitEdge(List<TriangleNode> triangles, TriangleNode triangle, LongVector point, int edgeIndex)
    {
        TriangleNode adjacentLeft, adjacentRight, left, right, adjacent, leftNeighbor, rightNeighbor;
        // first and second are the endpoints of the split edge and opposite is the container's
        // third vertex.
        LongVector first = triangle.GetOrderedVertex(edgeIndex), second = triangle.GetVertexByIndex(edgeIndex), opposite = triangle.GetOtherVertex(ref first, ref second);
        left = new TriangleNode(first, point, opposite);
        right = new TriangleNode(point, second, opposite);
        leftNeighbor = triangle.GetNeighborAt(ref opposite);
        rightNeighbor = triangle.GetNeighborAt(ref second);
        // ChildA is the side lying on the split edge; it stays null when no triangle lies across
        // that edge.
        left.ChildA = null;
        left.ChildB = right;
        left.ChildC = leftNeighbor;
        right.ChildA = null;
        right.ChildB = rightNeighbor;
        right.ChildC = left;
        leftNeighbor?.ReplaceChild(triangle, left);
        rightNeighbor?.ReplaceChild(triangle, right);
        // The triangle across the split edge, or null if the edge is on the outer boundary.
        adjacent = triangle.GetChild(edgeIndex);
        adjacentLeft = null;
        adjacentRight = null;
        if (adjacent != null)
        {
            LongVector far = adjacent.GetOtherVertex(ref first, ref second);
            adjacentLeft = new TriangleNode(first, far, point);
            adjacentRight = new TriangleNode(point, far, second);
            TriangleNode farLeft = adjacent.GetNeighborAt(ref first);
            TriangleNode farRight = adjacent.GetNeighborAt(ref far);
            adjacentLeft.ChildA = farLeft;
            adjacentLeft.ChildB = adjacentRight;
            adjacentLeft.ChildC = left;
            adjacentRight.ChildA = adjacentLeft;
            adjacentRight.ChildB = farRight;
            adjacentRight.ChildC = right;
            farLeft?.ReplaceChild(adjacent, adjacentLeft);
            farRight?.ReplaceChild(adjacent, adjacentRight);
            left.ChildA = adjacentLeft;
            right.ChildA = adjacentRight;
            triangles.Remove(adjacent);
            triangles.Add(adjacentLeft);
            triangles.Add(adjacentRight);
        }
        triangles.Remove(triangle);
        triangles.Add(left);
        triangles.Add(right);
        // Pending points from the removed container, and below from the removed adjacent triangle,
        // are shared among all the new triangles.
        Redistribute(triangle, left, right, adjacentLeft, adjacentRight);
        if (adjacent != null)
        {
            Redistribute(adjacent, left, right, adjacentLeft, adjacentRight);
        }
        // Each new triangle is checked against its neighbour outside the fan around the point;
        // sides touching the point need no check.
        Legalize(triangles, left, left.NeighborAcross(ref point));
        Legalize(triangles, right, right.NeighborAcross(ref point));
        if (adjacentLeft != null && adjacentRight != null)
        {
            Legalize(triangles, adjacentLeft, adjacentLeft.NeighborAcross(ref point));
            Legalize(triangles, adjacentRight, adjacentRight.NeighborAcross(ref point));
        }
    }

    /// <summary>
    /// Fans the container into three triangles, each with the new point as its third vertex. Each
    /// new triangle keeps the old neighbour across its outer side, stored in ChildA.
    /// </summary>
    private static void SplitTriangle(List<TriangleNode> triangles, TriangleNode triangle, LongVector point)
    {
        TriangleNode first = new TriangleNode(triangle.PointA, triangle.PointB, point);
        TriangleNode second = new TriangleNode(triangle.PointB, triangle.PointC, point);
        TriangleNode third = new TriangleNode(triangle.PointC, triangle.PointA, point);
        first.ChildA = triangle.ChildA;
        first.ChildB = second;
        first.ChildC = third;
        second.ChildA = triangle.ChildB;
        second.ChildB = third;
        second.ChildC = first;
        third.ChildA = triangle.ChildC;
        third.ChildB = first;
        third.ChildC = second;
        triangle.ChildA?.ReplaceChild(triangle, first);
        triangle.ChildB?.ReplaceChild(triangle, second);
        triangle.ChildC?.ReplaceChild(triangle, third);
        triangles.Remove(triangle);
        triangles.Add(first);
        triangles.Add(second);
        triangles.Add(third);
        // There is no fourth candidate when a triangle is split into three.
        Redistribute(triangle, first, second, third, null);
        // triangle still holds its old neighbour links, which are the outer neighbours of the
        // three new triangles.
        Legalize(triangles, first, triangle.ChildA);
        Legalize(triangles, second, triangle.ChildB);
        Legalize(triangles, third, triangle.ChildC);
    }

    /// <summary>
    /// Each pending entry of source moves to the first candidate that contains it, taking that
    /// triangle as Container and the reported EdgeIndex. Candidate order decides where a point on a
    /// shared side goes. third and fourth may be null.
    /// </summary>
    private static void Redistribute(TriangleNode source, TriangleNode first, TriangleNode second, TriangleNode third, TriangleNode fourth)
    {
        foreach (PendingPoint entry in source.Entries)
        {
            if (PolygonGeometry.ContainsWithEdgeIndex(ref entry.Position, ref first.PointA, ref first.PointB, ref first.PointC, out int edgeIndex))
            {
                entry.Container = first;
                entry.EdgeIndex = edgeIndex;
                first.Entries.Add(entry);
                continue;
            }
            if (PolygonGeometry.ContainsWithEdgeIndex(ref entry.Position, ref second.PointA, ref second.PointB, ref second.PointC, out edgeIndex))
            {
                entry.Container = second;
                entry.EdgeIndex = edgeIndex;
                second.Entries.Add(entry);
                continue;
            }
            if (third != null && PolygonGeometry.ContainsWithEdgeIndex(ref entry.Position, ref third.PointA, ref third.PointB, ref third.PointC, out edgeIndex))
            {
                entry.Container = third;
                entry.EdgeIndex = edgeIndex;
                third.Entries.Add(entry);
                continue;
            }
            if (fourth != null && PolygonGeometry.ContainsWithEdgeIndex(ref entry.Position, ref fourth.PointA, ref fourth.PointB, ref fourth.PointC, out edgeIndex))
            {
                entry.Container = fourth;
                entry.EdgeIndex = edgeIndex;
                fourth.Entries.Add(entry);
                continue;
            }
        }
    }

    /// <summary>
    /// Flips the shared side when the neighbour's far vertex falls in triangle's circumcircle. The
    /// pair is replaced by two triangles on the diagonal from own to far, and the check recurses on
    /// the two sides the neighbour contributed. A null neighbour means a boundary side and stops
    /// the recursion.
    /// </summary>
    private static void Legalize(List<TriangleNode> triangles, TriangleNode triangle, TriangleNode neighbor)
    {
        if (neighbor == null)
        {
            return;
        }
        LongVector far = neighbor.GetUnsharedVertex(triangle);
        if (!InCircumcircle(ref triangle.PointA, ref triangle.PointB, ref triangle.PointC, ref far))
        {
            return;
        }
        // own is triangle's vertex off the shared side; next and last are its remaining vertices,
        // in the order GetOppositeEdgeVertex gives.
        LongVector own = triangle.GetUnsharedVertex(neighbor), next = triangle.GetOppositeEdgeVertex(ref own), last = triangle.GetOppositeEdgeVertex(ref next);
        TriangleNode first, second, farNext, farLast, ownNext, ownLast;
        ownNext = triangle.GetNeighborAt(ref own);
        ownLast = triangle.GetNeighborAt(ref last);
        farNext = neighbor.GetNeighborAt(ref next);
        farLast = neighbor.GetNeighborAt(ref far);
        // Both new triangles share the side own to far, which replaces the flipped side.
        first = new TriangleNode(own, next, far);
        second = new TriangleNode(own, far, last);
        first.ChildA = ownNext;
        first.ChildB = farNext;
        first.ChildC = second;
        second.ChildA = first;
        second.ChildB = farLast;
        second.ChildC = ownLast;
        ownNext?.ReplaceChild(triangle, first);
        ownLast?.ReplaceChild(triangle, second);
        farNext?.ReplaceChild(neighbor, first);
        farLast?.ReplaceChild(neighbor, second);
        triangles.Remove(triangle);
        triangles.Remove(neighbor);
        triangles.Add(first);
        triangles.Add(second);
        // Pending points from both removed triangles are spread over the two new ones.
        Redistribute(triangle, first, second, null, null);
        Redistribute(neighbor, first, second, null, null);
        Legalize(triangles, second, farLast);
        Legalize(triangles, first, farNext);
    }

    /// <summary>
    /// Builds a wide triangle centred on the bounding box of the points. Worked example: a 60 by 80
    /// box at the origin has size.LengthSquared() 10000 and center (30,40). Then halfHeight =
    /// 1.1*0.5*100 = 55, halfWidth = 55/0.57735026919 ≈ 95.26 and top ≈ 110.0. The corners are
    /// (-65,-15), (125,-15) and (30,150), since the long casts truncate.
    /// </summary>
    private static TriangleNode CreateSuperTriangle(List<LongVector> points)
    {
        LongVector center;
        double halfHeight, halfWidth;
        LongVector min, max;
        PolygonGeometry.GetBounds(points.ToArray(), out min, out max);
        LongVector size = new LongVector((max.X - min.X), (max.Y - min.Y));
        double top;
        LongVector right, apex;
        center = new LongVector((max.X + min.X) / 2L, (max.Y + min.Y) / 2L);
        halfHeight = 1.1 * 0.5 * Math.Sqrt(size.LengthSquared());
        halfWidth = halfHeight / 0.57735026919;
        top = Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
        LongVector left = new LongVector(center.X - (long)halfWidth, center.Y - (long)halfHeight);
        right = new LongVector(center.X + (long)halfWidth, center.Y - (long)halfHeight);
        apex = new LongVector(center.X, center.Y + (long)top);
        return new TriangleNode(left, right, apex);
    }

    /// <summary>
    /// Returns true when point lies inside or on the triangle as judged by three orientation tests.
    /// Returns false when the point is clockwise of two sides. Otherwise the answer comes from the
    /// sign of the 4x4 in-circle determinant.
    /// </summary>
    private static bool InCircumcircle(ref LongVector a, ref LongVector b, ref LongVector c, ref LongVector point)
    {
        Orientation first = PolygonGeometry.GetOrientation(ref a, ref b, ref point);
        Orientation second = PolygonGeometry.GetOrientation(ref b, ref c, ref point);
        Orientation third = PolygonGeometry.GetOrientation(ref c, ref a, ref point);
        if (first == Orientation.Clockwise)
        {
            if (second == Orientation.Clockwise)
            {
                return false;
            }
        }
        if (second == Orientation.Clockwise && third == Orientation.Clockwise)
        {
            return false;
        }
        if (third == Orientation.Clockwise && first == Orientation.Clockwise)
        {
            return false;
        }
        if (first == Orientation.CounterClockwise || first == Orientation.Collinear)
        {
            if (second == Orientation.CounterClockwise || second == Orientation.Collinear)
            {
                if (third == Orientation.CounterClockwise || third == Orientation.Collinear)
                {
                    return true;
                }
            }
        }
        // Rows are x, y, x²+y² and 1 for each vertex and for the point; a determinant of zero also
        // returns true, so a point exactly on the circle makes Legalize flip.
        var matrix = new InCircleMatrix(a.X, a.Y, a.LengthSquared(), 1L, b.X, b.Y, b.LengthSquared(), 1L, c.X, c.Y, c.LengthSquared(), 1L, point.X, point.Y, point.LengthSquared(), 1L);
        if (matrix.Determinant() >= 0)
        {
            return true;
        }
        return false;
    }
}
