/// <summary>
/// Runs an importer of the ImportOperation family (StlImporter, ThreeMfImporter, GCodeImporter,
/// SvgFileFormat) where FileWorkflow expects a ModelImporter. The operation runs when this task
/// runs, its end is reported through this task's callback with this task as the result (so
/// CompleteImport can cast it back). Mesh parts are handed on as this task's RenderContexts, so
/// FinishImport puts them into AppSettings' model list as the other file readers do, and so are an
/// SVG's curve parts (as SvgFileObjects); other parts (G-code, an SVG's hatch mesh) go into the
/// scene.
/// </summary>
internal sealed class ImportOperationTask : ModelImporter
{
    public ImportOperation Operation { get; }

    public ImportOperationTask(CommandCallback callback, LogCallback log, ImportOperation operation)
        : base(callback, log, operation.GetFilePath())
    {
        Operation = operation;
        operation.Context = OnOperationEnded;
        operation.SetContext(log);
    }

    private void OnOperationEnded(bool failed, object result, string message)
    {
        runningFlag = false;
        failedFlag = failed;
        if (!failed && Operation.HasMeshData)
        {
            // One part per group over the group's first mesh's triangles (their normals; read as the
            // field, GetTriangles waits for the corners the group is still to take), with the
            // operation's corner lists: OnRunFinished sets the bounds and reports the end.
            useImportedMeshes = true;
            meshTriangles = Operation.MeshTriangles;
            foreach (FCore.objects.ObjectGroup group in Operation.Objects)
            {
                FaceMesh mesh = new FaceMesh(AppSettings.ReserveNextId(group.GetMeshes()[0].Triangles.Length), group.GetMeshes()[0].GetColor());
                mesh.AssignTriangles(group.GetMeshes()[0].Triangles);
                importedObjects.Add(new RenderContext(group.Label, mesh));
            }
            errorMessage = message;
            OnRunFinished();
            return;
        }
        if (!failed && Operation.Objects.Count > 0 && Operation.Objects.All(group => group is SvgFileDisplay))
        {
            // An SVG's curves are handed on as this layer's SVG parts (SvgFileObject over a
            // CurveGroup of the same layers, as the SLC reader builds its parts), so FinishImport
            // puts them into AppSettings' model list too.
            foreach (FCore.objects.ObjectGroup group in Operation.Objects)
            {
                CurvesDisplay curves = (CurvesDisplay)group.GetMeshes()[0];
                CurveGroup layers = new CurveGroup(curves.GetLayerCount());
                layers.SetLayers(curves.GetLayers());
                layers.ComputeBounds();
                SvgFileObject svg = new SvgFileObject(group.Label);
                svg.GetMeshes().Add(layers);
                importedObjects.Add(svg);
            }
            errorMessage = message;
            OnRunFinished();
            return;
        }
        ResultCallback?.Invoke(failed, this, message);
    }

    /// <summary>The flags FileWorkflow set on this task go to the operation before it starts.</summary>
    public override void Run(bool thread = false)
    {
        Operation.ReplaceExisting = replaceExisting;
        Operation.SkipPlacement = skipPlacement;
        Operation.ResetViewOnFinish = refreshViewAfterImport;
        runSynchronously = thread;
        runningFlag = true;
        failedFlag = false;
        Operation.Start2(thread);
    }

    public override void Abort()
    {
        base.Abort();
        Operation.Cancel();
    }

    public override bool IsRunning() => Operation.IsRunning();

    public override bool IsFailed() => Operation.HasFailed();

    protected override void Execute()
    {
        Operation.Start2(true);
    }

    /// <summary>Places, replaces or queues the handed-on parts, or else the operation's parts, as one undo step.</summary>
    public override void FinishImport()
    {
        if (useImportedMeshes || importedObjects.Count > 0)
        {
            base.FinishImport();
            return;
        }
        Operation.ProcessImports();
    }
}
