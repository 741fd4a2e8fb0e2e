/*
 * Scene element for a set of mesh triangles that produces sample points on them and draws them as
 * a shaded surface. The constructor stores the fold result's index list, the spacing, density and
 * sampling mode, and chains the fold result's edges into polylines. DrawOverlay places points
 * every SampleSpacing along each polyline, carrying leftover distance across segment joins.
 * EmitSamples then adds surface points, either drawn at random weighted by triangle area or on a
 * lattice of rays cast onto the triangles. The shaded mesh is built lazily in UpdateBuffer and
 * handed to ScaleCache on Dispose.
 */
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

[CriticalFeatureAttribute(FCore.io.FTypes.FCriticalSurface)]
sealed class SurfaceSampler : DrawableElement, IModelProvider
{
    public SurfaceSampler() : base()
    {

    }
    public SurfaceSampler(string name, float iD, Mesh.FoldResult G, float cut_angle_in_degrees, FCore.pelleria.PointSampling tV, RenderContext parent) : base(AppSettings.ReserveNextId(1), name, SKColors.Salmon, parent)
    {
        SetSourceFaces(G.GetVertices());
        SetSampleSpacing(iD);
        SetSampleDensity(cut_angle_in_degrees);
        SetSampling(tV);
        SetPolylines(new());
        // BuildPolylines removes edges from the list it receives, so it is given a new list from
        // ToList rather than the fold result's own edges.
        BuildPolylines(G.GetEdges().ToList());
    }
    private float sampleSpacing;
    private float sampleDensity;
    private List<int> sourceFaces;
    private FCore.pelleria.PointSampling sampling;
    /// <summary>
    /// Each inner list is one chained path; each entry holds the two indices of one edge, oriented
    /// along the path.
    /// </summary>
    private List<List<Bounds>> polylines;
    private GizmoRenderer renderer = new(0.01f, ResourceStrings.GetString(1582412158));
    public float SampleSpacing() 
    {
        return sampleSpacing;
    }
    public void SetSampleSpacing(float value) 
    {
        this.sampleSpacing = value;
    }
    public float SampleDensity() 
    {
        return sampleDensity;
    }
    public void SetSampleDensity(float value)
    {
        this.sampleDensity = value;
    }
    public List<int> SourceFaces() 
    {
        return sourceFaces;
    }
    public void SetSourceFaces(List<int> value)
    {
        this.sourceFaces = value;
    }
    public FCore.pelleria.PointSampling Sampling()
    {
        return sampling;
    }
    public void SetSampling(FCore.pelleria.PointSampling value)
    {
        this.sampling = value;
    }
    public List<List<Bounds>> Polylines()
    {
        return polylines;
    }
    public void SetPolylines(List<List<Bounds>> value)
    {
        this.polylines = value;
    }
    /// <summary>
    /// Five values follow the depth marker, and ReadModel reads them back in the same order and
    /// types, so both methods must change together.
    /// </summary>
    public new short PropertyCount => 5;
    public new void LoadModel(IValueSetter NODES3D)
    {
        if (!SerializationHelper.CompactMode)
            base.LoadModel(NODES3D);
        SerializationHelper.ApplyDepth(NODES3D, PropertyCount);
        NODES3D.Assign(SampleSpacing());
        NODES3D.Assign(SampleDensity());
        NODES3D.Assign(SourceFaces());
        NODES3D.Assign((int)Sampling());
        NODES3D.Assign(Polylines());
    }
    public new void ReadModel(IValueReader NODES3D)
    {
        if (!SerializationHelper.CompactMode)
            base.ReadModel(NODES3D);
        // Reads the depth marker written by ApplyDepth before the five values.
        SerializationHelper.CaptureDepth(NODES3D);
        SetSampleSpacing(NODES3D.ReadFloat());
        SetSampleDensity(NODES3D.ReadFloat());
        SetSourceFaces(NODES3D.ReadIntList());
        SetSampling((FCore.pelleria.PointSampling)NODES3D.ReadInt());
        SetPolylines(NODES3D.ReadPointLists());
    }
    public override DrawableElement CloneWithStyle(RenderContext rpool)
    {
        SurfaceSampler clone = (SurfaceSampler)MemberwiseClone();
        clone.SetLayerIndex(AppSettings.ReserveNextId(1));
        clone.Style = rpool;
        // The face list is copied so that edits on the clone don't reach the original; the
        // renderer is replaced for the same reason.
        clone.SetSourceFaces(new(SourceFaces()));
        clone.renderer = new(0.01f, ResourceStrings.GetString(1582412059));

        // A null path list is replaced on the original as well, so the copy loop below has a list
        // to enumerate.
        if (Polylines() == null)
            SetPolylines(new());
        clone.SetPolylines(new());
        // Each path gets its own list, so adding or removing entries on one side leaves the other
        // unchanged.
        foreach (var path in Polylines())
            clone.Polylines().Add(new(path));
        return clone;
    }
    /// <summary>
    /// Chains edges into paths by shared indices. Each path starts with the first remaining edge
    /// and follows its column. It then repeatedly takes the first remaining edge whose row or
    /// column equals the current index; an edge matched on its column is stored with row and column
    /// (and spans) swapped, so the chain continues. Example: edges (5,7), (7,9), (3,9): start
    /// (5,7), index 7 matches (7,9), index 9 matches (3,9) on column, which is stored as (9,3),
    /// then index 3 finds nothing and the path ends.
    /// </summary>
    private void BuildPolylines(List<GridPosition> SHARED_VERTICES)
    {
        int COUNT = SHARED_VERTICES.Count;
        int i = 0;
        // i counts consumed edges, so the outer loop runs until every edge has been placed in some
        // path.
        while (i < COUNT)
        {
            var FORMATTED_VERTICES = new List<Bounds>();
            var FIRST = SHARED_VERTICES.First();
            SHARED_VERTICES.Remove(FIRST);
            FORMATTED_VERTICES.Add(new(FIRST));
            i++;
            var CURRENT_INDEX = FIRST.column;
            while (CURRENT_INDEX != -1)
            {
                var NEXT = SHARED_VERTICES.Where(x => x.row == CURRENT_INDEX || x.column == CURRENT_INDEX).FirstOrDefault();
                // No remaining edge touches the current index, so FirstOrDefault returned the
                // default position with row and column 0, and this path ends.
                if (NEXT is { row: 0, column: 0 })
                {
                    CURRENT_INDEX = -1;
                    continue;
                }
                if (NEXT.row == CURRENT_INDEX)
                {
                    SHARED_VERTICES.Remove(NEXT);
                    i++;
                    FORMATTED_VERTICES.Add(new(NEXT.row, NEXT.column, NEXT.rowSpan, NEXT.columnSpan));
                    CURRENT_INDEX = NEXT.column;
                    continue;
                }
                if (NEXT.column == CURRENT_INDEX)
                {
                    SHARED_VERTICES.Remove(NEXT);
                    i++;
                    FORMATTED_VERTICES.Add(new(NEXT.column, NEXT.row, NEXT.columnSpan, NEXT.rowSpan));
                    CURRENT_INDEX = NEXT.row;
                }
            }
            Polylines().Add(FORMATTED_VERTICES);
        }
    }
    public override void DrawOverlay(Mesh SDK, List<IIdentifiedItem> V, bool FORCE_FULL_REORDER, float SIZE, float CONTROL_POINT, float[] CONTROL_POINTS = null)
    {
        RemoveMatchingItems(V);
        foreach (var path in Polylines())
        {
            // GAP is the distance from the current segment's start to the last placed point. It
            // resets per path but carries across the segments of one path.
            float GAP = 0;
            foreach (var vertices in path)
            {
                vertices.ResolveValues(SDK);
                Vector3 P0 = vertices.FirstValue;
                Vector3 P1 = vertices.SecondValue;
                var LINE_CTC = P1 - P0;
                var LINE_DR = LINE_CTC.Normalized();
                var LINE_LEN = LINE_CTC.Length();
                int C = 0;
                while ((GAP + SampleSpacing()) < LINE_LEN)
                {
                    C++;
                    GAP += SampleSpacing();
                    var POINT_CTC = vertices.FirstValue + (GAP * LINE_DR);
                    // Positions are computed from the resolved segment ends and mapped back
                    // through InverseTransformVertex before they are stored.
                    var PT = SDK.InverseTransformVertex(POINT_CTC);
                    // V.Count, read before the add, gives each item its own position in V; the
                    // edge's third and fourth indices are attached to the item.
                    IIdentifiedItem scv = new(this.Style, PT, vertices.FourthValue, StrandKind.Edge, GetItemId(), V.Count, new() { vertices.ThirdIndex, vertices.FourthIndex });
                    scv.UpdateNormal(SDK);
                    V.Add(scv);
                }
                // This carries the remainder into the next segment. With spacing 2 and a segment
                // of length 5, points fall at 2 and 4, GAP becomes -1, and the next segment's
                // first point lands at 1, keeping a 2-unit spacing around the corner.
                GAP -= LINE_LEN;
            }
        }
        // Edge samples come first, then surface samples, with SampleSpacing passed as the DEGREE
        // step.
        SurfaceSampler.EmitSamples(this.Style, this, SDK, V, SourceFaces(), SampleSpacing());
    }
    /// <summary>
    /// Step counts come from the triangles' bounding box: width and height are divided by DEGREE
    /// and truncated, so a 10 by 4 box with DEGREE 3 gives 3 by 1. A sampling mode that is neither
    /// Random nor Grid adds nothing.
    /// </summary>
    public static void EmitSamples(RenderContext parent, SurfaceSampler Source_ZF, Mesh SDK, List<IIdentifiedItem> V, List<int> TRIANGLES, float DEGREE)
    {
        var BOX = SDK.ComputeBoundsOf(TRIANGLES);
        int X_STEP, Y_STEP;
        float BBOX_WIDTH = BOX.GetMax().X - BOX.GetMin().X;
        float BBOX_HEIGHT = BOX.GetMax().Y - BOX.GetMin().Y;
        X_STEP = (int)(BBOX_WIDTH / DEGREE);
        Y_STEP = (int)(BBOX_HEIGHT / DEGREE);

        if (Source_ZF.Sampling() == FCore.pelleria.PointSampling.Random)
        {
            // Builds a running sum of area divided by the total area. Areas 1 and 3
            // give 0.25 and 1.0, so a draw of 0.3 picks the second triangle.
            float ALLSURFACECOUNT = TRIANGLES.Sum(t => SDK.GetTriangleArea(t));
            var CP_VAL = new float[TRIANGLES.Count];
            for (int i = 0; i < TRIANGLES.Count; i++)
            {
                int TRG = TRIANGLES[i];
                var RATIO = SDK.GetTriangleArea(TRG) / ALLSURFACECOUNT;
                if (i > 0)
                    CP_VAL[i] = CP_VAL[i - 1] + RATIO;
                else
                    CP_VAL[i] = RATIO;
            }
            // The point count is the product of the two steps, so a box narrower than DEGREE on
            // either axis yields no random points.
            for (int i = 0; i < X_STEP * Y_STEP; i++)
            {
                var RANDP = ArrayUtil2.RandomFloat();
                var LAST_TRG = TRIANGLES.Last();

                // Scanning down from the end leaves LAST_TRG at the lowest index whose running sum
                // exceeds the draw; a draw at or above every sum keeps the last triangle.
                for (int y = TRIANGLES.Count - 1; y >= 0; y--)
                {
                    if (RANDP < CP_VAL[y])
                    {
                        LAST_TRG = TRIANGLES[y];
                    }
                }
                var T = SDK.GetTriangleCorners(LAST_TRG);
                var R1 = ArrayUtil2.RandomFloat();
                var R2 = ArrayUtil2.RandomFloat();
                // Places a uniform point in the triangle. With s = sqrt(R1), the weights 1−s,
                // s(1−R2) and s·R2 sum to one, and the square root stops points from bunching at
                // the first corner. For example, R1 0.25 and R2 0.5 give weights 0.5, 0.25 and
                // 0.25.
                var P26 = (float)(1 - Math.Sqrt(R1)) * T[0] + (float)(Math.Sqrt(R1) * (1 - R2)) * T[1] + (float)(R2 * Math.Sqrt(R1)) * T[2];
                var P27 = SDK.InverseTransformVertex(P26);
                IIdentifiedItem scv = new(parent, P27, SDK.GetTriangles()[LAST_TRG].Normal, StrandKind.Surface, Source_ZF.GetItemId(), V.Count, new() { LAST_TRG });
                scv.UpdateNormal(SDK);
                V.Add(scv);
            }
            return;
        }
        else if (Source_ZF.Sampling() == FCore.pelleria.PointSampling.Grid)
        {
            // Halving the steps starts the lattice that many DEGREE steps before the box center
            // and runs it to the max edge. For a box from 0 to 10 in X with DEGREE 2, X_STEP 5
            // halves to 2, so x runs 1, 3, 5, 7, 9.
            X_STEP /= 2;
            Y_STEP /= 2;
            for (float x = BOX.Center().X - DEGREE * X_STEP; x <= BOX.GetMax().X; x += DEGREE)
            {
                for (float y = BOX.Center().Y - DEGREE * Y_STEP; y <= BOX.GetMax().Y; y += DEGREE)
                {
                    var RAY = new Ray(new Vector3(x, y, BOX.GetMin().Height - 1f), Vector3.Down);
                    foreach (var TRG in TRIANGLES)
                    {
                        // For each visible triangle, the ray is intersected with the plane built
                        // from its transformed normal and first corner. A hit counts only when the
                        // distance is positive and the point lies inside the triangle.
                        if (!SDK.GetTriangles()[TRG].IsHidden())
                        {
                            var T = SDK.GetTriangleCorners(TRG);
                            var NORMAL = SDK.TransformVertex(SDK.GetTriangles()[TRG].Normal);
                            AxiralleToor POLY = new(NORMAL, T[0]);
                            var D = POLY.IntersectRay(RAY);
                            if (!(D <= 0f))
                            {
                                var INTER = RAY.StepFrom(D);
                                if (SDK.GetTriangles()[TRG].ContainsPoint(T[0], T[1], T[2], INTER))
                                {
                                    var P27 = SDK.InverseTransformVertex(INTER);
                                    IIdentifiedItem scv = new(parent, P27, SDK.GetTriangles()[TRG].Normal, StrandKind.Surface, Source_ZF.GetItemId(), V.Count, new() { TRG });
                                    scv.UpdateNormal(SDK);
                                    V.Add(scv);
                                    // Only the first hit triangle in list order gets a point at
                                    // each lattice position, so overlapping triangles yield one
                                    // sample.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        return;
    }
    public override void UpdateBuffer(Mesh T)
    {
        if (!GetIsActive())
            return;
        if (!renderer.HasHandle())
        {
            int TRG0, TRG1;
            // Filled only while the renderer has no handle: three corners and one normal per
            // source face, so face i fills vertex slots 3i to 3i+2.
            Vector3[] ALL_VERTICES = new Vector3[SourceFaces().Count * 3];
            Vector3[] ALL_NORMALS = new Vector3[SourceFaces().Count];
            for (TRG0 = 0; TRG0 < SourceFaces().Count; TRG0++)
            {
                int TRG = SourceFaces()[TRG0];
                ALL_NORMALS[TRG0] = T.GetTriangles()[TRG].Normal;
                for (TRG1 = 0; TRG1 < 3; TRG1++)
                    ALL_VERTICES[TRG0 * 3 + TRG1] = T.GetVertices()[T.GetTriangles()[TRG].Indices[TRG1]];
            }
            renderer.SetBuffers(ALL_VERTICES, ALL_NORMALS);
        }
        if (AppSettings.IsDrainEnabled)
        {
            // In drain mode the surface is drawn into the picking layer with the layer index, then
            // OnLoad runs and the colored draw is skipped.
            ServiceRegistry.GetCollision().ApplyState(T.GetActiveTransform(false), RenderLayer.Picking, GetLayerIndex(), false);
            renderer.DrawMesh();
            ServiceRegistry.GetCollision().OnLoad();
            return;
        }
        Graphics2.SurfaceShader().Begin(T.GetActiveTransform(false), BitmapHelpers.ToNormalizedColor(SurfaceColor()), false);
        renderer.DrawMesh();
        Graphics2.SurfaceShader().End();
    }
    SKColor SurfaceColor()
    {
        SKColor COLOR = AppSettings.GetSettings().SupportedSurfaceColor;
        // A locked element takes the selection color; hover then brightens whichever color was
        // chosen.
        if (GetIsLocked())
            COLOR = AppSettings.GetSettings().SelectionColor;
        if (AppHost.Instance().Viewport.HoveredLayer == GetLayerIndex())
            COLOR = BitmapHelpers.OffsetColor(COLOR, 30);
        return COLOR;
    }
    public override void Dispose()
    {
        if (renderer != null)
            ScaleCache.AddEntryLocked(renderer);
    }
}
