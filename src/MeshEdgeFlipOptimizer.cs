/*
 * Simplifies meshes by repeated edge collapse, cheapest quadric error first. Execute takes the
 * first mesh of each render context and passes it through OptimizeMesh. It collects the results as
 * DocumentJobs in a SupportBatch, which it hands to ProgressNotifier. OptimizeMesh works on a
 * duplicate: it builds area-weighted vertex quadrics and queues interior half-edges in a min-heap
 * by cost. It then lets CollapseEdge merge dequeued edges until the target count is deleted or the
 * queue empties. Flags, quadrics, edge records and heap are instance fields reset per call, so one
 * instance runs one simplification at a time.
 */
using System;
using System.Collections.Generic;

sealed partial class MeshEdgeFlipOptimizer : ComputeTask, IComputeJob, IDisposable
{
    /// <summary>
    /// Render contexts to simplify; only the first mesh of each is processed.
    /// </summary>
    List<RenderContext> CulledVersion;
    int Percentage;
    /// <summary>
    /// Gets one DocumentJob per finished context and is passed to ProgressNotifier when Execute
    /// ends.
    /// </summary>
    SupportBatch CullAgent;
    /// <summary>
    /// True stops the loop on deleted triangles, false on deleted vertices; Execute also passes it
    /// as countFaces, which chooses what TargetCount counts.
    /// </summary>
    bool Taper;
    int TargetCount;
    /// <summary>
    /// False unless set from outside, in which case GetPlacement always returns the edge midpoint.
    /// </summary>
    public bool OptimalPlacement;
    /// <summary>
    /// Removal is only flagged during the loop, so every vertex and triangle index stays valid
    /// until RemoveVertices and RemoveTriangles run at the end.
    /// </summary>
    bool[] RemovedVertex;
    bool[] RemovedTriangle;
    /// <summary>
    /// Indexed by half-edge (3 * triangle + slot); a true entry makes the main loop drop that edge
    /// when it is dequeued.
    /// </summary>
    bool[] DoneEdge;
    /// <summary>
    /// Set for both endpoints of any half-edge with no neighbour triangle; CollapseEdge never
    /// collapses an edge touching such a vertex.
    /// </summary>
    bool[] BoundaryVertex;

    VertexQuadric[] VertexQuadrics;
    /// <summary>
    /// Per half-edge, the merged quadric and target position from when the edge was last costed;
    /// CollapseEdge uses both rather than recomputing them.
    /// </summary>
    EdgeRecord[] EdgeRecords;
    IndexedMinHeap DirtyList;
    int DeletedVertices;
    int DeletedFaces;
    int Iterations;
    /// <summary>
    /// With this default the square overflows to infinity, so the TooLong check rejects nothing
    /// unless the value is lowered.
    /// </summary>
    double MaximumDistance = double.MaxValue;
    float AngleLimit = 15f;
    List<EdgeRecord> EdgeBuffer = new List<EdgeRecord>();

