using System.Collections.Generic;
using System.IO;
using FCore.pelleria;

/// <summary>
/// A print job built from BuildLayer slices whose subclasses write the job their own way
/// (G-code, inkjet, SVG layers, WelbeTia 3MF). Implements the steps of PrintJob that these jobs
/// leave out. Subclasses override a step under one of several names; each name's default
/// passes on to the next one, so whichever one a subclass overrides is reached.
/// </summary>
public abstract class ExportTaskBase : PrintJob
{
    private readonly HashSet<uint> selectedLayers = new HashSet<uint>();
    private readonly Dictionary<uint, Vector3F> layerResolutions = new Dictionary<uint, Vector3F>();
    private int currentSlice = -1;

    protected ExportTaskBase(Machine machine, string path)
        : base(machine, path)
    {
    }

    protected ExportTaskBase(string path)
        : base(path)
    {
    }

    protected List<BuildLayer> _allLayers => Slices;

    protected List<BuildLayer> Layers => Slices;

    protected string OutputPath => Path;

    protected string _joinedFileName => Path;

    /// <summary>Number of layers.</summary>
    protected int JobLayerCount
    {
        get => LayerCount;
        set => LayerCount = value;
    }

    /// <summary>Marks the job as written by this program.</summary>
    protected void MarkExported(bool value) => SetExported(value);

    protected void EnumerateWhilePrinting(bool value) => SetExported(value);

    protected string HeightString() => GetSliceFileName();

    // ---- slices ----

    public override void ApplySlices(List<BuildLayer> layers) => LoadItems(layers);

    public virtual void LoadItems(List<BuildLayer> layers) => BuildSegments(layers);

    public virtual void BuildSegments(List<BuildLayer> layers) => AddLayers(layers);

    public virtual void AddLayers(List<BuildLayer> layers) => AddPages(layers);

    /// <summary>Takes the sliced layers.</summary>
    public virtual void AddPages(List<BuildLayer> pages)
    {
        Slices = pages;
        LayerCount = pages.Count;
    }

    // ---- per-layer operations after slicing ----

    public override void ProcessSlices(List<TimedOperation> operations, List<ReportCollector> reports, bool flag, System.Func<bool> cancel)
        => ShowPreview(operations, reports, flag, cancel);

    public virtual void ShowPreview(List<TimedOperation> operations, List<ReportCollector> reports, bool flag, System.Func<bool> cancel)
        => Generate(operations, reports, flag, cancel);

    public virtual void Generate(List<TimedOperation> operations, List<ReportCollector> reports, bool flag, System.Func<bool> cancel)
        => ImportLayers(operations, reports, flag, cancel);

    public virtual void ImportLayers(List<TimedOperation> operations, List<ReportCollector> reports, bool flag, System.Func<bool> cancel)
        => ImportEntities(operations, reports, flag, cancel);

    /// <summary>These jobs keep their slices as outlines: nothing is rasterised here.</summary>
    public virtual void ImportEntities(List<TimedOperation> operations, List<ReportCollector> reports, bool flag, System.Func<bool> cancel)
    {
    }

    /// <summary>Writes one slice; these jobs write the whole file in Export instead.</summary>
    protected override void WriteSlice(int index)
    {
    }

    // ---- export ----

    public override void Export(System.Func<bool> isCancelled) => ExportJob(isCancelled);

    /// <summary>Writes the job; the default writes every slice into the job folder.</summary>
    public virtual void ExportJob(System.Func<bool> cancel) => base.Export(cancel);

    public override bool TryCreateDirectory() => OutputExists();

    /// <summary>Asks before an existing output is replaced; false stops the export.</summary>
    public virtual bool OutputExists() => base.TryCreateDirectory();

    /// <summary>Progress of the export in percent.</summary>
    protected virtual void OnProgress(int progress) => SetProgress(progress);

    protected virtual void SetProgress(int progress)
    {
    }

    // ---- reading ----

    public override bool TryParseEntry(Stream stream, string name) => TryImport(stream, name);

    public virtual bool TryImport(Stream stream, string name) => TryLoad(stream, name);

    public virtual bool TryLoad(Stream stream, string path) => ImportFromStream(stream, path);

    public virtual bool ImportFromStream(Stream stream, string fileName) => ImportStream(stream, fileName);

    /// <summary>Reads one entry of a job; false when it is not part of this format.</summary>
    public virtual bool ImportStream(Stream stream, string fileName) => false;

    // ---- names ----

    public override string GetFileExtension() => GetContent();

    public virtual string GetContent() => GetBaseName();

    public virtual string GetBaseName() => GetFileName();

    public virtual string GetFileName() => GetOutputPath();

    /// <summary>The job's output path.</summary>
    public virtual string GetOutputPath() => Path;

    // ---- layers ----

    public override void SelectLayer(uint layer) => selectedLayers.Add(layer);

    public override bool HasLayer(uint layer) => selectedLayers.Contains(layer);

    public override void SetLayerResolution(uint layer, Vector3F resolution) => layerResolutions[layer] = resolution;

    public override void BeginSlice(int index) => currentSlice = index;

    public override void Finish() => currentSlice = -1;

    protected int GetCurrentSlice() => currentSlice;

    public override JobDescriptor GetJobDescriptor() => CreateJobDescriptor();

    /// <summary>Pixel statistics of the selected layer; these jobs have no raster, so they are empty.</summary>
    public virtual JobDescriptor CreateJobDescriptor() => new JobDescriptor();

    public override void Reset() => OnReset();

    /// <summary>Forgets the selected layers and their resolutions.</summary>
    public virtual void OnReset()
    {
        selectedLayers.Clear();
        layerResolutions.Clear();
        currentSlice = -1;
    }
}
