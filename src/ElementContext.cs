using System.Collections.Generic;
using System.IO;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// A print job that writes raster layers (PNG folders, TIFF stacks, single-file formats): adds to
/// DataOptions the machine's raster geometry (resolution, pixel size, origin), the profile's
/// XY compensation, the writer's timings and the short names its subclasses use.
/// Subclasses override the layer steps under one of several names (for example SaveSlice,
/// WriteLayer, ExportLayer or WriteItemAt for "write layer i"); each name's default passes on
/// to the next one, so whichever one a subclass overrides is reached.
/// </summary>
public abstract partial class ElementContext : DataOptions
{
    private readonly Machine machine;
    private readonly PrintProfile profile;
    private bool exported;
    private ColorType colorType = ColorType.Gray8;

    protected ElementContext(Machine machine, PrintProfile profile, string path)
        : base(machine, path)
    {
        this.machine = machine;
        this.profile = profile;
    }

    protected ElementContext(Machine machine, string path)
        : this(machine, null, path)
    {
    }

    protected ElementContext(string path)
        : base(path)
    {
        machine = SceneState.GetMachine();
    }

    public Machine GetMachine() => machine;

    public PrintProfile GetPrintProfile() => profile;

    protected string FilePath => Path;

    /// <summary>The file the CTB SDK opens (the job's path).</summary>
    protected string FilePathCTB => Path;

    protected List<Layer> LayerArguments => Slices;

    protected List<Layer> Layers => Slices;

    protected List<Layer> NewSTLSupports => Slices;

    protected string OutputFolder => Path;

    protected string Filename => Path;

    protected string TMP_SVG_Base => Path;

    /// <summary>Copies, support group or shape number the job was made for (set by the job).</summary>
    protected int DesignQuantity { get; set; }

    protected int SlicerSupportGuid { get; set; }

    protected int ShapeNumber { get; set; }

    /// <summary>Number of layers.</summary>
    protected int JobLayerCount
    {
        get => SliceCount;
        set => SliceCount = value;
    }

    protected int _layerCount => SliceCount;

    /// <summary>Marks the job as written by this program (layers may be written in parallel).</summary>
    protected void SetExported(bool a) => exported = a;

    protected void UpdateSkin(bool value) => SetExported(value);

    protected void SetStampEnabled(bool value) => SetExported(value);

    protected void SetSupportType(bool value) => SetExported(value);

    /// <summary>True when the job is written by this program: layers may then be written in parallel.</summary>
    protected bool IsExported() => exported;

    /// <summary>Sets the pixel layout of the layer images.</summary>
    protected void SetColorType(ColorType type) => colorType = type;

    public ColorType GetColorType() => colorType;

    /// <summary>The machine's layer file name pattern (tokens are replaced per layer).</summary>
    protected string GetLayerFileNamePattern() => machine?.SliceFileName ?? string.Empty;

    protected string GetBaseName() => GetLayerFileNamePattern();

    protected string GetNameTemplate() => GetLayerFileNamePattern();

    protected string GetOptimizer() => GetLayerFileNamePattern();

    private System.DateTime exportStarted = System.DateTime.MinValue;

    /// <summary>Empties or creates the output folder and notes when this export started.</summary>
    protected void MakeSvgZip()
    {
        exportStarted = System.DateTime.Now;
        PrepareOutputFolder();
    }

    /// <summary>Deletes the files of the output folder that this export did not write.</summary>
    protected void DeleteNonCurrentSvgFiles()
    {
        if (!Directory.Exists(Path))
        {
            return;
        }
        foreach (string file in Directory.GetFiles(Path))
        {
            if (File.GetLastWriteTime(file) < exportStarted)
            {
                File.Delete(file);
            }
        }
    }

    /// <summary>Empties or creates the output folder before writing.</summary>
    protected void PrepareExport() => PrepareOutputFolder();

    protected void BeginExport() => PrepareOutputFolder();

    /// <summary>Writes the job's export files and archive after the layers.</summary>
    protected void MemorySave() => ExportAndArchive();

    protected void UpdateLastSaveTime() => ExportAndArchive();

    /// <summary>The first layer with a brim, when the format has one.</summary>
    protected Layer SpecialSliceWithBrim { get; set; }

    protected bool hasSpecialSliceWithBrim;

    /// <summary>Called after a job file was read.</summary>
    protected virtual void FinishLoading() => FinishRead();

    protected virtual void FinishRead() => OnImported();

    // ---- raster geometry ----

    /// <summary>Layer image size in pixels: the one an opened file states, else the machine's.</summary>
    public IntPair GetImageSize() => FileResolutionX > 0 && FileResolutionY > 0 ? new IntPair(FileResolutionX, FileResolutionY) : machine == null ? new IntPair(0, 0) : machine.GetPixelDimensions();

    public IntPair GetResolution() => GetImageSize();

