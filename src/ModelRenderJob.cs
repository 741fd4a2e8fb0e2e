/*
 * Hollows each selected model and queues the result as one undoable edit. For every part, the
 * first mesh is sampled into a signed-distance grid offset inward by the wall thickness. Marching
 * cubes turns that grid into an inner shell, which is optionally simplified and then combined with
 * the original mesh into an ObjectEditCommand. Those commands collect in one CompositeGroup.
 * Progress is reported at 20, 40 and 60 out of 100. When the loop ends, normally or on cancel,
 * Context receives the stop flag and the composite.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FCore.objects;

internal sealed class ModelRenderJob : ContextBase, IProgressReporter, IDisposable {
    private List<ObjectGroup> models;

    private int resolution;

    private float wallThickness;

    private CompositeGroup editCommand;

    private bool reduceMesh;

    private int reduceBy;

    private VoxelSdfGrid sdfGrid;

    private MarchingCubesMesher mesher;

    public ModelRenderJob(LogCallback log, MessageCallback message, HollowSettings settings) : base(message, log) {
        // The list reference is shared, not copied. Changes the caller makes to selectedParts
        // before Execute runs change which parts get processed.
        this.models = settings.selectedParts;
        this.resolution = settings.Resolution;
        this.editCommand = new CompositeGroup();
        this.wallThickness = settings.WallThickness;
        this.reduceMesh = settings.ReduceMesh;
        this.reduceBy = settings.ReduceBy;
    }

    /// <summary>
    /// Only the grid and mesher of the model currently being processed are flagged, because both
    /// fields are overwritten for each model. Before the first model starts, both are null and only
    /// base.Cancel acts.
    /// </summary>
    public override void Cancel() {
        if (this.sdfGrid != null) {
            this.sdfGrid.AbortRequested = true;
        }
        if (this.mesher != null) {
            this.mesher.cancelled = true;
        }
        base.Cancel();
    }

    protected override void Execute() {
        ObjectGroup model;
        MeshModel mesh;
        float cellSize;
        MeshModel hollow;
        Stopwatch t = new Stopwatch();
        t.Start();
        foreach (var item in this.models) {
            // The job checks base.StopRequested between every stage, so a cancel stops the job at the next
            // stage boundary. Edits already queued for earlier models stay in editCommand.
            if (base.StopRequested) {
                break;
            }
            model = item;
            // Only the first mesh of each part is hollowed. A part with no mesh is skipped without
            // an edit command.
            MeshModel firstMesh = model.GetAllMeshes().FirstOrDefault();
            if (firstMesh == null) {
                continue;
            }
            mesh = firstMesh;
            // Integer division runs before the subtraction. A resolution of 300 gives 300/3 - 33 =
            // 67, and 200 gives 66 - 33 = 33.
            float num = MarchingCubesMesher.ComputeCellSize(model.GetPrimaryBounds().GetSize(), this.resolution / 3 - 33);
            if (base.StopRequested) {
                break;
            }
            cellSize = num;
            ProgressReporter.ReportStep(20, 100, LocalizedStrings.rgg(), model);
            // The negated wall thickness is passed so the grid and the mesher below work at the
            // inner offset surface. The mesher must get the same value as the grid.
            this.sdfGrid = new VoxelSdfGrid(mesh, cellSize, true, -this.wallThickness, false, true, null, null);
            this.sdfGrid.Generate();
            if (base.StopRequested) {
                break;
            }
            ProgressReporter.ReportStep(40, 100, LocalizedStrings.LocalizedText105(), model);
            // The mesher reads the grid just built, so Generate must finish first.
            this.mesher = new MarchingCubesMesher(this.sdfGrid, -this.wallThickness, true);
            this.mesher.Build();
            if (base.StopRequested) {
                break;
            }
            ProgressReporter.ReportStep(60, 100, LocalizedStrings.ResourceText166(), model);
            hollow = this.mesher.BuildMesh();
            // The transform is baked into the shell's vertices before it is simplified and
            // combined.
            hollow.BakeTransform();
            if (base.StopRequested) {
                break;
            }
            if (this.reduceMesh) {
                MeshSimplifier simplifier = new MeshSimplifier(null, null, new List<ObjectGroup>(), this.reduceBy, true);
                // The lambda lets the simplifier poll StopRequested during the work, so a cancel
                // can end simplification early rather than only at the next check.
                hollow = simplifier.Simplify(hollow, this.reduceBy, true, () => base.StopRequested);
            }
            if (base.StopRequested) {
                break;
            }
            // The list order puts the inner shell first and the original mesh second. The merged
            // result takes the original mesh's color. Combine keeps each mesh's own corners (Merge
            // looks each corner up among all vertices, minutes for a shell of 10^5 faces).
            var combined = MeshModel.Combine(new List<MeshModel> {
                hollow,
                mesh
            }, mesh.GetColor());
            // Building the combined mesh comes before wrapping it in the edit command that
            // replaces the model's meshes.
            combined.FinishBuild(60, 100, true);
            var command = new ObjectEditCommand(model, new List<MeshModel> { combined });
            this.editCommand.AddChild(command);
        }
        t.Stop();
        // Elapsed time for the whole loop is logged in milliseconds after a text taken from the
        // string table.
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032501194) + t.ElapsedMilliseconds.ToString());
        // isRunning is cleared before the callback, so code run by Context sees the job as
        // finished.
        base.isRunning = false;
        if (this.Context != null) {
            // A cancelled run still delivers the commands queued so far, with true as the first
            // argument so the receiver can tell.
            this.Context(base.StopRequested, this.editCommand, null);
        }
    }
}
