/*
 * Triangulates a polygon on integer LongVector points by ear clipping, with optional holes.
 * Triangulate first makes the outline counter-clockwise and reverses holes found
 * counter-clockwise. MergeHoles then splices each hole into the outline at a bridge picked by
 * FindBridgeVertex, which gives one vertex list that repeats the two bridge points. Clipped
 * vertices are flagged in an eared array rather than removed, so NextActiveIndex and
 * PreviousActiveIndex step over flagged slots. The triangles are indices into the merged outline,
 * and TriangulateToTriangles turns them into point triangles.
 */
using System;
using System.Collections.Generic;

internal sealed class PolygonTriangulator
{
    /// <summary>
    /// The caller's polygon and hole arrays may be reversed in place, and MergeHoles empties the
    /// holes list. The returned indices refer to OutlineVectors, which after merging is longer than
    /// the input.
    /// </summary>
    public static TriangulationResult Triangulate(LongVector[] polygon, List<LongVector[]> holes)
    {
        LongVector[] currentHole = default(LongVector[]);
        if (!PolygonGeometry.IsCounterClockwise(polygon))
        {
            PolygonGeometry.Reverse(polygon);
        }

        if (holes != null && holes.Count > 0)
        {
            foreach (LongVector[] hole in holes)
            {
                currentHole = hole;
                // Only counter-clockwise holes are reversed, so each hole ends up wound opposite
                // to the outline.
                if (!PolygonGeometry.IsCounterClockwise(currentHole)) { continue; }
                PolygonGeometry.Reverse(currentHole);
            }

            polygon = MergeHoles(polygon, holes);
        }

        // A simple n-gon splits into n - 2 triangles. After merging, n counts two extra vertices
        // per hole.
        var results = new List<VoxelIndex>(polygon.Length - 2);
        bool[] ears, convex;
        convex = new bool[polygon.Length];
        ears = new bool[polygon.Length];
        // ears marks current clipping candidates, while eared marks vertices already cut off. Both
        // are indexed like polygon.
        bool[] eared = new bool[polygon.Length];
        int numEars = 0;
        int numRemainingPoints = polygon.Length;

        // Convexity is computed once here from the original neighbors and later updated only for
        // the neighbors of each clipped ear.
        for (int currentPoint = 0; currentPoint < polygon.Length; currentPoint++)
        {
            int prevPoint = (currentPoint + polygon.Length - 1) % polygon.Length;
            int nextPoint = (currentPoint + 1) % polygon.Length;
            convex[currentPoint] = IsConvexVertex(polygon, currentPoint, prevPoint, nextPoint);
        }

        for (int currentPoint = 0; currentPoint < polygon.Length; currentPoint++)
        {
            int prevPoint = (currentPoint + polygon.Length - 1) % polygon.Length;
            int nextPoint = (currentPoint + 1) % polygon.Length;

            if (IsEar(polygon, convex, eared, currentPoint, prevPoint, nextPoint))
            {
                ears[currentPoint] = true;
                numEars++;
            }
        }

        // Clipping stops when no ear is left or when three vertices remain; the last triangle is
        // added after the loop.
        while (numEars > 0 && numRemainingPoints > 3)
        {
            int earPoint = FindFirstEar(ears, eared);
            int nextEarPoint = NextActiveIndex(earPoint, eared);
            int prevEarPoint = PreviousActiveIndex(earPoint, eared);

            // Storing (prev, ear, next) keeps the outline's winding in each triangle.
            results.Add(new VoxelIndex(prevEarPoint, earPoint, nextEarPoint));
            ears[earPoint] = false;
            eared[earPoint] = true;
            numRemainingPoints--;

            // The neighbors are looked up after the ear is flagged, so they skip it. For a square
            // 0..3 with vertex 0 clipped, vertex 1's previous neighbor becomes 3.
            int nextPrevPoint = PreviousActiveIndex(nextEarPoint, eared);
            int nextNextPoint = NextActiveIndex(nextEarPoint, eared);
            int prevPrevPoint = PreviousActiveIndex(prevEarPoint, eared);
            int prevNextPoint = NextActiveIndex(prevEarPoint, eared);

            // Only reflex neighbors are re-tested, because losing an adjacent vertex can turn a
            // reflex neighbor convex.
            if (!convex[nextEarPoint])
            {
                convex[nextEarPoint] = IsConvexVertex(polygon, nextEarPoint, nextPrevPoint, nextNextPoint);
            }

            if (!convex[prevEarPoint])
            {
                convex[prevEarPoint] = IsConvexVertex(polygon, prevEarPoint, prevPrevPoint, prevNextPoint);
            }

            // Only the two neighbors get their ear status recomputed; every other vertex keeps its
            // flag.
            if (convex[nextEarPoint])
            {
                ears[nextEarPoint] = IsEar(polygon, convex, eared, nextEarPoint, nextPrevPoint, nextNextPoint);
            }
            else
            {
                ears[nextEarPoint] = false;
            }

            if (convex[prevEarPoint])
            {
                ears[prevEarPoint] = IsEar(polygon, convex, eared, prevEarPoint, prevPrevPoint, prevNextPoint);
            }
            else
            {
                ears[prevEarPoint] = false;
            }

            // The ear count is rebuilt with a full scan after each clip, so each pass costs O(n).
            numEars = 0;
            for (int earIndex = 0; earIndex < polygon.Length; earIndex++)
            {
                if (ears[earIndex] && !eared[earIndex])
                {
                    numEars++;
                }
            }
        }

        // The last triangle uses the three lowest-indexed unclipped vertices. If clipping ran out
        // of ears with more vertices left, only these three are used.
        int firstRemaining = -1;
        int secondRemaining = -1;
        int thirdRemaining = -1;

        for (int index = 0; index < polygon.Length; index++)
        {
            if (!eared[index])
            {
                if (firstRemaining == -1)
                {
                    firstRemaining = index;
                    continue;
                }
                if (secondRemaining == -1)
                {
                    secondRemaining = index;
                    continue;
                }

                thirdRemaining = index;
                break;
            }
        }

        results.Add(new VoxelIndex(firstRemaining, secondRemaining, thirdRemaining));

        return new TriangulationResult() { OutlineVectors = polygon, VectorTriangles = results };
    }