    /// <summary>Pixel size in mm (X, Y).</summary>
    public Vector2 GetPixelPitch() => machine == null ? new Vector2(1f, 1f) : machine.GetPixelPitch();

    public Vector2 GetPixelSize() => GetPixelPitch();

    /// <summary>Dots per inch in X and Y (25.4 mm / pixel size).</summary>
    public Vector2 GetDpi() => machine == null ? new Vector2(25.4f, 25.4f) : machine.GetDotsPerInch();

    /// <summary>The print area (mm) the layer images cover, centred on 0,0 (RasterLayer renders contours into it, as the layers' GetPositionAndSize give it).</summary>
    public Vector2 GetOrigin() => machine == null ? new Vector2(0f, 0f) : new Vector2(machine.SizeX, machine.SizeY);

    /// <summary>The profile's XY compensation in mm: X for normal layers, Y for bottom layers.</summary>
    public Vector2 GetCompensation() => profile == null ? new Vector2(0f, 0f) : new Vector2(profile.XYCompensation, profile.XYCompensationBottom);

    // ---- timings (ms) of the writer, shown in the slice report ----

    public long ProcessMs { get; set; }

    public long PrepareMs { get; set; }

    public long WriteMs { get; set; }

    public long CompressMs { get; set; }

    // ---- DataOptions steps, passed on to the names the subclasses override ----

    public override void ApplyLayers(List<Layer> layers) => ConvertLayers(layers);

    public virtual void ConvertLayers(List<Layer> slices) => Slices_Convert(slices);

    public virtual void Slices_Convert(List<Layer> slices) => FillLayers(slices);

    public virtual void FillLayers(List<Layer> slices) => AddLayers(slices);

    public virtual void AddLayers(List<Layer> slices) => UpdateLayers(slices);

    public virtual void UpdateLayers(List<Layer> slices) => separatelayers(slices);

    public virtual void separatelayers(List<Layer> slices) => ImportLayers(slices);

    public virtual void ImportLayers(List<Layer> slices) => AddSupportArray(slices);

    public virtual void AddSupportArray(List<Layer> slices) => NowWriteFiles(slices);

    /// <summary>Takes the sliced layers.</summary>
    public virtual void NowWriteFiles(List<Layer> slices)
    {
        Slices = slices;
        SliceCount = slices.Count;
    }

    public override void RunHandlers(List<HandlerBase> handlers, List<LayerSetting> settings, bool value, System.Func<bool> cancel)
        => RenderLayers(handlers, settings, value, cancel);

    public virtual void RenderLayers(List<HandlerBase> handlers, List<LayerSetting> layerSettings, bool writeOutput, System.Func<bool> isCancelled)
        => ExportSlices(handlers, layerSettings, writeOutput, isCancelled);

    public virtual void ExportSlices(List<HandlerBase> handlers, List<LayerSetting> layerSettings, bool writeOutput, System.Func<bool> isCancelled)
        => AddWorkFile(handlers, layerSettings, writeOutput, isCancelled);

    public virtual void AddWorkFile(List<HandlerBase> handlers, List<LayerSetting> layerSettings, bool writeOutput, System.Func<bool> isCancelled)
        => NowWriteLayers(handlers, layerSettings, writeOutput, isCancelled);

    /// <summary>
    /// Renders every layer's contours into its image and encodes it in the job's format (the RAV
    /// job's loop, one image a layer); with writeOutput set, each layer is written when done.
    /// </summary>
    public virtual void NowWriteLayers(List<HandlerBase> handlers, List<LayerSetting> layerSettings, bool writeOutput, System.Func<bool> isCancelled)
    {
        ChunkHeader buffer = new ChunkHeader(Slices.Count, GetImageSize().Width * GetImageSize().Height);
        ParallelRunner.TimedLoopWithStop((!writeOutput || IsExported()) && AppSettings.GetSettings().CPUSlicingMultiThreaded, true, ResourceStrings2.mws(), isCancelled, 0, Slices.Count, (index, loopState) =>
        {
            RasterLayer layer = (RasterLayer)Slices[index];
            TakeExposureSteps(handlers);
            ILayerData image = layer.ProcessLayer(buffer, layer.GetItems(), this, GetColorType(), exposureSteps);
            // An image the rendering encoded (PNG, TIFF) is kept as it is; raw pixels are encoded by the layer (the PrintJob copy's loop: precomputed or EncodeBytes).
            if (image.IsLoaded())
            {
                layer.SetImageData(image.GetPixels());
            }
            else
            {
                layer.LoadBytes(image.GetPixels(), this);
            }
            if (writeOutput)
            {
                RenderLayer(index);
            }
            image.CopyFrom(buffer, index);
        });
    }

    protected override void RenderLayer(int index) => WriteItemAt(index);

    protected virtual void WriteItemAt(int index) => RefreshLayer(index);

