/*
 * Builds one merged mesh for each model. The model's first mesh becomes a signed distance grid
 * offset by the negated wall thickness. A surface is then extracted from that grid, its winding is
 * reversed, it is optionally reduced, and it is merged with the original mesh into one result job.
 * failedFlag is checked between stages, and Abort sets cancel flags on whichever grid and tables
 * are current. When the loop ends, normally or early, the callback receives the failure flag and
 * the jobs gathered so far.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

internal sealed class MeshBuildTask : ComputeTask, IComputeJob, IDisposable
{
    private List<RenderContext> models;
    private int resolution;
    private float wallThickness;
    private SupportBatch results;
    private bool reduceMesh;
    private int reduceBy;
    private SignedDistanceGrid distanceGrid;
    private CellLookupTables lookupTables;

    public MeshBuildTask(LogCallback logCallback, CommandCallback commandCallback, HollowingSettings settings) : base(commandCallback, logCallback)
    {
        this.models = settings.StlObjects;
        this.resolution = settings.Resolution;

        this.results = new SupportBatch();

        this.wallThickness = settings.WallThickness;
        this.reduceMesh = settings.ReduceMesh;
        this.reduceBy = settings.ReduceBy;
    }

    public override void Abort()
    {
        // Either field may still be null if Abort comes before the first grid or tables are made.
        if (this.distanceGrid != null)
            this.distanceGrid.IsCancelled = true;

        if (this.lookupTables != null)
        {
            this.lookupTables.StopRequested = true;
        }

        base.Abort();
    }

    protected override void DoWork()
    {
        var clock = new Stopwatch();

        clock.Start();
        foreach (var stl in this.models)
        {
            if (this.failedFlag)
                break;

            var nextBoundary = stl.GetMeshList().FirstOrDefault();
            // A model with no mesh is skipped, and later models are still processed.
            if (nextBoundary == null)
                continue;

            // With resolution 300 the second argument is 300 / 3 - 33 = 67 in integer division.
            var boneRadius = CellLookupTables.ComputeThickness(stl.GetPrimaryBox().Size(), this.resolution / 3 - 33);

            if (this.failedFlag)
                break;

            ProgressReporter.Log(20, 100, ResourceStrings2.krv(), stl);

            this.distanceGrid = new SignedDistanceGrid(nextBoundary, boneRadius, true, -this.wallThickness, false, null);
            this.distanceGrid.Compute();

            if (this.failedFlag)
                break;

            ProgressReporter.Log(40, 100, ResourceStrings2.lya(), stl);

            this.lookupTables = new CellLookupTables(this.distanceGrid, -this.wallThickness, true);
            this.lookupTables.Build();

            if (this.failedFlag)
                break;

            ProgressReporter.Log(60, 100, ResourceStrings2.lof(), stl);

            var newFace = this.lookupTables.GetResult();
            // Reverses the winding of the extracted surface before it joins the original mesh.
            newFace.FlipWinding();

            if (this.failedFlag)
                break;

            if (this.reduceMesh)
            {
                var fillTool = new MeshEdgeFlipOptimizer(null, null, new List<RenderContext>(), this.reduceBy, true);
                // The lambda lets the optimizer poll failedFlag and stop early.
                newFace = (FaceMesh)fillTool.OptimizeMesh(newFace, this.reduceBy, true, () => this.failedFlag);
            }

            if (this.failedFlag)
                break;

            // The merged mesh takes the original mesh's colour.
            var resultGroup = FaceMesh.MergeMeshesWithFaces(new List<Mesh> { newFace, nextBoundary }, nextBoundary.GetColor());
            resultGroup.AssignNeighbors(60, 100, true);
            var job = new DocumentJob(stl, new List<Mesh> { resultGroup });
            this.results.Add(job);
        }

        clock.Stop();
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582504240) +
                      clock.ElapsedMilliseconds);

        // runningFlag is cleared before the callback, so the task already reads as stopped when
        // the callback runs.
        this.runningFlag = false;
        this.configuration?.Invoke(this.failedFlag, this.results, null);
    }
}