    public MeshEdgeFlipOptimizer(LogCallback A, CommandCallback P, List<RenderContext> B, int C, bool I) : base(P, A)
    {
        CulledVersion = B;
        // Clamped to 1..99, e.g. 0 becomes 1 and 150 becomes 99.
        Percentage = MathUtil.Clamp(C, 1, 99);
        CullAgent = new SupportBatch();
        Taper = I;
    }
    protected override void Execute()
    {
        foreach (RenderContext A in CulledVersion)
        {
            Mesh F = OptimizeMesh(System.Linq.Enumerable.FirstOrDefault(A.GetMeshes()), Percentage, Taper, new System.Func<bool>(AbortProcess));
            // A cancelled context adds no job; later contexts still call OptimizeMesh, which
            // returns just after duplicating because the abort delegate reports cancellation.
            if (Cancelled)
            {
                continue;
            }
            DocumentJob G = new DocumentJob(A, new System.Collections.Generic.List<Mesh>() { F });
            CullAgent.Add(G);
        }
        // The batch is passed even when cancelled and then holds only the contexts finished before
        // cancellation.
        Running = false;
        ProgressNotifier.Invoke(Cancelled, CullAgent, null);
    }
    public Mesh OptimizeMesh(Mesh source, float percentage, bool countFaces, System.Func<bool> abort)
    {
        // The source mesh is left untouched; if duplication yields null the source is returned
        // unsimplified.
        Mesh work = source.Duplicate();
        if (work == null)
            return source;
        if (abort())
            return work;
        // Topology must exist before neighbour indices and the vertex neighbour and triangle lists
        // below are read.
        work.BuildTopology();
        // Multiplication comes before integer division: 1000 triangles at 30 percent give 1000 *
        // 30 / 100 = 300 triangles to delete; a fractional percentage is truncated by the int
        // cast.
        TargetCount = countFaces ? work.GetTriangles().Length * (int)percentage / 100 : work.GetVertices().Length * (int)percentage / 100;
        DeletedVertices = 0;
        DeletedFaces = 0;
        RemovedVertex = new bool[work.GetVertices().Length];
        RemovedTriangle = new bool[work.GetTriangles().Length];
        DoneEdge = new bool[work.GetTriangles().Length * 3];
        DirtyList = new IndexedMinHeap(work.GetTriangles().Length * 3);
        // Fetched once and edited in place by each collapse, so later collapses see the updated
        // adjacency.
        System.Collections.Generic.List<int>[] VertexNeighbour = work.GetVertexNeighbors();
        System.Collections.Generic.List<int>[] VertexFaces = work.GetVertexTriangles();

        // Quadrics must come first because BuildEdgeQueue merges them to cost each edge, and
        // DirtyList must already exist for it to fill.
        BuildVertexQuadrics(work);
        BuildEdgeQueue(work);

        while (DirtyList.Count() > 0) // as long as there are edges left in the queue
        {
            // Tested before each dequeue; since a collapse removes two triangles, a face target
            // can be passed by one.
            if (Taper && DeletedFaces >= TargetCount)
                break;
            else if (!Taper && DeletedVertices >= TargetCount)
                break;
            Iterations++;

            // Rejected edges are not requeued, and entries made stale by an earlier collapse are
            // dropped by the DoneEdge test.
            int EdgeNdx = DirtyList.Dequeue();
            if (DoneEdge[EdgeNdx] == false)
            {
                CollapseEdge(work, EdgeNdx, VertexNeighbour, VertexFaces);
                if (countFaces)
                    ProgressReporter.Report(DeletedFaces, TargetCount, ResourceStrings2.ReducingStatus());
                else if (!countFaces)
                    ProgressReporter.Report(DeletedVertices, TargetCount, ResourceStrings2.ReducingStatus());
            }
        }
        ProgressReporter.Report(TargetCount, TargetCount, ResourceStrings2.CleanupStatus());
        // Compacts the mesh with the flags and counts gathered in the loop.
        work.RemoveVertices(RemovedVertex, DeletedVertices);
        work.RemoveTriangles(RemovedTriangle, DeletedFaces);
        ProgressReporter.Report(TargetCount, TargetCount, ResourceStrings2.FinishingStatus());
        work.RecalculateNormals();

        FaceMesh Faces = work as FaceMesh;
        if (Faces != null)
            Faces.AssignNeighbors(60, 35, true);
        work.UpdateBounds();
        return work;
    }

