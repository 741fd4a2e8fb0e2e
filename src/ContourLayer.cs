/*
 * Slices a triangle mesh into horizontal contour outlines and keeps one list of Chunk objects for
 * each level the mesh crosses. Generate transforms the mesh vertices and moves any that sit within
 * the snap tolerance of a level. It then places each triangle in every level between its lowest
 * and highest corner and runs SliceLevelTask once per level. That task builds one crossing link
 * per triangle, joins the links into chains through shared neighbour ids, closes or merges open
 * chains, emits them as chunks and can simplify them. The per-level work only reads the shared
 * snapped vertices, normals and level triangle lists, and each level appends only to its own list.
 * LinkLevels and LinkLevelsBackward then connect chunks to the neighbouring levels, and Reset
 * releases the working arrays.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed class ContourLayer {
    /// <summary>
    /// Every chunk built by EmitContour gets this Id. CloneWithOffset keeps it on the clone.
    /// </summary>
    public System.Guid Id;
    private int thresholdFrom;
    private int thresholdTo;
    private MeshModel mesh;
    /// <summary>
    /// Mesh vertices after the render transform and level snapping, indexed like the mesh vertex
    /// array. Every crossing computation reads these rather than the raw vertices.
    /// </summary>
    private Point3D2[] snappedVertices;
    /// <summary>
    /// Transformed normals, looked up through each link's Slot when a chain is oriented and when a
    /// chunk is emitted.
    /// </summary>
    private Vector33[] normals;
    /// <summary>
    /// Starts at Double.MinValue and maxBounds at Double.MaxValue. ComputeVertices folds each
    /// vertex into this field with ComponentMax and into maxBounds with ComponentMin. Afterwards
    /// this field holds the largest coordinates and maxBounds the smallest.
    /// </summary>
    private Point3D2 minBounds;
    private Point3D2 maxBounds;
    private BoundingBox2 extent;
    /// <summary>
    /// The lowest and highest segment indices any triangle was assigned to. Both stay at the Int32
    /// extremes when no triangle crosses a level.
    /// </summary>
    private int minIndex;
    private int maxIndex;
    private double minLevel;
    private double maxLevel;
    private double levelStep;
    private double levelOffset;
    /// <summary>
    /// Smallest segment width divided by 1000. A vertex closer than this to a level is pushed this
    /// far away from it.
    /// </summary>
    private double snapTolerance;
    /// <summary>
    /// Number of levels from minIndex through maxIndex, and so the length of the contour lists. A
    /// positive maxContours replaces it.
    /// </summary>
    private int contourCount;
    private bool reportProgress;
    private bool useThreshold;
    private float simplifyTolerance;
    /// <summary>
    /// Makes EmitContour store the set of link slots on each chunk.
    /// </summary>
    public bool collectIndices;
    /// <summary>
    /// Makes EmitContour store one normal per point on each chunk.
    /// </summary>
    public bool collectPoints;
    /// <summary>
    /// The level definitions passed to Generate, indexed by segment index.
    /// </summary>
    private List<Segment2> segments;
    private bool uniformLevels;
    /// <summary>
    /// One triangle list per segment. A triangle appears in every level that its height range
    /// spans.
    /// </summary>
    private List<System.Int32>[] levelTriangles;
    /// <summary>
    /// Contour outlines, one list per crossed level. Entry i belongs to segment minIndex + i.
    /// </summary>
    private List<Chunk>[] contourLevels;
    private bool flagged;
    private bool simplified;
    private System.Guid parentId;
    /// <summary>
    /// When positive, Generate uses this value as the contour count before it sizes the contour
    /// lists.
    /// </summary>
    public int maxContours = -1;
    /// <summary>
    /// These timers accumulate over calls, because they are started and stopped but never reset.
    /// </summary>
    public System.Diagnostics.Stopwatch crossingTimer = new System.Diagnostics.Stopwatch();
    public System.Diagnostics.Stopwatch linkTimer = new System.Diagnostics.Stopwatch();
    public System.Diagnostics.Stopwatch orderTimer = new System.Diagnostics.Stopwatch();
    public System.Diagnostics.Stopwatch ringTimer = new System.Diagnostics.Stopwatch();
    public System.Diagnostics.Stopwatch emitTimer = new System.Diagnostics.Stopwatch();
    public System.Diagnostics.Stopwatch vertexTimer = new System.Diagnostics.Stopwatch();
    /// <summary>
    /// Bounds start at the opposite extremes, so the first valid vertex replaces both of them.
    /// </summary>
    public ContourLayer(System.Guid id, System.Guid parent, MeshModel model, System.Boolean isFlagged = false) {
        Id = id;
        SetMinBounds(new Point3D2(System.Double.MinValue));
        SetMaxBounds(new Point3D2(System.Double.MaxValue));
        SetFlagged(isFlagged);
        SetMesh(model);
        SetParentId(parent);
    }
    private MeshModel GetMesh() {
        return mesh;
    }
    private void SetMesh(MeshModel value) {
        mesh = value;
    }
    private Point3D2[] GetSnappedVertices() {
        return snappedVertices;
    }
    private void SetSnappedVertices(Point3D2[] value) {
        snappedVertices = value;
    }
    private Vector33[] GetNormals() {
        return normals;
    }
    private void SetNormals(Vector33[] value) {
        normals = value;
    }
    public Point3D2 GetMinBounds() {
        return minBounds;
    }
    public void SetMinBounds(Point3D2 value) {
        minBounds = value;
    }
    public Point3D2 GetMaxBounds() {
        return maxBounds;
    }
    public void SetMaxBounds(Point3D2 value) {
        maxBounds = value;
    }
    public BoundingBox2 GetExtent() {
        return extent;
    }
    public void SetExtent(BoundingBox2 value) {
        extent = value;
    }
    public System.Int32 GetMinIndex() {
        return minIndex;
    }
    public void SetMinIndex(System.Int32 value) {
        minIndex = value;
    }
    public System.Int32 GetMaxIndex() {
        return maxIndex;
    }
    public void SetMaxIndex(System.Int32 value) {
        maxIndex = value;
    }
    public System.Double GetMinLevel() {
        return minLevel;
    }
    public void SetMinLevel(System.Double value) {
        minLevel = value;
    }
    public System.Double GetMaxLevel() {
        return maxLevel;
    }
    public void SetMaxLevel(System.Double value) {
        maxLevel = value;
    }
    private System.Double GetLevelStep() {
        return levelStep;
    }
    private void SetLevelStep(System.Double value) {
        levelStep = value;
    }
    private System.Double GetLevelOffset() {
        return levelOffset;
    }
    private void SetLevelOffset(System.Double value) {
        levelOffset = value;
    }
    private System.Double GetSnapTolerance() {
        return snapTolerance;
    }
    private void SetSnapTolerance(System.Double value) {
        snapTolerance = value;
    }
    public System.Int32 GetContourCount() {
        return contourCount;
    }
    public void SetContourCount(System.Int32 value) {
        contourCount = value;
    }
    private List<System.Int32>[] GetLevelTriangles() {
        return levelTriangles;
    }
    private void SetLevelTriangles(List<System.Int32>[] value) {
        levelTriangles = value;
    }
    public List<Chunk>[] GetContourLevels() {
        return contourLevels;
    }
    public void SetContourLevels(List<Chunk>[] value) {
        contourLevels = value;
    }
    private System.Boolean IsFlaggedValue() {
        return flagged;
    }
    private void SetFlagged(System.Boolean value) {
        flagged = value;
    }
    public System.Boolean IsSimplifiedValue() {
        return simplified;
    }
    public void SetSimplified(System.Boolean value) {
        simplified = value;
    }
    public System.Guid GetParentId() {
        return parentId;
    }
    public void SetParentId(System.Guid value) {
        parentId = value;
    }
    /// <summary>
    /// Sums the points of every chunk on every level. It iterates the contour lists without a null
    /// check, so it needs the lists that Generate builds.
    /// </summary>
    public System.Int32 CountVertices() {
        System.Int32 total = 0;
        foreach (List<Chunk> level in GetContourLevels()) {
            foreach (Chunk chunk in level) {
                total = total + chunk.PointList.Count;
            }
        }
        return total;
    }
    /// <summary>
    /// Converts an index into the contour lists into a segment index. With minIndex 3, contour
    /// index 2 maps to segment 5.
    /// </summary>
    public System.Int32 OffsetFromMinIndex(System.Int32 index) {
        return index + GetMinIndex();
    }
    /// <summary>
    /// MemberwiseClone is shallow, so mesh, snapped vertices, normals, level triangles and timers
    /// are shared with this layer. Bounds are shifted by the offset, and the contour lists are
    /// rebuilt from chunk copies made by CloneWithOffset. The clone keeps this layer's Id; the id argument
    /// goes to the copied chunks.
    /// </summary>
    public ContourLayer CloneWithOffset(System.Guid id, DoublePoint offset) {
        ContourLayer clone = (ContourLayer)MemberwiseClone();
        clone.SetMinBounds(GetMinBounds() + new Point3D2(offset));
        clone.SetMaxBounds(GetMaxBounds() + new Point3D2(offset));
        clone.SetExtent(GetExtent().Copy());
        // The offset's X and Y are narrowed to float, and Z is left unchanged.
        clone.GetExtent().Translate(new Vector33((System.Single)offset.X, (System.Single)offset.Y, 0f));
        // A new outer array, so the clone's level lists hold the chunk copies and not this layer's
        // chunks.
        clone.SetContourLevels(new List<Chunk>[GetContourLevels().Length]);
        for (System.Int32 levelIndex = 0; levelIndex < GetContourLevels().Length; levelIndex++) {
            clone.GetContourLevels()[levelIndex] = new List<Chunk>(GetContourLevels()[levelIndex].Count);
            foreach (Chunk chunk in GetContourLevels()[levelIndex]) {
                Chunk copy = chunk.CloneWithOffset(id, offset);
                clone.GetContourLevels()[levelIndex].Add(copy);
            }
        }
        return clone;
    }
    /// <summary>
    /// levels supplies each level's height (SliceLevel) and width, and levelTable maps a thousandth-unit
    /// height slot to level indices. Working triangle lists are sized per segment; contour lists
    /// only span the levels actually crossed.
    /// </summary>
    public void Generate(System.Boolean threshold, System.Boolean progress, System.Single tolerance, System.Func<System.Boolean> cancel, System.Int32 from, System.Int32 to, System.Single step, List<Segment2> levels, LevelSlot[] levelTable) {
        // Clearing uniformLevels makes SliceLevel and SliceLevelTask take each level's slot and
        // height from segments.
        uniformLevels = false;
        segments = levels;
        // With widths 0.5 and 0.2 the tolerance is 0.0002. An empty levels list makes Min throw
        // InvalidOperationException.
        SetSnapTolerance(levels.Min(segment => segment.Width) / 1000f);
        reportProgress = progress;
        useThreshold = threshold;
        simplifyTolerance = tolerance;
        thresholdFrom = from;
        thresholdTo = to;
        // There is one list per segment, not one per crossed level, so AssignTrianglesToLevels can
        // index directly by segment index.
        SetLevelTriangles(new List<System.Int32>[levels.Count]);
        System.Int32 index;
        for (index = 0; index < levels.Count; index++) {
            GetLevelTriangles()[index] = new List<System.Int32>();
        }
        // ComputeVertices must run first, because AssignTrianglesToLevels reads the snapped
        // heights it writes.
        ComputeVertices(levelTable);
        AssignTrianglesToLevels(levelTable);
        // If no triangle spans a level, the layer gets an empty contour array and slicing is
        // skipped.
        if (GetContourCount() < 1) {
            SetContourLevels(new List<Chunk>[0]);
            return;
        }
        if (maxContours > 0) {
            SetContourCount(maxContours);
        }
        // The lists must exist before slicing, because every level task appends to its own entry.
        SetContourLevels(new List<Chunk>[GetContourCount()]);
        System.Int32 levelIndex;
        for (levelIndex = 0; levelIndex < GetContourCount(); levelIndex++) {
            GetContourLevels()[levelIndex] = new List<Chunk>();
        }
        Stopwatch watch = new Stopwatch();
        watch.Start();
        RunSlicing(cancel);
        watch.Start();
        DebugDraw.LogMessage("DEBUG: BuildFaceLabelGeometries() Joining took: " + watch.ElapsedMilliseconds + " milliseconds!");
    }
    /// <summary>
    /// Each vertex is transformed by the mesh render transform, and its height is mapped to a slot
    /// of one thousandth of a unit. Z 2.3456 gives slot 2345.
    /// </summary>
    private void ComputeVertices(LevelSlot[] levelTable) {
        SetSnappedVertices(new Point3D2[GetMesh().GetVertices().Length]);
        Point3D2 vertex;
        System.Int32 vertexIndex;
        System.Int32 slot;
        System.Int32 segmentIndex;
        System.Int32 nextSegmentIndex;
        System.Single segmentLevel;
        List<System.Int32> invalidVertices = new List<System.Int32>();
        Matrix42 transform = GetMesh().GetRenderTransform(false);
        System.Int32 nextSlot;
        System.Int32 invalidVertexCount = 0;
        System.Int32 invalidNormalCount = 0;
        for (vertexIndex = 0; vertexIndex < GetMesh().GetVertices().Length; vertexIndex++) {
            vertex = ListUtil.ToPoint3D(Vector33.TransformPosition(GetMesh().GetVertices()[vertexIndex], transform));
            slot = (System.Int32)(vertex.Z * 1000d);
            nextSlot = slot + 1;
            segmentIndex = -1;
            nextSegmentIndex = -1;
            // A slot outside the table leaves both lookups at -1, and the vertex is then stored
            // unsnapped.
            if (levelTable.Length > slot && slot > -1) {
                segmentIndex = levelTable[slot].Level;
                if (levelTable.Length > nextSlot) {
                    nextSegmentIndex = levelTable[slot + 1].Level;
                }
            }
            if (segmentIndex > -1 || nextSegmentIndex > -1) {
                // The next slot's level, when there is one, wins over this slot's level. A level
                // at 2.346 therefore still snaps a vertex at 2.3459, whose truncated slot is 2345.
                if (nextSegmentIndex > -1) {
                    segmentIndex = nextSegmentIndex;
                }
                segmentLevel = segments[segmentIndex].SliceLevel;
                // The vertex moves one tolerance further to the side it already lies on, and a
                // vertex exactly on the level moves below it. With level 1.0 and tolerance 0.0002,
                // Z 1.0001 becomes 1.0003 and Z 1.0 becomes 0.9998. This keeps corners off the
                // level for SliceLevel's strict above and below tests.
                if (System.Math.Abs(segmentLevel - vertex.Z) < GetSnapTolerance()) {
                    if (vertex.Z > segmentLevel) {
                        vertex = new Point3D2(vertex.X, vertex.Y, vertex.Z + GetSnapTolerance());
                    }
                    else {
                        vertex = new Point3D2(vertex.X, vertex.Y, vertex.Z - GetSnapTolerance());
                    }
                }
            }
            GetSnappedVertices()[vertexIndex] = vertex;
            // A vertex with a NaN height stays in the array but is left out of the bounds.
            if (!System.Double.IsNaN(vertex.Z)) {
                SetMinBounds(Point3D2.ComponentMax(GetMinBounds(), vertex));
                SetMaxBounds(Point3D2.ComponentMin(GetMaxBounds(), vertex));
            }
            else {
                invalidVertices.Add(vertexIndex);
            }
        }
        vertexTimer.Start();
        SetNormals(GetMesh().GetTransformedNormals());
        vertexTimer.Stop();
        DebugDraw.LogMessage("DEBUG: Number of Invalid Vertices Noted: " + invalidVertexCount);
        DebugDraw.LogMessage("DEBUG: Number of Invalid Normals Noted:  " + invalidNormalCount);
        // The extent is built from maxBounds and then minBounds, which after the loop means the
        // smallest coordinates first and the largest second.
        SetExtent(new BoundingBox2(ListUtil.ToFloatVector(GetMaxBounds()), ListUtil.ToFloatVector(GetMinBounds())));
    }
    /// <summary>
    /// Sets minIndex and maxIndex to sentinels. It then widens them with the first and last level
    /// of every triangle that crosses at least one level.
    /// </summary>
    private void AssignTrianglesToLevels(LevelSlot[] levelTable) {
        SetMinIndex(System.Int32.MaxValue);
        SetMaxIndex(System.Int32.MinValue);
        System.Int32 segmentIndex;
        System.Int32 triangle;
        System.Int32 lowSlot;
        System.Int32 highSlot;
        System.Double lowest;
        System.Double highest;
        System.Int32 corner;
        System.Double height;
        System.Int32 firstSegment;
        System.Int32 lastSegment;
        System.Int32 index;
        System.Int32 levelIndex;
        for (triangle = 0; triangle < GetMesh().GetTriangles().Length; triangle++) {
            lowest = System.Double.MaxValue;
            highest = System.Double.MinValue;
            for (corner = 0; corner < 3; corner++) {
                height = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[corner]].Z;
                if (height < lowest) {
                    lowest = height;
                }
                if (height > highest) {
                    highest = height;
                }
            }
            // Slots truncate the same way as in ComputeVertices, so a triangle from 1.2 to 1.5
            // covers slots 1200 through 1500. A lowest corner below zero is clamped to slot 0.
            lowSlot = (System.Int32)(lowest * 1000d);
            highSlot = (System.Int32)(highest * 1000d);
            if (lowSlot < 0) {
                lowSlot = 0;
            }
            // Triangles that lie entirely below slot 0 or past the table are skipped. A high slot
            // past the end is clamped to the last entry.
            if (highSlot >= 0 && lowSlot <= levelTable.Length - 1) {
                if (highSlot > levelTable.Length - 1) {
                    highSlot = levelTable.Length - 1;
                }
                firstSegment = -1;
                lastSegment = -1;
                segmentIndex = levelTable[lowSlot].Level;
                // The first level must lie strictly above the triangle's lowest corner. Otherwise
                // the next level above this slot (Above) is used, and with none the triangle is
                // skipped.
                if (segmentIndex != -1 && segments[segmentIndex].SliceLevel > lowest) {
                    firstSegment = segmentIndex;
                }
                else {
                    System.Int32 above = levelTable[lowSlot].Above;
                    if (above == -1) {
                        continue;
                    }
                    firstSegment = above;
                }
                segmentIndex = levelTable[highSlot].Level;
                // Likewise, the last level must lie strictly below the highest corner, falling
                // back to the level below (Below).
                if (segmentIndex != -1 && segments[segmentIndex].SliceLevel < highest) {
                    lastSegment = segmentIndex;
                }
                else {
                    System.Int32 below = levelTable[highSlot].Below;
                    if (below == -1) {
                        continue;
                    }
                    lastSegment = below;
                }
                // With first level 4 and last level 6, the triangle is added to the lists of
                // segments 4, 5 and 6.
                for (index = firstSegment; index <= lastSegment; index++) {
                    GetLevelTriangles()[index].Add(triangle);
                }
                SetMinIndex(System.Math.Min(GetMinIndex(), firstSegment));
                SetMaxIndex(System.Math.Max(GetMaxIndex(), lastSegment));
            }
        }
        // Both sentinels remain only when no triangle was assigned. contourCount then keeps its
        // earlier value, which is 0 on a new layer, and Generate returns early.
        if (GetMinIndex() == System.Int32.MaxValue && GetMaxIndex() == System.Int32.MinValue) {
            return;
        }
        // With minIndex 3 and maxIndex 7 there are 5 contour levels. MinLevel comes from segment 3
        // and MaxLevel from segment 7.
        SetContourCount(GetMaxIndex() - GetMinIndex() + 1);
        SetMinLevel(segments[GetMinIndex()].SliceLevel);
        SetMaxLevel(segments[GetMaxIndex()].SliceLevel);
        for (levelIndex = 0; levelIndex < GetContourCount(); levelIndex++) {
            GetLevelTriangles()[levelIndex]?.TrimExcess();
        }
    }
    /// <summary>
    /// The threshold range is added to the progress message. useThreshold goes in the argument
    /// position that LinkLevels fills with its parallel flag. SliceLevelTask is run for each
    /// contour index from 0 up to the contour count.
    /// </summary>
    private void RunSlicing(System.Func<System.Boolean> cancel) {
        System.String message = LocalizedStrings.LocalizedText1333();
        if (useThreshold) {
            message = message + " Thresh = [" + thresholdFrom + " to " + thresholdTo + "]";
        }
        ParallelRunner.TimedLoopWithStop(useThreshold, reportProgress, message, cancel, 0, GetContourCount(), SliceLevelTask);
    }
    /// <summary>
    /// The same value is written to OutlineKind on every chunk of every level, whatever level the
    /// chunk belongs to.
    /// </summary>
    public void AssignLevelIndex(System.Int32 levelIndex) {
        foreach (List<Chunk> level in GetContourLevels()) {
            foreach (Chunk chunk in level) {
                chunk.OutlineKind = levelIndex;
            }
        }
    }
    /// <summary>
    /// Returns the first candidate, in list order, whose visited flag is false. It returns -1 when
    /// the list is empty or every candidate is visited.
    /// </summary>
    private System.Int32 FindFirstUnvisited(List<System.Int32> candidates, System.Boolean[] visited) {
        System.Int32 result = -1;
        for (System.Int32 index = 0; index < candidates.Count; index++) {
            if (!visited[candidates[index]]) {
                result = candidates[index];
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// Finds the triangle's two crossings using the same edge order as SliceLevel. It returns the
    /// neighbour id of one of the two crossed edges, chosen by comparing the crossing direction
    /// with the XY of the face normal. With leftSide set, equal edge ids give -2, and this includes
    /// both being -1 when nothing crosses.
    /// </summary>
    private System.Int32 SelectExitEdge(System.Int32 triangle, System.Double level, System.Boolean leftSide) {
        Point3D2 v0 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[0]];
        Point3D2 v1 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[1]];
        Point3D2 v2 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[2]];
        System.Int32 firstEdge;
        System.Int32 secondEdge;
        Point3D2 first;
        Point3D2 second;
        System.Boolean found;
        Point3D2 crossing;
        DoublePoint direction;
        Point3D2 normal = ListUtil.ToPoint3D(GetMesh().GetFaceNormal(triangle));
        first = Point3D2.Zero;
        second = Point3D2.Zero;
        firstEdge = -1;
        secondEdge = -1;
        found = false;
        if (v0.Z > level && v1.Z < level || v1.Z > level && v0.Z < level) {
            first = v0 + (v1 - v0) * ((level - v0.Z) / (v1.Z - v0.Z));
            found = true;
            firstEdge = GetMesh().GetTriangles()[triangle].NeighborIds[0];
        }
        if (v1.Z > level && v2.Z < level || v2.Z > level && v1.Z < level) {
            crossing = v1 + (v2 - v1) * ((level - v1.Z) / (v2.Z - v1.Z));
            if (found) {
                second = crossing;
                secondEdge = GetMesh().GetTriangles()[triangle].NeighborIds[1];
            }
            else {
                first = crossing;
                firstEdge = GetMesh().GetTriangles()[triangle].NeighborIds[1];
            }
        }
        // The third edge always fills the second crossing. When edges 0 and 2 are crossed, the
        // first crossing comes from edge 0 and the second from edge 2.
        if (v2.Z > level && v0.Z < level || v0.Z > level && v2.Z < level) {
            second = v2 + (v0 - v2) * ((level - v2.Z) / (v0.Z - v2.Z));
            secondEdge = GetMesh().GetTriangles()[triangle].NeighborIds[2];
        }
        // Only the XY part of the direction is used in the side test.
        direction = (second - first).Xy();
        if (leftSide) {
            if (firstEdge == secondEdge) {
                return -2;
            }
            if (GeometryHelpers2.IsLeftOf(DoublePoint.Zero, normal.Xy(), direction)) {
                return firstEdge;
            }
            return secondEdge;
        }
        if (GeometryHelpers2.IsRightOf(DoublePoint.Zero, normal.Xy(), direction)) {
            return firstEdge;
        }
        return secondEdge;
    }
    /// <summary>
    /// Given the entry edge, picks the exit among the other two edges from the side of the level
    /// the third corner lies on. It appends the crossing point and returns the exit edge id. An
    /// entry edge matching neither NeighborIds[0] nor NeighborIds[1] is treated as NeighborIds[2].
    /// </summary>
    private System.Int32 TraceUp(System.Int32 triangle, System.Double level, List<DoublePoint> points, System.Int32 entryEdge) {
        Point3D2 v0;
        Point3D2 v1;
        Point3D2 v2;
        System.Int32 exitEdge;
        Point3D2 crossing;
        System.Int32 entrySide;
        Triangle2 face = GetMesh().GetTriangles()[triangle];
        v0 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[0]];
        v1 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[1]];
        v2 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[2]];
        entrySide = 2;
        if (face.NeighborIds[0] == entryEdge) {
            entrySide = 0;
        }
        else if (face.NeighborIds[1] == entryEdge) {
            entrySide = 1;
        }
        crossing = Point3D2.Zero;
        exitEdge = -1;
        // The exit choice assumes that corner k of entry edge k lies above the level and corner
        // (k+1) mod 3 lies below. The exit is then the edge joining the third corner to the corner
        // on the other side of the level. Entering by edge 0 with v2 above, v1 is taken as below
        // and the exit is edge 1, from v1 to v2.
        if (entrySide == 0) {
            if (v2.Z > level) {
                crossing = v1 + (v2 - v1) * ((level - v1.Z) / (v2.Z - v1.Z));
                exitEdge = face.NeighborIds[1];
            }
            else {
                crossing = v2 + (v0 - v2) * ((level - v2.Z) / (v0.Z - v2.Z));
                exitEdge = face.NeighborIds[2];
            }
        }
        else if (entrySide == 1) {
            if (v0.Z > level) {
                crossing = v2 + (v0 - v2) * ((level - v2.Z) / (v0.Z - v2.Z));
                exitEdge = face.NeighborIds[2];
            }
            else {
                crossing = v0 + (v1 - v0) * ((level - v0.Z) / (v1.Z - v0.Z));
                exitEdge = face.NeighborIds[0];
            }
        }
        else if (v1.Z > level) {
            crossing = v0 + (v1 - v0) * ((level - v0.Z) / (v1.Z - v0.Z));
            exitEdge = face.NeighborIds[0];
        }
        else {
            crossing = v1 + (v2 - v1) * ((level - v1.Z) / (v2.Z - v1.Z));
            exitEdge = face.NeighborIds[1];
        }
        // Only the XY of the crossing is kept in the point list.
        points.Add(crossing.Xy());
        return exitEdge;
    }
    /// <summary>
    /// Mirrors TraceUp. It assumes corner k of entry edge k lies below the level and corner (k+1)
    /// mod 3 above. Entering by edge 0 with v2 below exits through edge 1. It appends the
    /// crossing's XY and returns the exit edge id.
    /// </summary>
    private System.Int32 TraceDown(System.Int32 triangle, System.Double level, List<DoublePoint> points, System.Int32 entryEdge) {
        Point3D2 v0;
        Point3D2 v1;
        Point3D2 v2;
        System.Int32 exitEdge;
        Point3D2 crossing;
        System.Int32 entrySide;
        Triangle2 face = GetMesh().GetTriangles()[triangle];
        v0 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[0]];
        v1 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[1]];
        v2 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[2]];
        entrySide = 2;
        if (face.NeighborIds[0] == entryEdge) {
            entrySide = 0;
        }
        else if (face.NeighborIds[1] == entryEdge) {
            entrySide = 1;
        }
        crossing = Point3D2.Zero;
        exitEdge = -1;
        if (entrySide == 0) {
            if (v2.Z < level) {
                crossing = v1 + (v2 - v1) * ((level - v1.Z) / (v2.Z - v1.Z));
                exitEdge = face.NeighborIds[1];
            }
            else {
                crossing = v2 + (v0 - v2) * ((level - v2.Z) / (v0.Z - v2.Z));
                exitEdge = face.NeighborIds[2];
            }
        }
        else if (entrySide == 1) {
            if (v0.Z < level) {
                crossing = v2 + (v0 - v2) * ((level - v2.Z) / (v0.Z - v2.Z));
                exitEdge = face.NeighborIds[2];
            }
            else {
                crossing = v0 + (v1 - v0) * ((level - v0.Z) / (v1.Z - v0.Z));
                exitEdge = face.NeighborIds[0];
            }
        }
        else if (v1.Z < level) {
            crossing = v0 + (v1 - v0) * ((level - v0.Z) / (v1.Z - v0.Z));
            exitEdge = face.NeighborIds[0];
        }
        else {
            crossing = v1 + (v2 - v1) * ((level - v1.Z) / (v2.Z - v1.Z));
            exitEdge = face.NeighborIds[1];
        }
        points.Add(crossing.Xy());
        return exitEdge;
    }
    /// <summary>
    /// Debug arrow across the triangle between its two crossings. A missing crossing leaves that
    /// end at Point3D2.Zero.
    /// </summary>
    private ArrowSegment BuildCrossingArrow(System.Int32 triangle, System.Double level) {
        Point3D2 v0 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[0]];
        Point3D2 v1 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[1]];
        Point3D2 v2 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[2]];
        Point3D2 start = Point3D2.Zero;
        Point3D2 end = Point3D2.Zero;
        System.Boolean found = false;
        if (v0.Z > level && v1.Z < level || v1.Z > level && v0.Z < level) {
            start = v0 + (v1 - v0) * ((level - v0.Z) / (v1.Z - v0.Z));
            found = true;
        }
        if (v1.Z > level && v2.Z < level || v2.Z > level && v1.Z < level) {
            Point3D2 crossing = v1 + (v2 - v1) * ((level - v1.Z) / (v2.Z - v1.Z));
            if (found) {
                end = crossing;
            }
            else {
                start = crossing;
            }
        }
        if (v2.Z > level && v0.Z < level || v0.Z > level && v2.Z < level) {
            end = v2 + (v0 - v2) * ((level - v2.Z) / (v0.Z - v2.Z));
        }
        // Only the two end points come from the triangle. The colour and the remaining arguments
        // are fixed.
        return new ArrowSegment(ListUtil.ToFloatVector(start), ListUtil.ToFloatVector(end), SkiaSharp.SKColors.GreenYellow, null, 1f, false, false);
    }
    /// <summary>
    /// Turns each candidate triangle of one level into a single link across the triangle and passes
    /// the links to JoinSegments. The crossing phase is timed by crossingTimer.
    /// </summary>
    private void SliceLevel(System.Double level, System.Int32 levelIndex) {
        crossingTimer.Start();
        System.Double ratio;
        System.Double z1;
        System.Double z2;
        System.Double z0;
        System.Int32 linkCount;
        RouteLink[] links;
        System.Int32 triangle;
        System.Double x1;
        System.Double y1;
        System.Boolean hasStart = false;
        System.Boolean hasEnd = false;
        System.Double x2;
        System.Double y2;
        Point3D2 v1;
        Point3D2 v2;
        System.Double x0;
        System.Double y0;
        System.Int32 index;
        System.Int32 startEdge;
        System.Int32 endEdge;
        System.Int32 slot;
        System.Int32 candidateCount;
        RouteLink[] trimmed;
        Point3D2 start = Point3D2.Zero;
        Point3D2 end = Point3D2.Zero;
        startEdge = -1;
        endEdge = -1;
        // The contour index is converted to a segment index to pick that segment's triangle list.
        slot = OffsetFromMinIndex(levelIndex);
        if (uniformLevels) {
            slot = levelIndex;
        }
        candidateCount = GetLevelTriangles()[slot].Count;
        linkCount = 0;
        // Sized for the worst case of one link per candidate, and trimmed after the loop.
        links = new RouteLink[candidateCount];
        for (index = 0; index < candidateCount; index++) {
            triangle = GetLevelTriangles()[slot][index];
            Point3D2 v0 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[0]];
            v1 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[1]];
            v2 = GetSnappedVertices()[GetMesh().GetTriangles()[triangle].Vertices[2]];
            x0 = v0.X;
            y0 = v0.Y;
            z0 = v0.Z;
            x1 = v1.X;
            y1 = v1.Y;
            z1 = v1.Z;
            x2 = v2.X;
            y2 = v2.Y;
            z2 = v2.Z;
            hasStart = false;
            hasEnd = false;
            // Edge k runs from corner k to corner (k+1) mod 3, and its id is NeighborIds[k]. A crossing
            // needs one corner strictly above the level and one strictly below. A triangle that
            // touches the level only at a corner, or lies on one side, gives no link.
            if (z0 > level && z1 < level || z1 > level && z0 < level) {
                hasStart = true;
                startEdge = GetMesh().GetTriangles()[triangle].NeighborIds[0];
                // The crossing is linear along the edge. With z0 = 1, z1 = 3 and level 2 the ratio
                // is 0.5, which gives the midpoint of the edge.
                ratio = (level - z0) / (z1 - z0);
                start.X = x0 + (x1 - x0) * ratio;
                start.Y = y0 + (y1 - y0) * ratio;
                start.Z = z0 + (z1 - z0) * ratio;
            }
            if (z1 > level && z2 < level || z2 > level && z1 < level) {
                if (hasStart) {
                    hasEnd = true;
                    endEdge = GetMesh().GetTriangles()[triangle].NeighborIds[1];
                    ratio = (level - z1) / (z2 - z1);
                    end.X = x1 + (x2 - x1) * ratio;
                    end.Y = y1 + (y2 - y1) * ratio;
                    end.Z = z1 + (z2 - z1) * ratio;
                }
                else {
                    hasStart = true;
                    startEdge = GetMesh().GetTriangles()[triangle].NeighborIds[1];
                    ratio = (level - z1) / (z2 - z1);
                    start.X = x1 + (x2 - x1) * ratio;
                    start.Y = y1 + (y2 - y1) * ratio;
                    start.Z = z1 + (z2 - z1) * ratio;
                }
            }
            // Edge 2 is tested only when the second crossing is still missing. With edges 0 and 2
            // crossed, the start is on edge 0 and the end on edge 2.
            if (!hasEnd) {
                if (z2 > level && z0 < level || z0 > level && z2 < level) {
                    hasEnd = true;
                    endEdge = GetMesh().GetTriangles()[triangle].NeighborIds[2];
                    ratio = (level - z2) / (z0 - z2);
                    end.X = x2 + (x0 - x2) * ratio;
                    end.Y = y2 + (y0 - y2) * ratio;
                    end.Z = z2 + (z0 - z2) * ratio;
                }
            }
            // Only triangles with two crossings give a link. A triangle touching the level at a
            // corner can have just one crossing and is dropped.
            if (hasStart & hasEnd) {
                links[linkCount].SetValues(start.Xy(), end.Xy(), triangle, startEdge, endEdge);
                // Links that IsBlocked does not report as blocked against the normals are flipped.
                if (!links[linkCount].IsBlocked(GetNormals())) {
                    links[linkCount].Flip();
                }
                linkCount++;
            }
        }
        crossingTimer.Stop();
        // The array is cut down to the filled entries, so JoinSegments never sees default
        // elements.
        if (linkCount < links.Length) {
            trimmed = new RouteLink[linkCount];
            System.Array.Copy(links, 0, trimmed, 0, linkCount);
            links = trimmed;
        }
        JoinSegments(links, level, levelIndex);
    }
    /// <summary>
    /// Groups the level's links into chains by following neighbour ids and orients each chain.
    /// Closed chains are emitted, and open chains go to MergeChains.
    /// </summary>
    private void JoinSegments(RouteLink[] links, System.Double level, System.Int32 levelIndex) {
        linkTimer.Start();
        List<RouteLink> chain;
        System.Int32 nextSlot;
        RouteLink next;
        Dictionary<System.Int32, RouteLink> open = new Dictionary<System.Int32, RouteLink>();
        System.Int32 currentSlot;
        RouteLink link;
        RouteLink first;
        System.Int32 winding;
        System.Int32 firstSlot;
        System.Int32 index;
        System.Boolean backwards;
        List<RouteLink> loose;
        List<List<RouteLink>> openChains = new List<List<RouteLink>>();
        loose = new List<RouteLink>();
        // Links with a neighbour on either end are keyed by Slot. Links with neither neighbour go
        // to loose and are never emitted. Dictionary.Add throws on a repeated Slot.
        foreach (RouteLink candidate in links) {
            if (candidate.Turn != -1 || candidate.NextTurn != -1) {
                open.Add(candidate.Slot, candidate);
            }
            else {
                loose.Add(candidate);
            }
        }
        while (open.Count > 0) {
            chain = new List<RouteLink>();
            // Each chain starts from whichever link comes first in the dictionary. A link with no
            // forward neighbour is flipped first, so the walk can go forward.
            first = open.First().Value;
            if (first.NextTurn == -1) {
                first.Flip();
            }
            firstSlot = first.Slot;
            currentSlot = firstSlot;
            System.Int32 firstTurn = first.Turn;
            nextSlot = first.NextTurn;
            open.Remove(firstSlot);
            chain.Add(first);
            backwards = false;
            while (true) {
                // When the forward walk runs out, the walk restarts once from the first link along
                // its Turn side. It stops when that side also runs out.
                if (nextSlot == -1 || !open.ContainsKey(nextSlot)) {
                    if (backwards || firstTurn == -1) {
                        break;
                    }
                    nextSlot = firstTurn;
                    currentSlot = firstSlot;
                    backwards = true;
                }
                else {
                    next = open[nextSlot];
                    // A neighbour that points back at the current link from the wrong end for the
                    // walk direction ends the chain and stays in open.
                    if (next.Turn == currentSlot & backwards || next.NextTurn == currentSlot && !backwards) {
                        break;
                    }
                    open.Remove(nextSlot);
                    // Forward neighbours are appended and backward ones are inserted at the front,
                    // so the chain stays ordered from its first link to its last. A neighbour
                    // matching neither field is removed and set aside in loose.
                    if (next.Turn == currentSlot) {
                        currentSlot = nextSlot;
                        nextSlot = next.NextTurn;
                        chain.Add(next);
                    }
                    else if (next.NextTurn == currentSlot) {
                        currentSlot = nextSlot;
                        nextSlot = next.Turn;
                        chain.Insert(0, next);
                    }
                    else {
                        loose.Add(next);
                    }
                    // Reaching the first link again means the loop has closed.
                    if (nextSlot == firstSlot) {
                        break;
                    }
                }
            }
            orderTimer.Start();
            Vector2 normal;
            // Chains of one or two links are not emitted, and only their first link is added to
            // loose.
            if (chain.Count > 2) {
                winding = 0;
                // Each link with a normal votes +1 or -1 by the sign of the cross product of the
                // normal's XY with the link direction. Normal (1,0) with a link from (0,0) to
                // (0,1) gives 1·1 − 0·0 = 1, a +1 vote. A negative total reverses the chain and
                // flips every link.
                foreach (RouteLink item in chain) {
                    link = item;
                    if (link.Slot >= 0) {
                        normal = GetNormals()[link.Slot].Xy();
                        if (normal.X * (link.End.Y - link.Start.Y) - normal.Y * (link.End.X - link.Start.X) > 0d) {
                            winding++;
                        }
                        else {
                            winding--;
                        }
                    }
                }
                if (winding < 0) {
                    chain.Reverse();
                    for (index = 0; index < chain.Count; index++) {
                        chain[index] = chain[index].Flip();
                    }
                }
                // The chain is closed when its first and last links name each other as neighbours.
                if (chain.First().Slot == chain.Last().NextTurn && chain.Last().Slot == chain.First().Turn) {
                    EmitContour(chain, level, levelIndex);
                }
                else {
                    openChains.Add(chain);
                }
            }
            else {
                loose.Add(chain.First());
            }
            orderTimer.Stop();
        }
        MergeChains(openChains, levelIndex, level);
        linkTimer.Stop();
    }
    /// <summary>
    /// Closes open chains by adding bridging links with slot -2. Each chain is closed either on
    /// itself or after being joined to the chains whose ends are nearest.
    /// </summary>
    public void MergeChains(List<List<RouteLink>> chains, System.Int32 levelIndex, System.Double level) {
        DoublePoint delta;
        if (chains.Count == 1) {
            List<RouteLink> single = chains.First();
            single.Add(new RouteLink(single.Last().End, single.First().Start, -2, single.Last().NextTurn, single.First().Turn));
            EmitContour(single, level, levelIndex);
            return;
        }
        if (chains.Count > 1) {
            List<ContourLayer.EdgeGap> gaps = new List<ContourLayer.EdgeGap>(chains.Count);
            foreach (List<RouteLink> chain in chains) {
                ContourLayer.EdgeGap gap = new ContourLayer.EdgeGap();
                gap.Far = System.Double.MaxValue;
                // Near is the gap from the chain's end back to its own start, and Far is the gap
                // from its end to the nearest start of another chain. A chain ending at (0,0) and
                // starting at (0,1) has Near 1. If the closest other start is (3,0), Far is 3 and
                // the chain closes on its own.
                delta = chain.First().Start - chain.Last().End;
                gap.Near = delta.Length();
                DoublePoint chainEnd = chain[chain.Count - 1].End;
                foreach (List<RouteLink> other in chains) {
                    if (other != chain) {
                        delta = other.First().Start - chainEnd;
                        System.Double distance = delta.Length();
                        if (distance < gap.Far) {
                            gap.Far = distance;
                        }
                    }
                }
                gaps.Add(gap);
            }
            List<List<RouteLink>> remaining = new List<List<RouteLink>>();
            for (System.Int32 index = 0; index < gaps.Count; index++) {
                if (gaps[index].Near < gaps[index].Far) {
                    List<RouteLink> closed = chains[index];
                    closed.Add(new RouteLink(closed.Last().End, closed.First().Start, -2, closed.Last().NextTurn, closed.First().Turn));
                    EmitContour(closed, level, levelIndex);
                }
                else {
                    remaining.Add(chains[index]);
                }
            }
            chains = remaining;
            // Greedy pass: take the shortest end-to-start gap over all pairs, including a chain
            // with itself. A self pair is closed and emitted. Otherwise the bridge and the other
            // chain's links are appended, so the grown chain ends where the other one ended.
            while (chains.Count > 1) {
                List<RouteLink> from = null, to = null;
                System.Double best = System.Double.MaxValue;
                foreach (List<RouteLink> fromChain in chains) {
                    foreach (List<RouteLink> toChain in chains) {
                        delta = toChain.First().Start - fromChain.Last().End;
                        System.Double distance = delta.Length();
                        if (distance < best) {
                            best = distance;
                            from = fromChain;
                            to = toChain;
                        }
                    }
                }
                if (from == to) {
                    from.Add(new RouteLink(from.Last().End, to.First().Start, -2, from.Last().NextTurn, to.First().Turn));
                    chains.Remove(from);
                    EmitContour(from, level, levelIndex);
                }
                else {
                    from.Add(new RouteLink(from.Last().End, to.First().Start, -2, from.Last().NextTurn, to.First().Turn));
                    from.AddRange(to);
                    chains.Remove(to);
                }
            }
            // The chain left over, if any, is closed on itself.
            foreach (List<RouteLink> chain in chains) {
                chain.Add(new RouteLink(chain.Last().End, chain.First().Start, -2, chain.Last().NextTurn, chain.First().Turn));
                EmitContour(chain, level, levelIndex);
            }
        }
    }
    /// <summary>
    /// Builds a chunk from one point per link, taking each link's start. A chain of n links gives n
    /// points, and a bridging link adds its start, which is the previous link's end.
    /// </summary>
    public void EmitContour(List<RouteLink> links, System.Double level, System.Int32 levelIndex) {
        Chunk chunk;
        System.Int32 normalIndex;
        System.Int32 pointIndex;
        List<DoublePoint> points = new List<DoublePoint>(links.Count);
        for (pointIndex = 0; pointIndex < links.Count; pointIndex++) {
            points.Add(links[pointIndex].Start);
        }
        System.Single normalZ;
        // The width comes from the segment this contour index maps to.
        System.Single width = segments[OffsetFromMinIndex(levelIndex)].Width;
        emitTimer.Start();
        chunk = new Chunk(points, level, 0, IsFlaggedValue(), OffsetFromMinIndex(levelIndex), IsSimplifiedValue(), Id, GetParentId(), width);
        // The chunk keeps the smallest and largest normal Z over links that have a normal, through
        // GetMinNormalZ/SetMinNormalZ and GetMaxNormalZ/SetMaxNormalZ.
        foreach (RouteLink link in links) {
            if (link.Slot >= 0) {
                normalZ = GetNormals()[link.Slot].Z;
                chunk.SetMinNormalZ(System.Math.Min(normalZ, chunk.GetMinNormalZ()));
                chunk.SetMaxNormalZ(System.Math.Max(normalZ, chunk.GetMaxNormalZ()));
            }
        }
        if (collectPoints) {
            chunk.SetNormals(new List<Vector33>(links.Count));
            // The per-point vector list stays aligned with the points, using
            // Vector33.UnitX for links without a normal.
            for (normalIndex = 0; normalIndex < links.Count; normalIndex++) {
                if (links[normalIndex].Slot < 0) {
                    chunk.GetNormals().Add(Vector33.UnitX);
                }
                else {
                    chunk.GetNormals().Add(GetNormals()[links[normalIndex].Slot]);
                }
            }
        }
        // Bridging links add -2 to the slot set, and the set removes duplicate slots.
        if (collectIndices) {
            chunk.SetSlots(new HashSet<System.Int32>(
            from link in links
            select link.Slot
            ));
        }
        // The chunk is added only to this level's list, which is what keeps parallel level tasks
        // apart.
        GetContourLevels()[levelIndex].Add(chunk);
        emitTimer.Stop();
    }
    /// <summary>
    /// A chunk whose every point lies inside another outline on the same level has ToggleHole called on
    /// it. Every pair is compared, so cost grows with the square of the outline count times their
    /// points. Fewer than two levels skip the check.
    /// </summary>
    private void FindEnclosed(System.Int32 levelIndex) {
        if (GetContourLevels().Length < 2) {
            return;
        }
        // ClassifyPointWinding tests outer's points against inner's polygon, and the first point
        // that is not inside ends the test for that pair. ToggleHole is called once per enclosing
        // outline, so an outline inside two others gets it twice.
        foreach (Chunk outer in GetContourLevels()[levelIndex]) {
            foreach (Chunk inner in GetContourLevels()[levelIndex]) {
                if (outer != inner) {
                    System.Boolean inside = true;
                    foreach (DoublePoint point in outer.PointList) {
                        if (GeometryHelpers2.ClassifyPointWinding(inner.PointList, point) != CellState.Inside) {
                            inside = false;
                            break;
                        }
                    }
                    if (inside) {
                        outer.ToggleHole();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Runs LinkLevelTask for every level. A layer without contour lists returns at once. The tasks
    /// pass the mesh and snapped vertices, which Reset sets to null.
    /// </summary>
    public void LinkLevels(System.Func<System.Boolean> cancel, System.Boolean parallel) {
        if (GetContourLevels() == null) {
            return;
        }
        ParallelRunner.TimedLoopWithStop(parallel, false, "Removing Excess BGData", cancel, 0, GetContourLevels().Length, LinkLevelTask);
    }
    /// <summary>
    /// Same loop, but its tasks set only the links to the level below.
    /// </summary>
    public void LinkLevelsBackward(System.Func<System.Boolean> cancel, System.Boolean parallel) {
        if (GetContourLevels() == null) {
            return;
        }
        ParallelRunner.TimedLoopWithStop(parallel, false, "Connecting FaceLabelGeometries", cancel, 0, GetContourLevels().Length, LinkBackwardTask);
    }
    /// <summary>
    /// Drops the working arrays. The contour lists, bounds and extent stay, and Generate rebuilds
    /// all three arrays.
    /// </summary>
    public void Reset() {
        SetLevelTriangles(null);
        SetSnappedVertices(null);
        SetNormals(null);
    }
    /// <summary>
    /// Slices one contour index. Because uniformLevels is false after Generate, the height comes
    /// from segment minIndex + index.
    /// </summary>
    private void SliceLevelTask(System.Int32 index, System.Threading.Tasks.ParallelLoopState state) {
        System.Double level = 0d;
        if (uniformLevels) {
            level = GetMinLevel() + index * GetLevelStep();
        }
        else {
            level = segments[GetMinIndex() + index].SliceLevel;
        }
        SliceLevel(level, index);
        // Simplification runs after the level's outlines are complete, with simplifyTolerance in
        // the same units as the points. A tolerance of zero or less skips it. The kept points are
        // in input order, so a per-point vector list keeps the vectors of the kept points.
        if (simplifyTolerance > 0f) {
            foreach (Chunk chunk in GetContourLevels()[index]) {
                List<DoublePoint> kept = PolylineMath.SimplifyDouglasPeucker(chunk.Points, simplifyTolerance);
                if (chunk.GetNormals() != null) {
                    List<Vector33> keptNormals = new List<Vector33>(kept.Count);
                    // pointIndex skips dropped points until it meets the next kept one, which
                    // relies on the kept points being a subsequence of the originals. Points P0 to
                    // P4 simplified to P0, P2 and P4 take their normals from indices 0, 2 and 4.
                    for (System.Int32 keptIndex = 0, pointIndex = 0; keptIndex < kept.Count; keptIndex++, pointIndex++) {
                        while (chunk.Points[pointIndex] != kept[keptIndex]) {
                            pointIndex++;
                        }
                        keptNormals.Add(chunk.GetNormals()[pointIndex]);
                    }
                    chunk.SetNormals(keptNormals);
                }
                chunk.Points = kept;
            }
        }
    }
    private void LinkLevelTask(System.Int32 index, System.Threading.Tasks.ParallelLoopState state) {
        foreach (Chunk chunk in GetContourLevels()[index]) {
            // Chunks on the lowest level get an empty list of chunks below, and chunks on the
            // highest level an empty list above.
            if (index > 0) {
                chunk.LinkBelow(GetContourLevels()[index - 1], GetMesh(), GetSnappedVertices());
            }
            else {
                chunk.SetBelow(new List<Chunk>());
            }
            if (index < GetContourLevels().Length - 1) {
                chunk.LinkAbove(GetContourLevels()[index + 1], GetMesh(), GetSnappedVertices());
            }
            else {
                chunk.SetAbove(new List<Chunk>());
            }
        }
    }
    /// <summary>
    /// Sets only the links to the level below. The lists of chunks above are left as they were.
    /// </summary>
    private void LinkBackwardTask(System.Int32 index, System.Threading.Tasks.ParallelLoopState state) {
        foreach (Chunk chunk in GetContourLevels()[index]) {
            if (index > 0) {
                chunk.LinkBelow(GetContourLevels()[index - 1], GetMesh(), GetSnappedVertices());
                continue;
            }
            chunk.SetBelow(new List<Chunk>());
        }
    }
    /// <summary>
    /// Per open chain in MergeChains: Near is the distance from its end to its own start, and Far
    /// is the distance to the nearest start of another chain.
    /// </summary>
    public struct EdgeGap {
        public System.Double Near;
        public System.Double Far;
    }
}
