using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// The automatic orientation of the scene's parts (OrientationTool, AutoOrientPanel; the print
/// workflow's AutoOrientationJob). Each part's first mesh, in the part's pose, is scored and turned
/// by the AppHost layer's optimizer (OrientationOptimizer2) as a model of that layer; the turn and
/// lift it gives that model are then put on the whole part. The moves of all parts are one undo
/// step.
/// </summary>
internal sealed class OrientationWorkspace : BackgroundJob
{
    private readonly FCore.pelleria.Machine machine;
    private readonly AutoOrientationSettings settings;

    public OrientationWorkspace(LogCallback log, ExportContext2 context, FCore.pelleria.Machine machine, AutoOrientationSettings settings)
        : base(context, log)
    {
        this.machine = machine;
        this.settings = settings;
    }

    protected override void Execute()
    {
        var moves = new List<KeyValuePair<ObjectGroup, Matrix42>>();
        foreach (ObjectGroup part in settings.selectedParts)
        {
            // A cancel stops before the next part; the parts done so far are still moved.
            if (hasFailed)
            {
                break;
            }
            MeshModel model = part.GetMeshes()[0];
            Matrix42 pose = model.GetRenderTransform(false);
            // The triangles are copied, as the optimizer writes the neighbours into them.
            var mesh = new Mesh(model.GetColor());
            mesh.SetVertices(model.GetVertices());
            mesh.SetTriangles((Triangle2[])model.GetTriangles().Clone());
            mesh.ApplyMatrix(pose);
            var standIn = new RenderContext(part.Name);
            standIn.GetMeshes().Add(mesh);
            standIn.RefreshBoxes();
            var orientate = new AutoOrientateSettings
            {
                OptimizeOrientationFor = settings.OptimizeOrientationFor,
                AmountOfCalculations = settings.AmountOfCalculations,
                MoveToHeightAbovePlatform = settings.MoveToHeightAbovePlatform,
                CriticalBuildAngle = settings.CriticalBuildAngle
            };
            // A window's part (the console's open fills AppSettings; the part is its group, under its id) is the optimizer's own
            // model: the optimizer turns it itself, as the window's orientation command runs it.
            orientate.TargetModels.Add(AppSettings.LoadedModels.FirstOrDefault(m => m.Id == part.Id) ?? standIn);
            new OrientationOptimizer2(GetContext(), null, machine, orientate).Run(true);
            // The part's pose times this move is the pose the optimizer gave the mesh.
            moves.Add(new KeyValuePair<ObjectGroup, Matrix42>(part, pose.Inverted() * mesh.GetCombinedTransform()));
        }
        SceneState.BatchUpdateActive = true;
        foreach (KeyValuePair<ObjectGroup, Matrix42> move in moves)
        {
            move.Key.TransformAllShapes(move.Value);
        }
        SceneState.BatchUpdateActive = false;
        SceneState.ApplyMoveGroup(false);
        isRunning = false;
        completionCallback?.Invoke(false, null);
    }
}