    /// <summary>
    /// Each vertex quadric is the sum of its triangles' plane quadrics weighted by triangle area,
    /// so larger faces weigh more in the collapse cost.
    /// </summary>
    void BuildVertexQuadrics(Mesh MESH)
    {
        int TriangleCount = MESH.GetTriangles().Length;
        List<int>[] VertexFaces = MESH.GetVertexTriangles();
        VertexQuadric[] TriangleQuadrics = new VertexQuadric[TriangleCount];
        float[] TriangleArea = new float[TriangleCount];
        for (int a = 0; a < MESH.GetTriangles().Length; a++)
        {
            Triangle2 T1 = MESH.GetTriangles()[a];
            Vector3 TriangleNormal = MESH.GetTriangles()[a].Normal;

            Vector3 A = MESH.GetVertices()[T1.VertexIndices[0]];
            Vector3 B = MESH.GetVertices()[T1.VertexIndices[1]];
            Vector3 C = MESH.GetVertices()[T1.VertexIndices[2]];

            // Half the cross product length of two edges is the area: a right triangle with legs 1
            // and 1 gives a cross product of length 1 and area 0.5.
            TriangleArea[a] = 0.5f * Vector3.Cross(B - A, C - B).Length();
            // The centroid and the stored triangle normal fix the plane the quadric measures
            // distance to.
            Coordinate3D CENTER = 0.333333 * GeometryExtensions.ToVector3f(A + B + C);

            Coordinate3D centernormal = GeometryExtensions.ToVector3f(TriangleNormal);
            TriangleQuadrics[a] = new VertexQuadric(ref centernormal, ref CENTER);
        }

        VertexQuadrics = new VertexQuadric[MESH.GetVertices().Length];
        for (int a = 0; a < MESH.GetVertices().Length; a++)
        {
            VertexQuadrics[a] = VertexQuadric.Zero;
            foreach (int b in VertexFaces[a])
            {
                VertexQuadrics[a].AddScaled(TriangleArea[b], ref TriangleQuadrics[b]);
            }
        }
    }

    /// <summary>
    /// Half-edges with a neighbour across them are costed and enqueued; those without only mark
    /// their endpoints as boundary.
    /// </summary>
    void BuildEdgeQueue(Mesh MESH)
    {
        int EdgeCount = MESH.GetTriangles().Length * 3;
        EdgeRecords = new EdgeRecord[EdgeCount];
        BoundaryVertex = new bool[MESH.GetVertices().Length];
        float[] EdgeCost = new float[EdgeCount];
        for (int f = 0; f < MESH.GetTriangles().Length; f++)
        {
            Triangle2 Face = MESH.GetTriangles()[f];
            for (int e = 0; e < 3; e++)
            {
                // Slot e runs from corner e to corner e + 1, with slot 2 wrapping back to corner
                // 0.
                int next = e + 1;
                if (next == 3)
                    next = 0;
                int v0 = Face.VertexIndices[e];
                int v1 = Face.VertexIndices[next];
                if (Face.NeighborIndices[e] < 0)
                {
                    BoundaryVertex[v0] = true;
                    BoundaryVertex[v1] = true;
                }
                else
                {
                    int EdgeNdx = GetEdgeIndex(f, e);
                    // The edge quadric merges both endpoint quadrics, and the cost is that quadric
                    // evaluated at the chosen placement.
                    VertexQuadric Q = new VertexQuadric(ref VertexQuadrics[v0], ref VertexQuadrics[v1]);
                    Coordinate3D Target = GetPlacement(MESH, ref Q, v0, v1);
                    EdgeCost[EdgeNdx] = (float)Q.Evaluate(ref Target);
                    EdgeRecords[EdgeNdx] = new EdgeRecord(EdgeNdx, ref Q, ref Target);
                    // Each interior edge is enqueued twice, once per half-edge, with equal cost.
                    DirtyList.Enqueue(EdgeNdx, EdgeCost[EdgeNdx]);
                }
            }
        }
    }

