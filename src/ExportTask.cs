using System.Collections.Generic;
using System.Linq;
using FCore.fobject;

/// <summary>
/// A background task that writes the plate (or the selected models) to a file: STL, OBJ, PLY,
/// 3MF, AMF, STLC, SLC, SLA G-code, project files. It holds the output path, whether only the
/// selected models are written, the models and linked copies to write, and reports start, end
/// and result (the completion callback gets success and a message).
/// Subclasses override the writing step under one of several names; each name's default passes
/// on to the next one, so whichever one a subclass overrides is reached.
/// Static helpers list the models, linked copies and triangle counts of an export.
/// An ExportTask is a FileScanBase (the exporters' common base): the path is its source path,
/// the selected-only flag its recursive flag, and the timing its StartOperation/StopOperation.
/// </summary>
internal abstract class ExportTask : FileScanBase
{
    private string description;

    /// <summary>Models to write (set by the subclass, or listed from the scene).</summary>
    protected List<ObjectGroup> Models = new List<ObjectGroup>();

    /// <summary>Parts to slice (contour exports).</summary>
    protected List<ObjectGroup> Parts = new List<ObjectGroup>();

    protected ExportTask(ExportContext2 context, LogCallback log, string path, bool selectedOnly)
        : base(context, log, path, selectedOnly)
    {
        LinkedCopies = new List<FLinkedCopy>();
    }

    // ---- the completion callback under its several names ----

    protected ExportContext2 completionCallback => callback;
    protected ExportContext2 ExportFinished => callback;
    protected ExportContext2 Completed => callback;

    // ---- path and names ----

    public string GetPath() => GetSourcePath();
    public void SetPath(string value) => SetSourcePath(value);
    protected string GetOutputPath() => GetSourcePath();
    protected string GetFilePath() => GetSourcePath();
    protected string PathOfFile => GetSourcePath();
    protected void SetOutputPath(string value) => SetSourcePath(value);
    protected void SetDocumentName(string value) => SetFileName(value);

    /// <summary>Name of the document inside an archive (the file name).</summary>
    protected string GetDocumentName() => GetFileName();

    protected void SetDescription(string value) => description = value;
    public string GetDescription() => description;

    // ---- selection ----

    public bool GetSelectedOnly() => GetRecursive();
    protected bool GetExportContext() => GetRecursive();

    /// <summary>The models this export writes.</summary>
    protected List<ObjectGroup> GetSelectedObjects() => GetModels(GetRecursive());

    protected List<ObjectGroup> SliceParts
    {
        get => Parts;
        set => Parts = value;
    }

    protected List<FLinkedCopy> LinkedCopyList
    {
        get => LinkedCopies;
        set => LinkedCopies = value;
    }

    /// <summary>The progress callback (message, current, total, detail).</summary>
    protected LogCallback GetProgressCallback() => GetContext();

    // ---- start and end ----

    /// <summary>Marks the start of the writing (for the time report).</summary>
    protected void BeginExport() => StartOperation();
    protected void StartExport() => BeginExport();
    protected void PrepareExport() => BeginExport();
    protected void ReportStarted() => BeginExport();

    /// <summary>Marks the end of the writing and logs its time.</summary>
    protected void EndExport()
    {
        StopOperation();
        OnFinishedInMs(GetElapsedMs());
    }
    protected void ReportFinished() => EndExport();

    /// <summary>Logs how long the export took.</summary>
    protected void OnFinishedInMs(long milliseconds)
    {
        DebugDrawing.LogDebugMessage(this.GetType().Name + " " + milliseconds + " ms");
    }

    /// <summary>Runs the export, on this thread when synchronous.</summary>
    public void StartTimer(bool synchronous) => Run(synchronous);

    // ---- the writing step ----

    protected override void Execute() => Run();

    protected virtual void Run() => ExportFile();

    protected virtual void ExportFile() => ExecuteExport();

    protected virtual void ExecuteExport() => Export();

    protected virtual void Export() => SaveContent();

    protected virtual void SaveContent() => SaveFile();

    protected virtual void SaveFile() => WriteZipPackage();

    protected virtual void WriteZipPackage() => WriteArchive();

    /// <summary>Writes the file; the last of the names, so the default writes nothing.</summary>
    protected virtual void WriteArchive()
    {
    }

    // ---- models of an export ----

    /// <summary>
    /// The selected models when selectedOnly (the scene's, then the window's selected parts, each as AutoSupportJob.ToGroup's
    /// group of it, as the slice takes them), else every visible model.
    /// </summary>
    public static List<ObjectGroup> GetModels(bool selectedOnly) => selectedOnly ? SceneState.GetActiveObjects().Concat(FilterObjects(true).Select(model => AutoSupportJob.ToGroup(model, true))).ToList() : SceneState.GetSelectedObjects();

    /// <summary>The selected linked copies when selectedOnly, else every visible one.</summary>
    public static List<FLinkedCopy> GetLinkedCopies(bool selectedOnly) => selectedOnly ? SceneState.GetActiveLinkedCopies() : SceneState.GetSelectedLinkedCopies();

    public static List<ObjectGroup> CollectModels(bool selectedOnly) => GetModels(selectedOnly);
    public static List<ObjectGroup> GetParts(bool selectedOnly) => GetModels(selectedOnly);
    public static List<ObjectGroup> GetObjects(bool selectedOnly) => GetModels(selectedOnly);
    public static List<ObjectGroup> GetMeshes(bool selectedOnly) => GetModels(selectedOnly);
    public static List<FLinkedCopy> GetTransforms(bool selectedOnly) => GetLinkedCopies(selectedOnly);
    public static List<ObjectGroup> GetOutputInfo(bool selectedOnly) => GetModels(selectedOnly);
    public static List<ObjectGroup> GetExportedObjects(bool selectedOnly) => GetModels(selectedOnly);

    /// <summary>The groups of the given models that have meshes.</summary>
    public static List<ObjectGroup> GetObjectGroups(List<ObjectGroup> models) => models == null ? new List<ObjectGroup>() : models.Where(m => m != null && m.GetMeshes().Count > 0).ToList();

    /// <summary>Number of models (and linked copies) an export would write.</summary>
    public static int CountExportItems(bool selectedOnly) => GetModels(selectedOnly).Count + GetLinkedCopies(selectedOnly).Count;

    /// <summary>
    /// Counts the triangles the STL writer writes for these lists and flags, and the progress
    /// steps (one per model mesh, one per support group).
    /// </summary>
    public static void CountItems(List<ObjectGroup> models, List<FLinkedCopy> linkedCopies, bool includeModels, bool includeSupports, out int triangleCount, out int total)
    {
        triangleCount = 0;
        total = 0;
        IEnumerable<ObjectGroup> sources = (models ?? new List<ObjectGroup>())
            .Concat((linkedCopies ?? new List<FLinkedCopy>()).Select(c => c.GetSourceGroup()));
        foreach (ObjectGroup model in sources)
        {
            if (includeModels)
            {
                foreach (MeshModel mesh in model.GetMeshes())
                {
                    total++;
                    triangleCount += mesh.GetTriangles().Length;
                }
            }
            if (includeSupports)
            {
                foreach (AttachedObjectGroup support in model.GetChildren())
                {
                    total++;
                    foreach (MeshModel mesh in support.GetMeshes())
                    {
                        triangleCount += mesh.GetTriangles().Length;
                    }
                }
            }
        }
    }
}