    /// <summary>
    /// Runs Triangulate and replaces each index triple with the merged outline's points, in the
    /// same order.
    /// </summary>
    public static List<TriangleNode> TriangulateToTriangles(LongVector[] polygon, List<LongVector[]> holes)
    {
        TriangulationResult result = Triangulate(polygon, holes);
        var results = new List<TriangleNode>(result.VectorTriangles.Count);

        foreach (VoxelIndex indexedTriangle in result.VectorTriangles)
        {
            TriangleNode newTriangle = new TriangleNode(result.OutlineVectors[indexedTriangle.X], result.OutlineVectors[indexedTriangle.Y], result.OutlineVectors[indexedTriangle.Z]);
            results.Add(newTriangle);
        }

        return results;
    }

    /// <summary>
    /// Tests the vertex against the line from its next neighbor to its previous one. With the
    /// outline counter-clockwise, a true result is what the clipper treats as convex.
    /// </summary>
    private static bool IsConvexVertex(LongVector[] polygon, int point, int prevIndex, int nextIndex)
    {
        return PolygonGeometry.IsLeftOf(ref polygon[nextIndex], ref polygon[prevIndex], ref polygon[point]);
    }

    /// <summary>
    /// A vertex is an ear when it is convex and no unclipped reflex vertex other than the three
    /// corners lies inside the triangle prev, point, next. Convex vertices are not checked for
    /// containment.
    /// </summary>
    private static bool IsEar(LongVector[] polygon, bool[] convex, bool[] eared, int point, int prevIndex, int nextIndex)
    {
        if (!convex[point])
        {
            return false;
        }

        for (int index = 0; index < polygon.Length; index++)
        {
            if (!eared[index] && index != point && index != prevIndex && index != nextIndex && !convex[index] && PolygonGeometry.IsInsideTriangle(ref polygon[index], ref polygon[prevIndex], ref polygon[point], ref polygon[nextIndex]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the lowest unclipped ear index, or -1 if there is none. The loop calls this only
    /// while numEars &gt; 0.
    /// </summary>
    private static int FindFirstEar(bool[] ears, bool[] eared)
    {
        for (int index = 0; index < ears.Length; index++)
        {
            if (ears[index] && !eared[index])
            {
                return index;
            }
        }

        return -1;
    }

    /// <summary>
    /// Scans forward and wraps around. With eared = [F,T,T,F], starting at 0 gives 3 and starting
    /// at 3 gives 0. It returns -1 only when every other slot is flagged.
    /// </summary>
    private static int NextActiveIndex(int earPointIndex, bool[] eared)
    {
        for (int nextIndex = earPointIndex + 1; nextIndex < eared.Length; nextIndex++)
        {
            if (!eared[nextIndex])
            {
                return nextIndex;
            }
        }

        for (int nextIndex = 0; nextIndex < earPointIndex; nextIndex++)
        {
            if (!eared[nextIndex])
            {
                return nextIndex;
            }
        }

        return -1;
    }

    /// <summary>
    /// Mirrors NextActiveIndex, scanning backward and wrapping to the end of the array.
    /// </summary>
    private static int PreviousActiveIndex(int earPointIndex, bool[] eared)
    {
        for (int prevIndex = earPointIndex - 1; prevIndex >= 0; prevIndex--)
        {
            if (!eared[prevIndex])
            {
                return prevIndex;
            }
        }

        for (int prevIndex = eared.Length - 1; prevIndex > earPointIndex; prevIndex--)
        {
            if (!eared[prevIndex])
            {
                return prevIndex;
            }
        }

        return -1;
    }

    /// <summary>
    /// Each round picks, among all remaining holes, the one whose FindRightBottomIndex point has
    /// the largest X (lower Y breaks ties), then merges it. Holes are therefore joined from right
    /// to left, and the holes list ends empty.
    /// </summary>
    private static LongVector[] MergeHoles(LongVector[] polygon, List<LongVector[]> holes)
    {
        int holeIndex;
        int closestHole;
        LongVector holePoint;

        LongVector[] result = polygon;
        while (holes.Count > 0)
        {
            LongVector best = new LongVector(long.MinValue, long.MinValue);
            int bestHolePoint;
            int bestHolePointIndex = -1;
            closestHole = -1;
            for (holeIndex = 0; holeIndex < holes.Count; holeIndex++)
            {
                bestHolePoint = PolygonGeometry.FindRightBottomIndex(holes[holeIndex]);
                holePoint = holes[holeIndex][bestHolePoint];

                if (holePoint.XRef > best.XRef || (holePoint.XRef == best.XRef && holePoint.Y < best.Y))
                {
                    closestHole = holeIndex;
                    best = holePoint;
                    bestHolePointIndex = bestHolePoint;
                }

                // closestHole can still be -1 here only if the first hole's point has X equal to
                // long.MinValue, because any other X beats the start value.
                if (closestHole == -1)
                {
                    throw new Exception(ResourceStrings.GetString(1582454946));
                }
            }

            LongVector[] hole = holes[closestHole];
            holes.RemoveAt(closestHole);
            // The merged array becomes the outline for the next hole's bridge search.
            result = BridgeHole(result, hole, ref best, ref bestHolePointIndex);
        }

        return result;
    }

    /// <summary>
    /// Output layout: the outline up to the bridge vertex, the whole hole starting at
    /// holeVertIndex, the hole's start repeated, then the bridge vertex repeated and the rest of
    /// the outline. With a 4-point outline bridged at 1 and a 3-point hole starting at 2, the
    /// result is [p0,p1,h2,h0,h1,h2,p1,p2,p3], of length 4 + 3 + 2.
    /// </summary>
    private static LongVector[] BridgeHole(LongVector[] polygon, LongVector[] hole, ref LongVector bridgeVertex, ref int holeVertIndex)
    {
        int index;
        LongVector[] combinedVertLocs = new LongVector[polygon.Length + hole.Length + 2];
        int outIndex;
        int holePointIndex;
        int bridgeIndex = FindBridgeVertex(polygon, ref bridgeVertex);

        for (index = 0; index < polygon.Length; index++)
        {
            if (index < bridgeIndex)
            {
                combinedVertLocs[index] = polygon[index];
            }

            if (index == bridgeIndex)
            {
                combinedVertLocs[index] = polygon[index];
                combinedVertLocs[index + hole.Length + 2] = polygon[index];
            }
            else
            {
                // For indices before the bridge, this shifted write lands in slots that the hole
                // copy below overwrites.
                combinedVertLocs[index + hole.Length + 2] = polygon[index];
            }
        }

        outIndex = bridgeIndex + 1;
        // The modulo wraps the hole copy, so it starts at holeVertIndex and still covers every
        // hole point once.
        for (holePointIndex = holeVertIndex; holePointIndex < hole.Length + holeVertIndex; holePointIndex++)
        {
            int fixedIndex = holePointIndex % hole.Length;
            combinedVertLocs[outIndex] = hole[fixedIndex];
            outIndex++;
        }

        // Repeating the hole's first point closes the hole loop before the outline resumes at the
        // repeated bridge vertex.
        combinedVertLocs[outIndex] = hole[holeVertIndex];

        return combinedVertLocs;
    }

    /// <summary>
    /// Casts a ray from point toward increasing X and finds the nearest outline edge it crosses. If
    /// the ray hits a vertex exactly, that vertex is returned. Otherwise the crossed edge's
    /// endpoint with the larger X is used, unless reflex vertices lie inside the triangle formed by
    /// point, the hit point and that endpoint; then one of those vertices is chosen instead.
    /// </summary>
    private static int FindBridgeVertex(LongVector[] polygon, ref LongVector point)
    {
        int index;
        LongVector target;
        int currentIndex, candidate, nextIndex, bestIndex;
        double distance;
        double minDistance = double.MaxValue;
        bestIndex = -1;
        int bestNextIndex = -1;
        bool onVertex = false;
        target = point;
        bool inside;
        Orientation orientation;
        int fallbackIndex;
        long edgeDy, edgeDx, offsetY;

        for (currentIndex = 0; currentIndex < polygon.Length; currentIndex++)
        {
            nextIndex = (currentIndex + 1) % polygon.Length;

            if (!PolygonGeometry.IsRightOf(ref polygon[currentIndex], ref polygon[nextIndex], ref target))
            {
                // Only edges whose Y rises through target.Y are considered; flat and descending
                // edges are skipped.
                if (polygon[currentIndex].Y <= target.Y && polygon[nextIndex].Y >= target.Y && polygon[nextIndex].Y - polygon[currentIndex].Y != 0)
                {
                    if (polygon[currentIndex].Y == target.Y)
                    {
                        distance = polygon[currentIndex].XRef - target.XRef;
                        if (distance < minDistance)
                        {
                            bestIndex = currentIndex;
                            minDistance = distance;
                            onVertex = true;
                        }
                    }
                    else if (polygon[nextIndex].Y == target.Y)
                    {
                        distance = polygon[nextIndex].XRef - target.XRef;
                        if (distance < minDistance)
                        {
                            bestIndex = nextIndex;
                            minDistance = distance;
                            onVertex = true;
                        }
                    }
                    else
                    {
                        edgeDy = polygon[nextIndex].Y - polygon[currentIndex].Y;
                        edgeDx = polygon[nextIndex].XRef - polygon[currentIndex].XRef;
                        offsetY = target.Y - polygon[currentIndex].Y;
                        // Example: an edge from (10,0) to (20,20) with target (0,5) is crossed at
                        // x = 10 + 5*10/20 = 12.5, so distance is 12.5.
                        distance = polygon[currentIndex].XRef + (double)(offsetY * edgeDx) / (double)edgeDy - target.XRef;

                        if (distance < minDistance)
                        {
                            bestIndex = currentIndex;
                            bestNextIndex = nextIndex;
                            minDistance = distance;
                            onVertex = false;
                        }
                    }
                }
            }
        }

        // onVertex reflects the closest crossing found, because a later, nearer edge crossing
        // resets it to false.
        if (onVertex)
        {
            return bestIndex;
        }

        // Ceiling keeps the hit point on integers, on or beyond the real crossing: 12.5 becomes
        // 13. If no edge qualified, bestIndex is still -1 and the indexing on the next line
        // throws.
        LongVector hitPoint = new LongVector(target.XRef + (long)Math.Ceiling(minDistance), target.Y);
        LongVector bestPoint = polygon[bestIndex];
        fallbackIndex = bestIndex;
        LongVector triangleB, triangleC;
        int prevNeighbor, nextNeighbor;
        LongVector origin = target;
        triangleB = bestPoint;
        triangleC = hitPoint;
        inside = false;
        // The endpoint with the larger X becomes the triangle's far corner and the fallback
        // result, and inside flips the orientation test used below.
        if (polygon[bestNextIndex].XRef > polygon[bestIndex].XRef)
        {
            LongVector otherPoint = polygon[bestNextIndex];
            fallbackIndex = bestNextIndex;
            triangleB = hitPoint;
            triangleC = otherPoint;
            inside = true;
        }

        candidate = -1;
        for (index = 0; index < polygon.Length; index++)
        {
            if (index != bestIndex && index != bestNextIndex)
            {
                prevNeighbor = (index + polygon.Length - 1) % polygon.Length;
                nextNeighbor = (index + 1) % polygon.Length;

                // Only reflex vertices inside the triangle or on its border can replace the
                // fallback, because a reflex vertex there could block the straight bridge.
                if (!IsConvexVertex(polygon, index, prevNeighbor, nextNeighbor) && PolygonGeometry.IsInsideTriangleInclusive(ref polygon[index], ref origin, ref triangleB, ref triangleC))
                {
                    if (candidate == -1)
                    {
                        candidate = index;
                    }
                    else
                    {
                        orientation = PolygonGeometry.GetOrientation(ref target, ref polygon[candidate], ref polygon[index]);

                        if (orientation == Orientation.Collinear)
                        {
                            long indexDx = target.XRef - polygon[index].XRef;
                            long indexDy = target.Y - polygon[index].Y;
                            // Squared distances are enough for the comparison and stay in integer
                            // arithmetic.
                            long indexDistance = indexDx * indexDx + indexDy * indexDy;
                            long candidateDx = target.XRef - polygon[candidate].XRef;
                            long candidateDy = target.Y - polygon[candidate].Y;
                            long candidateDistance = candidateDx * candidateDx + candidateDy * candidateDy;
                            if (indexDistance < candidateDistance)
                            {
                                candidate = index;
                            }
                        }
                        else if (inside && orientation == Orientation.Clockwise)
                        {
                            candidate = index;
                        }
                        else if (!inside && orientation == Orientation.CounterClockwise)
                        {
                            candidate = index;
                        }
                    }
                }
            }
        }

        // With no blocking reflex vertex, the edge endpoint chosen above is the bridge.
        if (candidate > -1)
        {
            return candidate;
        }

        return fallbackIndex;
    }
}