    /// <summary>
    /// Returns the midpoint unless OptimalPlacement is set, and then the quadric minimum when
    /// TrySolve succeeds within the given tolerance.
    /// </summary>
    Coordinate3D GetPlacement(Mesh MESH, ref VertexQuadric Q, int v0, int v1)
    {
        if (!OptimalPlacement)
            return GeometryExtensions.ToVector3f(0.5f * (MESH.GetVertices()[v0] + MESH.GetVertices()[v1]));
        Coordinate3D Optimum = Coordinate3D.Zero;
        if (Q.TrySolve(ref Optimum, 2.220446049250313e-16))
            return Optimum;
        // When unsolvable, picks the lowest-error point of the two endpoints and the midpoint; on
        // ties P0 wins over P1 and P1 over the midpoint.
        Coordinate3D P0 = GeometryExtensions.ToVector3f(MESH.GetVertices()[v0]);
        Coordinate3D P1 = GeometryExtensions.ToVector3f(MESH.GetVertices()[v1]);
        Coordinate3D Mid = 0.5 * (P0 + P1);
        double E0 = Q.Evaluate(ref P0);
        double E1 = Q.Evaluate(ref P1);
        double EMid = Q.Evaluate(ref Mid);
        double Lowest = MathUtil.Min3(E0, E1, EMid);
        if (Lowest == E0)
            return P0;
        if (Lowest == E1)
            return P1;
        return Mid;
    }