    protected virtual void RefreshLayer(int index) => SaveSlice(index);

    protected virtual void SaveSlice(int sliceNumber) => WriteLayer(sliceNumber);

    protected virtual void WriteLayer(int index) => ExportLayer(index);

    protected virtual void ExportLayer(int index) => SetLayerIndex(index);

    /// <summary>Writes layer index; the last of the names, so the default does nothing.</summary>
    protected virtual void SetLayerIndex(int index)
    {
    }

    public override bool TryImportFile(Stream fs, string entryFullName) => TryLoadSlice(fs, entryFullName);

    public virtual bool TryLoadSlice(Stream stream, string itemName) => TryImport(stream, itemName);

    public virtual bool TryImport(Stream stream, string fileName) => TryLoadLayer(stream, fileName);

    /// <summary>Reads one entry of a job; false when it is not a layer of this format.</summary>
    public virtual bool TryLoadLayer(Stream stream, string name) => false;

    /// <summary>The job's output folder.</summary>
    public virtual string GetFolderPath() => GetRootPath();

    public virtual string GetRootPath() => GetOutputFolder();

    public virtual string GetOutputFolder() => GetOutputPath();

    public virtual string GetOutputPath() => GetOutputName();

    public virtual string GetOutputName() => Path;

    /// <summary>The job's file name.</summary>
    public virtual string GetFileName() => System.IO.Path.GetFileName(Path);

    public override string GetSliceFormatName() => machine == null ? string.Empty : machine.SliceFormatId.ToString();

    public override void PrepareOutputFolder() => CreateDirectories();

    /// <summary>Empties or creates the output folder.</summary>
    public virtual void CreateDirectories() => base.PrepareOutputFolder();

    public override bool CreateOutputFolder() => OutputExists();

    /// <summary>Asks before an existing output is replaced; false stops the export.</summary>
    public virtual bool OutputExists() => base.CreateOutputFolder();

    /// <summary>Opens the output file (single-file formats).</summary>
    public virtual void OpenOutput() => WriteFile();

    public virtual void WriteFile()
    {
    }

    /// <summary>Closes the output file (single-file formats).</summary>
    public virtual void CloseStreams() => FinishWrite();

    public virtual void FinishWrite()
    {
    }

    public override void SliceLayers(System.Func<bool> cancel) => ExportToFile(cancel);

    public virtual void ExportToFile(System.Func<bool> cancel) => Execute(cancel);

    public virtual void Execute(System.Func<bool> cancel) => Export(cancel);

    public virtual void Export(System.Func<bool> cancel) => ExportLayers(cancel);

    /// <summary>Writes the whole job.</summary>
    public virtual void ExportLayers(System.Func<bool> cancel) => base.SliceLayers(cancel);

    /// <summary>Export progress in percent.</summary>
    protected virtual void OnProgress(int progress) => OnStepChanged(progress);

    protected virtual void OnStepChanged(int progress)
    {
    }

    public override void ImportFiles(System.Func<bool> cancel) => ExportMapped(cancel);

    /// <summary>Reads the whole job.</summary>
    public virtual void ExportMapped(System.Func<bool> cancel) => ProcessLayers(cancel);

    public virtual void ProcessLayers(System.Func<bool> cancel) => base.ImportFiles(cancel);

    // ---- the rest of DataOptions ----

    private readonly HashSet<uint> setLayers = new HashSet<uint>();
    private readonly Dictionary<uint, Vector2> layerSizes = new Dictionary<uint, Vector2>();
    private uint currentLayer;

    // SetLayerIndex and Prepare are the job's select and deselect (RenderContext's under the same caller names: the job
    // node's click, deselect all): the selected state is the loaded flag the job panels show the selected job by.
    public override void SetLayerIndex(uint index)
    {
        currentLayer = index;
        setLayers.Add(index);
        SetLoadedFlag(true);
    }

    public override bool IsLayerSet(uint index) => setLayers.Contains(index);

    public override void SetLayerSize(uint index, Vector2 size) => layerSizes[index] = size;

    public override void Prepare()
    {
        setLayers.Clear();
        layerSizes.Clear();
        SetLoadedFlag(false);
    }

    public override void SetSliceCount(int count) => SliceCount = count;

    public override SliceMetrics GetSliceMetrics()
    {
        IntPair resolution = GetImageSize();
        SliceMetrics metrics = new SliceMetrics();
        metrics.WidthPixels = resolution.First;
        metrics.HeightPixels = resolution.Second;
        metrics.WidthMm = machine?.SizeX ?? 0f;
        metrics.HeightMm = machine?.SizeY ?? 0f;
        metrics.LayerNumber = SliceCount;
        return metrics;
    }

    public override void ReleaseResources()
    {
        foreach (Layer layer in Slices)
        {
            layer?.Dispose();
        }
    }
}