    /// <summary>
    /// Merges the half-edge's end vertex into its start vertex at the stored target and deletes the
    /// two triangles sharing the edge; any result other than Collapsed leaves the mesh unchanged.
    /// </summary>
    FlipResult CollapseEdge(Mesh MESH, int EdgeNdx, List<int>[] VertexNeighbour, List<int>[] VertexFaces)
    {
        // For example edge 14 gives triangle 4, slot 2, so corner 2 is kept and corner 0 removed.
        int Slot = EdgeNdx % 3;
        int FaceNdx = EdgeNdx / 3;
        int AdjacentNdx = MESH.GetTriangles()[FaceNdx].NeighborIndices[Slot];
        if (AdjacentNdx < 0)
        {
            return FlipResult.Skipped;
        }//this is a border or boundary

        int Counterpart = MESH.GetTriangles()[AdjacentNdx].FindNeighborSlot(FaceNdx);
        int TwinEdgeNdx = GetEdgeIndex(AdjacentNdx, Counterpart);

        Triangle2 Face = MESH.GetTriangles()[FaceNdx];
        Triangle2 Adjacent = MESH.GetTriangles()[AdjacentNdx];
        int KeepNdx = Face.VertexIndices[Slot];
        int RemoveNdx = Face.VertexIndices[(Slot == 2) ? 0 : Slot + 1];
        int FaceOpposite = Face.GetOppositeVertex(KeepNdx, RemoveNdx);
        int AdjacentOpposite = Adjacent.GetOppositeVertex(KeepNdx, RemoveNdx);
        Coordinate3D KeepPos = GeometryExtensions.ToVector3f(MESH.GetVertices()[KeepNdx]);
        Coordinate3D RemovePos = GeometryExtensions.ToVector3f(MESH.GetVertices()[RemoveNdx]);

        if (RemovedTriangle[FaceNdx] || RemovedTriangle[AdjacentNdx])
            return FlipResult.Skipped;
        if (RemovedVertex[KeepNdx])
            return FlipResult.Skipped;
        if (RemovedVertex[RemoveNdx])
            return FlipResult.Skipped;
        if (RemovedVertex[FaceOpposite])
            return FlipResult.Skipped;
        if (RemovedVertex[AdjacentOpposite])
            return FlipResult.Skipped;

        // These catch broken topology, such as a triangle that is its own neighbour or two
        // triangles sharing all three vertices.
        if (FaceNdx == AdjacentNdx)
            return FlipResult.Degenerate;

        if (KeepNdx == RemoveNdx)
            return FlipResult.Degenerate;

        if (FaceOpposite == AdjacentOpposite)
            return FlipResult.Degenerate;

        if (Face.NeighborIndices[Slot] != AdjacentNdx)
            return FlipResult.Degenerate;

        if (Adjacent.NeighborIndices[Counterpart] != FaceNdx)
            return FlipResult.Degenerate;

        if (BoundaryVertex[KeepNdx] || BoundaryVertex[RemoveNdx])
            return FlipResult.Boundary;//this keeps open edges in place

        Coordinate3D newpos = KeepPos - RemovePos;
        if (newpos.LengthSquared() > MaximumDistance * MaximumDistance)
            return FlipResult.TooLong;//distance based discarding

        // The kept vertex also inherits this quadric after the collapse.
        VertexQuadric Merged = EdgeRecords[EdgeNdx].source;
        Vector3 Target = GeometryExtensions.ToVector3d(EdgeRecords[EdgeNdx].key);

        // Both ends are tested because each of their other triangles gets a corner moved to
        // Target.
        if (IsMutilated(MESH, ref Target, RemoveNdx, VertexFaces[RemoveNdx], FaceNdx, AdjacentNdx))
            return FlipResult.Flipped;

        if (IsMutilated(MESH, ref Target, KeepNdx, VertexFaces[KeepNdx], FaceNdx, AdjacentNdx))
            return FlipResult.Flipped;

        // Merging two vertices that share a further neighbour would leave a pinched, non-manifold
        // edge.
        if (EnvelopesPoint(VertexNeighbour[KeepNdx], VertexNeighbour[RemoveNdx], KeepNdx, RemoveNdx, FaceOpposite, AdjacentOpposite))
            return FlipResult.Pinched;

        MESH.GetVertices()[KeepNdx] = Target; //collapse the two vertices into the new point

        List<int> KeepNeighbours = VertexNeighbour[KeepNdx];
        List<int> RemoveNeighbours = VertexNeighbour[RemoveNdx];
        // Neighbours of the removed vertex move to the kept vertex, and their own lists swap the
        // removed index for the kept one without duplicates.
        foreach (int numbah in RemoveNeighbours)
        {
            if (numbah != KeepNdx)
            {
                GeometryExtensions.AddIfAbsent(KeepNeighbours, numbah);
                VertexNeighbour[numbah].Remove(RemoveNdx);
                GeometryExtensions.AddIfAbsent(VertexNeighbour[numbah], KeepNdx);
            }
        }
        KeepNeighbours.Remove(RemoveNdx);
        RemoveNeighbours.Clear();

        List<int> RemoveFaces = VertexFaces[RemoveNdx];
        List<int> KeepFaces = VertexFaces[KeepNdx];
        // The kept vertex takes over the removed vertex's triangles except the two deleted ones,
        // which are also taken off their opposite vertices.
        foreach (int Subface in RemoveFaces)
        {
            GeometryExtensions.AddIfAbsent(KeepFaces, Subface);
        }
        KeepFaces.Remove(FaceNdx);
        KeepFaces.Remove(AdjacentNdx);
        RemoveFaces.Clear();
        VertexFaces[FaceOpposite].Remove(FaceNdx);
        VertexFaces[AdjacentOpposite].Remove(AdjacentNdx);
        // Every surviving triangle that used the removed vertex now uses the kept one.
        foreach (int Subnumaric in KeepFaces)
        {
            for (int i = 0; i < 3; i++)
                if (MESH.GetTriangles()[Subnumaric].VertexIndices[i] == RemoveNdx)
                    MESH.GetTriangles()[Subnumaric].VertexIndices[i] = KeepNdx;
        }

        // The two outer neighbours of Face are pointed at each other in place of Face; if one is
        // missing (negative), the other receives that negative index and the edge becomes a
        // boundary.
        IntPair FaceOuter = Face.GetEdgeFacingNeighbor(AdjacentNdx);
        Triangle2? FaceFirst = FaceOuter.First >= 0 ? MESH.GetTriangles()[FaceOuter.First] : (Triangle2?)null;
        Triangle2? FaceSecond = FaceOuter.Second >= 0 ? MESH.GetTriangles()[FaceOuter.Second] : (Triangle2?)null;
        for (int i = 0; i < 3; i++)
        {
            if (FaceFirst.HasValue && FaceFirst.Value.NeighborIndices[i] == FaceNdx)
                MESH.GetTriangles()[FaceOuter.First].NeighborIndices[i] = FaceOuter.Second;
            if (FaceSecond.HasValue && FaceSecond.Value.NeighborIndices[i] == FaceNdx)
                MESH.GetTriangles()[FaceOuter.Second].NeighborIndices[i] = FaceOuter.First;
        }

        IntPair AdjacentOuter = Adjacent.GetEdgeFacingNeighbor(FaceNdx);
        Triangle2? AdjacentFirst = AdjacentOuter.First >= 0 ? MESH.GetTriangles()[AdjacentOuter.First] : (Triangle2?)null;
        Triangle2? AdjacentSecond = AdjacentOuter.Second >= 0 ? MESH.GetTriangles()[AdjacentOuter.Second] : (Triangle2?)null;
        for (int i = 0; i < 3; i++)
        {
            if (AdjacentFirst.HasValue && AdjacentFirst.Value.NeighborIndices[i] == AdjacentNdx)
                MESH.GetTriangles()[AdjacentOuter.First].NeighborIndices[i] = AdjacentOuter.Second;
            if (AdjacentSecond.HasValue && AdjacentSecond.Value.NeighborIndices[i] == AdjacentNdx)
                MESH.GetTriangles()[AdjacentOuter.Second].NeighborIndices[i] = AdjacentOuter.First;
        }

        // The guards count each element once, so a collapse adds one deleted vertex and two
        // deleted triangles.
        if (!RemovedVertex[RemoveNdx])
        {
            RemovedVertex[RemoveNdx] = true;
            DeletedVertices++;
        }
        if (!RemovedTriangle[FaceNdx])
        {
            RemovedTriangle[FaceNdx] = true;
            DeletedFaces++;
        }
        if (!RemovedTriangle[AdjacentNdx])
        {
            RemovedTriangle[AdjacentNdx] = true;
            DeletedFaces++;
        }
        // The twin and all six half-edges of both deleted triangles are marked done so their
        // queued entries are dropped.
        DoneEdge[EdgeNdx] = true;
        DoneEdge[TwinEdgeNdx] = true;

        for (int a = 0; a < 3; a++)
        {
            int q1 = GetEdgeIndex(FaceNdx, a);
            DoneEdge[q1] = true;
            int q2 = GetEdgeIndex(AdjacentNdx, a);
            DoneEdge[q2] = true;
        }

        // Edges from the kept vertex to each neighbour are re-costed from the new quadric and
        // moved position, and their records are rewritten on both sides; the heap is only updated
        // for edges still queued.
        VertexQuadrics[KeepNdx] = Merged;
        foreach (int q in VertexNeighbour[KeepNdx])
        {
            VertexQuadric QC = new VertexQuadric(ref VertexQuadrics[KeepNdx], ref VertexQuadrics[q]);
            Coordinate3D Placement = GetPlacement(MESH, ref QC, KeepNdx, q);
            double Co = QC.Evaluate(ref Placement);

            Triangle2 Lin = Triangle2.Empty;
            int subtrigon1 = 0;
            Triangle2 Lin2 = Triangle2.Empty;
            int subtrigon2 = 0;
            foreach (int q2 in KeepFaces)
            {
                if (MESH.GetTriangles()[q2].ContainsVertexPair(KeepNdx, q))
                {
                    if (Lin.Equals(Triangle2.Empty))
                    {
                        Lin = MESH.GetTriangles()[q2];
                        subtrigon1 = q2;
                    }
                    else
                    {
                        Lin2 = MESH.GetTriangles()[q2];
                        subtrigon2 = q2;
                    }
                }
            }

            int EdgeA = GetEdgeIndex(subtrigon1, Lin.FindEdgeIndex(KeepNdx, q));
            int EdgeB = GetEdgeIndex(subtrigon2, Lin2.FindEdgeIndex(KeepNdx, q));
            EdgeRecords[EdgeA] = new EdgeRecord(EdgeA, ref QC, ref Placement);
            EdgeRecords[EdgeB] = new EdgeRecord(EdgeB, ref QC, ref Placement);
            if (DirtyList.Contains(EdgeA))
                DirtyList.UpdatePriority(EdgeA, (float)Co);
            if (DirtyList.Contains(EdgeB))
                DirtyList.UpdatePriority(EdgeB, (float)Co);
        }
        return FlipResult.Collapsed;
    }

    /// <summary>
    /// True if the two ends share any neighbour other than each other and the two opposite
    /// vertices, e.g. a vertex adjacent to both that is not a corner of the deleted triangles.
    /// </summary>
    bool EnvelopesPoint(List<int> KeepList, List<int> RemoveList, int KeepNdx, int RemoveNdx, int FaceOpposing, int OpposingFace)
    {
        foreach (int QuatAdj in KeepList)
        {
            if (QuatAdj == RemoveNdx)
                continue;
            if (QuatAdj != FaceOpposing && QuatAdj != OpposingFace && RemoveList.Contains(QuatAdj))
                return true;
        }
        return false;
    }

    /// <summary>
    /// For each triangle around the vertex except the two being deleted, a negative dot between the
    /// current normal and the normal with the vertex at Target means a turn past 90 degrees; a
    /// listed triangle lacking the vertex also counts as flipped.
    /// </summary>
    bool IsMutilated(Mesh MESH, ref Vector3 Target, int VertexNdx, List<int> FaceList, int FaceNdx, int AdjacentNdx)
    {
        foreach (int FaceScribe in FaceList)
        {
            if (FaceScribe == FaceNdx)
                continue;
            if (FaceScribe != AdjacentNdx)
            {
                Triangle2 Tri = MESH.GetTriangles()[FaceScribe];
                Vector3 InterVec = MESH.GetVertices()[Tri.VertexIndices[0]];
                Vector3 InterVec0 = MESH.GetVertices()[Tri.VertexIndices[1]];
                Vector3 InterVec1 = MESH.GetVertices()[Tri.VertexIndices[2]];
                Vector3 FaceCross = Vector3.Cross(InterVec0 - InterVec, InterVec1 - InterVec).Normalized();
                Vector3 NewCross = Vector3.Zero2;

                // Each formula keeps FaceCross's corner order with only the moved corner replaced,
                // so an unmoved vertex reproduces the same normal.
                if (Tri.VertexIndices[0] == VertexNdx)
                    NewCross = Vector3.Cross(InterVec0 - Target, InterVec1 - Target).Normalized();
                else if (Tri.VertexIndices[1] == VertexNdx)
                    NewCross = Vector3.Cross(Target - InterVec, InterVec1 - InterVec).Normalized();
                else if (Tri.VertexIndices[2] == VertexNdx)
                    NewCross = Vector3.Cross(InterVec0 - InterVec, Target - InterVec).Normalized();
                else
                    return true;

                if (Vector3.Dot(ref NewCross, ref FaceCross) < 0f)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Half-edge layout shared by the edge arrays and the heap: triangle 4, slot 2 gives 14, and
    /// SplitEdgeIndex inverts it.
    /// </summary>
    public int GetEdgeIndex(int FaceNdx, int Slot)
    {
        return 3 * FaceNdx + Slot;
    }

    public void SplitEdgeIndex(int EdgeNdx, out int FaceNdx, out int Slot)
    {
        FaceNdx = EdgeNdx / 3;
        Slot = EdgeNdx % 3;
    }

    bool AbortProcess()
    {
        var q = Cancelled;
        return q;
    }
}
