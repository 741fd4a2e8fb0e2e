/*
 * Abstract base for sliced print-job files that holds the job settings (path, flips, zip options,
 * resolution) and the slice, stream and entry-name lists that subclasses fill and read. Export
 * clears the target folder and calls the subclass's WriteSlice for each slice. It then runs
 * FinishExport, which writes either the machine's configured side files (when a slice session is
 * active) or the buffered streams, calls OnAfterExport and optionally zips the folder. LoadSlices
 * reads a folder or archive, letting TryParseEntry claim each entry before ReadFile buffers it.
 * OpenFile and CreateForFormat are static factories that pick a concrete subclass from a file's
 * extension or contents, or from a machine's slice format. Much of the work reads the global
 * SceneState for the current machine, print profile, slicer and workspace.
 */
#nullable disable
using FCore;
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;
using FCore.slicer;
using FCore.slicer.creationworkshop;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;

/// <summary>
/// Base for every concrete job format; subclasses supply the per-slice writing and parsing, while
/// this class owns the shared folder, zip and side-file handling.
/// </summary>
[LocalizedName("PrintJob")]
public abstract class PrintJob : IDisposable, IExtraVariableProvider
{
    /// <summary>
    /// Identifier assigned once per instance by the path constructor; nothing here changes it
    /// afterwards.
    /// </summary>
    private Guid _jobId;
    /// <summary>
    /// Ready and finished both start false in the path constructor; they are only read and written
    /// through their accessors.
    /// </summary>
    private bool _ready;
    private bool _finished;
    private bool _flipX;
    private bool _flipY;
    private string _path;
    private string _zipExtension;
    private bool _zipped;
    private bool _deleteFolderAfterZip;
    private string _sliceFileName;
    private string _jobNameTemplate;
    private string _machineName;
    /// <summary>
    /// Set from the machine's X and Y size by the machine constructor; left at its default when
    /// only a path is given.
    /// </summary>
    private Vector3F _resolution;
    private bool _exported;
    private int _layerCount;

    public RegionFilter Profile;

    private bool _enabled = true;

    private SKColor _color = SKColors.White;

    /// <summary>
    /// Per-layer data in print order; Export writes one slice per entry, and WriteExportFiles
    /// builds one job record per entry.
    /// </summary>
    private List<BuildLayer> _slices = new();

    /// <summary>
    /// Kept index-aligned with _entryNames: ReadFile appends to both together, and
    /// WriteStreamsToFiles pairs them by position.
    /// </summary>
    private List<MemoryStream> _streams = new();

    /// <summary>
    /// Entry file names relative to Path for the buffered streams; may include subfolders, which
    /// are checked against the export folder before writing.
    /// </summary>
    private List<string> _entryNames = new();

    private List<MachineExportFile> _exportFiles = new();

    /// <summary>
    /// Owned by the job: Dispose disposes every bitmap in this list and then clears it.
    /// </summary>
    private List<SKBitmap> _previewBitmaps = new();

    private List<ObjectGroup> _parts = new();

    private List<FLinkedCopy> _linkedCopies = new();

    /// <summary>
    /// Hidden from property grids; the shown code only initialises it.
    /// </summary>
    [Browsable(false)]
    public List<ScreenProcessor> ExtraItems = new();

    public abstract void ApplySlices(List<BuildLayer> layers);

    public abstract void ProcessSlices(List<TimedOperation> operations, List<ReportCollector> reports, bool flag,
        Func<bool> isCancelled);

    /// <summary>
    /// Called once per slice index by Export, after the folder has been prepared and before
    /// FinishExport.
    /// </summary>
    protected abstract void WriteSlice(int index);

    public abstract string GetFileExtension();

    public abstract void SelectLayer(uint layer);

    public abstract bool HasLayer(uint layer);

    public abstract void SetLayerResolution(uint layer, Vector3F resolution);

    public abstract void Finish();

    public abstract void BeginSlice(int index);

    public abstract JobDescriptor GetJobDescriptor();

    public abstract void Reset();

    /// <summary>
    /// Runs the path constructor first, so the flip values it copies from the scene machine are
    /// then overwritten by this machine's values.
    /// </summary>
    public PrintJob(Machine machine, string path) : this(path)
    {
        // Only the machine's X and Y sizes are passed; the Z component is whatever the
        // two-argument Vector3F constructor gives.
        SetResolution(new Vector3F(machine.SizeX, machine.SizeY));
        FlipY = machine.FlipY;
        FlipX = machine.FlipX;
        SetJobNameTemplate(machine.SliceJobName);
        SetSliceFileName(machine.SliceFileName);
        SetMachineName(machine.Name);
        // Zip settings copied here drive GetZipFilePath and the archive step in FinishExport.
        Zipped = machine.Zip;
        ZipExtension = machine.ZipExtension;
        SetDeleteFolderAfterZip(machine.DeleteFolderAfterZip);
    }

    /// <summary>
    /// Sets the defaults every job starts with: enabled, a fresh GUID, not ready and not finished.
    /// </summary>
    public PrintJob(string path)
    {
        Path = path;
        SetEnabled(true);
        SetJobId(Guid.NewGuid());
        SetReady(false);
        SetFinished(false);
        // With no machine in the scene, both flips stay false.
        if (SceneState.GetMachine() != null)
        {
            FlipY = SceneState.GetMachine().FlipY;
            FlipX = SceneState.GetMachine().FlipX;
        }
    }

    public Guid GetJobId()
    {
        return _jobId;
    }

    public void SetJobId(Guid jobId)
    {
        _jobId = jobId;
    }

    public bool IsEnabled()
    {
        return _enabled;
    }

    public void SetEnabled(bool enabled)
    {
        _enabled = enabled;
    }

    public bool IsReady()
    {
        return _ready;
    }

    public void SetReady(bool ready)
    {
        _ready = ready;
    }

    public bool IsFinished()
    {
        return _finished;
    }

    public void SetFinished(bool finished)
    {
        _finished = finished;
    }

    /// <summary>
    ///     Slice color.
    /// </summary>
    [LocalizedCategory("General")]
    [LocalizedDisplayName("Color")]
    public SKColor Color
    {
        get => _color;
        set => _color = value;
    }

    /// <summary>
    ///     Flip on X-axis.
    /// </summary>
    [LocalizedCategory("DisplayMode")]
    [LocalizedDisplayName("FlipInXDirection")]
    public bool FlipX
    {
        get => _flipX;
        set => _flipX = value;
    }

    /// <summary>
    ///     Flip on Y-axis.
    /// </summary>
    [LocalizedCategory("DisplayMode")]
    [LocalizedDisplayName("FlipInYDirection")]
    public bool FlipY
    {
        get => _flipY;
        set => _flipY = value;
    }

    /// <summary>
    ///     Slice list.
    /// </summary>
    [Browsable(false)]
    [ItemName("Slices")]
    public List<BuildLayer> Slices
    {
        get => _slices;
        set => _slices = value;
    }

    /// <summary>
    ///     Export path.
    /// </summary>
    [ItemName("Path")]
    [LocalizedCategory("File")]
    [LocalizedDisplayName("Path")]
    public string Path
    {
        get => _path;
        set => _path = value;
    }

    /// <summary>
    ///     Zipped file extension.
    /// </summary>
    [ItemName("ZipExtension")]
    [LocalizedCategory("File")]
    [LocalizedDisplayName("ZipExtension")]
    public string ZipExtension
    {
        get => _zipExtension;
        set => _zipExtension = value;
    }

    /// <summary>
    ///     Is exported file zipped.
    /// </summary>
    [ItemName("Zipped")]
    [LocalizedCategory("File")]
    [LocalizedDisplayName("Zipped")]
    public bool Zipped
    {
        get => _zipped;
        set => _zipped = value;
    }

    public bool GetDeleteFolderAfterZip()
    {
        return _deleteFolderAfterZip;
    }

    public void SetDeleteFolderAfterZip(bool deleteFolderAfterZip)
    {
        _deleteFolderAfterZip = deleteFolderAfterZip;
    }

    public string GetSliceFileName()
    {
        return _sliceFileName;
    }

    public void SetSliceFileName(string sliceFileName)
    {
        _sliceFileName = sliceFileName;
    }

    private string GetJobNameTemplate()
    {
        return _jobNameTemplate;
    }

    private void SetJobNameTemplate(string jobNameTemplate)
    {
        _jobNameTemplate = jobNameTemplate;
    }

    private string GetMachineName()
    {
        return _machineName;
    }

    private void SetMachineName(string machineName)
    {
        _machineName = machineName;
    }

    /// <summary>
    /// Returns the live list, so callers that add to it (as ReadFile does) change the job's own
    /// state.
    /// </summary>
    public List<MemoryStream> GetStreams()
    {
        return _streams;
    }

    /// <summary>
    /// A replacement list must stay the same length as the entry-name list, or WriteStreamsToFiles
    /// writes nothing.
    /// </summary>
    public void SetStreams(List<MemoryStream> streams)
    {
        _streams = streams;
    }

    public List<string> GetEntryNames()
    {
        return _entryNames;
    }

    /// <summary>
    /// Replaces the names paired with the streams; the length rule from SetStreams applies here
    /// too.
    /// </summary>
    public void SetEntryNames(List<string> entryNames)
    {
        _entryNames = entryNames;
    }

    public List<MachineExportFile> GetExportFiles()
    {
        return _exportFiles;
    }

    public void SetExportFiles(List<MachineExportFile> exportFiles)
    {
        _exportFiles = exportFiles;
    }

    /// <summary>
    ///     Additional bitmaps used in export.
    /// </summary>
    public List<SKBitmap> GetPreviewBitmaps()
    {
        // The caller gets the job's own list; bitmaps added to it are disposed with the job.
        return _previewBitmaps;
    }

    /// <summary>
    ///     Additional bitmaps used for export.
    /// </summary>
    public void SetPreviewBitmaps(List<SKBitmap> previewBitmaps)
    {
        // Only swaps the reference; bitmaps in the previous list are not disposed here.
        _previewBitmaps = previewBitmaps;
    }

    public Vector3F GetResolution()
    {
        return _resolution;
    }

    public void SetResolution(Vector3F resolution)
    {
        _resolution = resolution;
    }

    public bool IsExported()
    {
        return _exported;
    }

    public void SetExported(bool exported)
    {
        _exported = exported;
    }

    /// <summary>
    ///     Slice count for this slice file.
    /// </summary>
    [ReadOnly(true)]
    [LocalizedCategory("General")]
    [LocalizedDisplayName("LayerCount")]
    [ItemName("SliceCount")]
    public int LayerCount
    {
        // LoadSlices sets this to Slices.Count after loading; otherwise it holds whatever was
        // assigned.
        get => _layerCount;
        set => _layerCount = value;
    }

    /// <summary>
    ///     Parts exported inside this slice file.
    /// </summary>
    [Browsable(false)]
    [ItemName("Parts")]
    public List<ObjectGroup> Parts
    {
        get => _parts;
        set => _parts = value;
    }

    /// <summary>
    ///     Copies exported inside this slice file.
    /// </summary>
    [Browsable(false)]
    [ItemName("LinkedCopies")]
    public List<FLinkedCopy> LinkedCopies
    {
        get => _linkedCopies;
        set => _linkedCopies = value;
    }

    /// <summary>
    /// Builds the template variables this job offers: its file name and the current profile's
    /// calculated layer thickness.
    /// </summary>
    public List<Expression> GetExtraVariables()
    {
        var result = new List<Expression>();
        // Starts with an empty value so the variable still exists when Path is empty.
        var jobFileName = new TextParameter2(EncodedStringTable.LookupString(-2032468658), string.Empty);
        if (!string.IsNullOrEmpty(Path))
        {
            // Empty pieces are dropped, so a trailing separator does not matter: if the separator
            // is "/", "a/b/job1/" splits into a, b and job1, and the variable gets "job1".
            var pathParts = Path.Split(FileSystemHelper.GetSeparator(), StringSplitOptions.RemoveEmptyEntries);
            if (pathParts.Length != 0)
            {
                jobFileName.SetText(pathParts[pathParts.Length - 1]);
            }
        }

        result.Add(jobFileName);
        // The thickness comes from the scene's print profile, not from any value stored on this
        // job.
        var layerHeight = new FloatItem(EncodedStringTable.LookupString(-2032517698),
            SceneState.GetPrintProfile().GetCalculatedLayerThickness());
        result.Add(layerHeight);
        return result;
    }

    /// <summary>
    /// Static counterpart that uses the same two variable names with sample values (1 and a fixed
    /// text), for use when no job instance exists.
    /// </summary>
    public static List<Expression> GetExtraVariablesForType()
    {
        return new List<Expression>
        {
            new FloatItem(EncodedStringTable.LookupString(-2032517698), 1f),
            new TextParameter2(EncodedStringTable.LookupString(-2032468658),
                EncodedStringTable.LookupString(-2032468644))
        };
    }

    /// <summary>
    ///     Clear the export target and create the export directory.
    /// </summary>
    public virtual bool TryCreateDirectory()
    {
        // Each delete step may prompt; returning false stops here so nothing is created when the
        // user or the helper declines.
        if (!FileSystemHelper.DeleteDirectoryWithPrompt(Path))
        {
            return false;
        }

        // The archive sits next to the folder, not inside it, so it has to be removed separately,
        // and only when zipping is on.
        if (Zipped && !FileSystemHelper.DeleteFileWithPrompt(GetZipFilePath()))
        {
            return false;
        }

        try
        {
            // Creation errors are reported to the error logger with the path and the exception
            // text, and the method returns false instead of throwing.
            Directory.CreateDirectory(Path);
        }
        catch (Exception ex)
        {
            AppStartup.GetErrorLogger().ShowError(
                LocalizedStrings.DirectoryErrorText() + EncodedStringTable.LookupString(-2032513792) +
                Path + Environment.NewLine + ex.Message);
            return false;
        }

        return true;
    }

    /// <summary>
    ///     Clear the export directory, or create it if it does not exist.
    /// </summary>
    public virtual void PrepareDirectory()
    {
        // Unlike TryCreateDirectory, this never prompts: an existing folder keeps its own entry
        // but loses its contents.
        if (Directory.Exists(Path))
        {
            FileSystemHelper.ClearDirectory(Path);
            return;
        }

        // Only reached when the folder is missing.
        Directory.CreateDirectory(Path);
    }

    protected virtual void WriteExportFiles()
    {
        // Writes the side files listed in the machine's export-file list, then format-specific
        // extras. The caller must ensure the active workspace is a SliceSession, because several
        // later casts assume it.
        var parts = SceneState.GetSliceableParts(true);
        // These parts (from GetSliceableParts(true)) feed the bounding box, the job record and the
        // parts log; the STL branch asks for GetSliceableParts(false) instead.
        var boundingBox = new BoundingBox2(parts, true);
        var sliceJob = new SliceJob(parts, SceneState.GetSliceableLinkedCopies());
        // The description uses the slice count of this job, not the slicer's layer count.
        sliceJob.Description = BuildJobName(SceneState.GetPrintProfile(), SceneState.GetMachine(), Slices.Count);
        // Sums the volume of enabled objects and divides by 1000; for example, two enabled parts
        // of 2500 and 1500 give 4.
        sliceJob.Volume = SceneState.stlObjects
                              .Where(part => part.Enabled)
                              .Sum(part => part.GetVolume()) /
                          1000f;
        sliceJob.VolumeUnit = EncodedStringTable.LookupString(-2032468653);
        sliceJob.DimensionUnit = EncodedStringTable.LookupString(-2032500861);
        // Each dimension is the bounding-box size on that axis of the sliceable parts.
        sliceJob.DimensionX = boundingBox.GetSize().X;
        sliceJob.DimensionY = boundingBox.GetSize().Y;
        sliceJob.DimensionZ = boundingBox.GetSize().Z;
        sliceJob.AmountOfSlices = Slices.Count;
        sliceJob.PreviewImage = EncodedStringTable.LookupString(-2032468572);
        sliceJob.PreviewImage2 = EncodedStringTable.LookupString(-2032468554);
        // The first light-mask entry in the export list names the spatial filter; with none
        // configured, the filter is an empty string.
        if (SceneState.GetMachine().exportfiles
                .Count(file => file.FTypeId == MachineExportFileType.LightMask) > 0)
        {
            sliceJob.SpatialFilter = SceneState.GetMachine().exportfiles
                .First(file => file.FTypeId == MachineExportFileType.LightMask).FFileName;
        }
        else
        {
            sliceJob.SpatialFilter = string.Empty;
        }

        sliceJob.Machine = SceneState.GetMachine().Name;
        sliceJob.Slices = new List<Slice>();
        // One Slice record per entry in Slices, in the same order, so record i describes slice i.
        for (var index = 0; index < Slices.Count; index++)
        {
            var slice = new Slice
            {
                filename = Slices[index].GetFilenameOrDefault()
            };
            // The default layer height text is the slice's thickness in microns, formatted with
            // the table format string.
            slice.layerheight = Slices[index].ThicknessMicrons.ToString(EncodedStringTable.LookupString(-2032503058));
            // When the scene slicer is a LayerSource that has a layer at this index, that layer's
            // Width replaces the text above, using the same format.
            if ((object)SceneState.GetSlicer() is LayerSource)
            {
                if (SceneState.GetSlicer().GetLayerCount() > index)
                {
                    var exposure = SceneState.GetSlicer().GetLayer(index).Width;
                    slice.layerheight = exposure.ToString(EncodedStringTable.LookupString(-2032503058));
                }
            }

            // Only LayerWriter slices report a white pixel count; other slices keep the record's
            // default.
            if ((object)Slices[index] is LayerWriter)
            {
                slice.white_pixel_count = ((LayerWriter)(object)Slices[index]).WhitePixelCount;
            }

            sliceJob.Slices.Add(slice);
        }

        // fileIndex drives the progress bar; SliceLog entries skip the increment through the
        // continue below.
        var fileIndex = 0;
        var stopwatch = new Stopwatch();
        var logLines = new List<string>();
        foreach (var exportFile in SceneState.GetMachine().exportfiles)
        {
            stopwatch.Restart();
            // When the configured name contains the table marker string, the directory part of the
            // combined path is created first if it is missing.
            if (exportFile.FFileName.Contains(EncodedStringTable.LookupString(-2032505361)))
            {
                var directoryName = System.IO.Path.GetDirectoryName(
                    Path + FileSystemHelper.GetSeparator() + exportFile.FFileName);
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
            }

            var file = Path + FileSystemHelper.GetSeparator() + exportFile.FFileName;
            ProgressReporter.Report(fileIndex, SceneState.GetMachine().exportfiles.Count,
                LocalizedStrings.ResourceText1562() + EncodedStringTable.LookupString(-2032513250) +
                exportFile.FFileName + EncodedStringTable.LookupString(-2032509569));
            // Dispatch on the entry type. The enum's default value saves the job record itself to
            // this file.
            if (exportFile.FTypeId == default(MachineExportFileType))
            {
                sliceJob.Save(file);
            }
            else if (exportFile.FTypeId == MachineExportFileType.LightMask)
            {
                // The light mask is copied only when the machine's custom mask file exists;
                // otherwise nothing is written and the encryption step skips this entry.
                if (File.Exists(SceneState.GetMachine().LightMaskCustomPath))
                {
                    File.Copy(SceneState.GetMachine().LightMaskCustomPath, file);
                }
            }
            else if (exportFile.FTypeId == MachineExportFileType.MachineAndPrintProfileXml)
            {
                SceneState.GetPrintProfile().SaveToFile(file);
            }
            else if (exportFile.FTypeId == MachineExportFileType.MachineXml)
            {
                SceneState.GetMachine().ExportXml(file);
            }
            else if (exportFile.FTypeId == MachineExportFileType.MachineJson)
            {
                // These two branches pass the target path together with the scene machine or print
                // profile to the named helpers.
                MachineSettingsHelper.ApplyNamedSetting(file, SceneState.GetMachine());
            }
            else if (exportFile.FTypeId == MachineExportFileType.PrintProfileJson)
            {
                PrintProfileRules.GetFlagByName(file, SceneState.GetPrintProfile());
            }
            else if (exportFile.FTypeId == MachineExportFileType.JobJson)
            {
                JsonFile.TrySaveJson(sliceJob, file, true);
            }
            else if (exportFile.FTypeId == MachineExportFileType.PreviewPng)
            {
                // Preview size, transparency, background and watermark all come from the export
                // entry; the bitmap is written as PNG.
                var backgroundColor = DrawingHelpers.ParseColor(exportFile.FPreviewBgColor);
                using (var preview = AppHost.Renderer.GetPreview(exportFile.FPreviewWidth,
                           exportFile.FPreviewHeight, exportFile.FPreviewTransparentBg, backgroundColor,
                           exportFile.FPreviewWatermark, null))
                {
                    using (var fileStream = new FileStream(file, FileMode.Create))
                    {
                        preview.Encode(SKEncodedImageFormat.Png, 100).SaveTo(fileStream);
                    }
                }
            }
            else if (exportFile.FTypeId == MachineExportFileType.TopViewWithNames)
            {
                using (var bitmap = AppHost.Renderer.GetTopViewWithNames())
                {
                    using (var fileStream = new FileStream(file, FileMode.Create))
                    {
                        bitmap.Encode(SKEncodedImageFormat.Png, 100).SaveTo(fileStream);
                    }
                }
            }
            else if (exportFile.FTypeId == MachineExportFileType.TopView ||
                     exportFile.FTypeId == MachineExportFileType.BottomView ||
                     exportFile.FTypeId == MachineExportFileType.LeftView ||
                     exportFile.FTypeId == MachineExportFileType.RightView ||
                     exportFile.FTypeId == MachineExportFileType.BackView ||
                     exportFile.FTypeId == MachineExportFileType.FrontView)
            {
                var backgroundColor = DrawingHelpers.ParseColor(exportFile.FPreviewBgColor);
                // Top view is the default; each other side view maps to one LayoutMode, for
                // example LeftView to RIGHT_TO_LEFT and RightView to LEFT_TO_RIGHT.
                var viewDirection = LayoutMode.TOP_TO_BOTTOM;
                if (exportFile.FTypeId == MachineExportFileType.BottomView)
                {
                    viewDirection = LayoutMode.BOTTOM_TO_TOP;
                }
                else if (exportFile.FTypeId == MachineExportFileType.LeftView)
                {
                    viewDirection = LayoutMode.RIGHT_TO_LEFT;
                }
                else if (exportFile.FTypeId == MachineExportFileType.RightView)
                {
                    viewDirection = LayoutMode.LEFT_TO_RIGHT;
                }
                else if (exportFile.FTypeId == MachineExportFileType.FrontView)
                {
                    viewDirection = LayoutMode.FRONT_TO_BACK;
                }
                else if (exportFile.FTypeId == MachineExportFileType.BackView)
                {
                    viewDirection = LayoutMode.BACK_TO_FRONT;
                }

                // Unlike the general preview, these views can be framed by the machine's bounding
                // box when the entry asks for it.
                using (var view = AppHost.Renderer.GetView(exportFile.FPreviewWidth,
                           exportFile.FPreviewHeight, viewDirection, exportFile.FPreviewTransparentBg,
                           backgroundColor, exportFile.FPreviewWatermark,
                           exportFile.FPreviewUseMachineBoundingBox))
                {
                    using (var fileStream = new FileStream(file, FileMode.Create))
                    {
                        view.Encode(SKEncodedImageFormat.Png, 100).SaveTo(fileStream);
                    }
                }
            }
            else if (exportFile.FTypeId == MachineExportFileType.TextFile)
            {
                // Templates in the entry's content can refer to fields of the machine, the print
                // profile and this job, which are the three items set below.
                var reportBuilder = new ReportBuilder(new[]
                {
                    typeof(Machine),
                    typeof(PrintProfile),
                    typeof(PrintJob)
                });
                reportBuilder.SetItem(SceneState.GetMachine());
                reportBuilder.SetItem(SceneState.GetPrintProfile());
                reportBuilder.SetItem(this);
                reportBuilder.SetText(ListUtil.ResolveText(exportFile.FFileContent));
                var text = reportBuilder.Build();
                var lineEnding = FileSystemHelper.GetLineEndingName(exportFile.FLineEnding);
                // The text is re-emitted line by line with the configured line ending after every
                // line, the last one included: "a\nb" becomes "a", ending, "b", ending.
                using (var stringReader = new StringReader(text))
                {
                    using (var streamWriter = new StreamWriter(file))
                    {
                        string line;
                        while ((line = stringReader.ReadLine()) != null)
                        {
                            streamWriter.Write(line);
                            streamWriter.Write(lineEnding);
                        }
                    }
                }
            }
            else if (exportFile.FTypeId == MachineExportFileType.SlicePartsLog)
            {
                // Logs the same parts used for the job record, plus the linked copies.
                var partsLog = new PartsLogWriter(parts, SceneState.GetSliceableLinkedCopies());
                partsLog.WriteReport(file);
            }
            else if (exportFile.FTypeId == MachineExportFileType.PartStls)
            {
                // Writes STLs into the export folder itself rather than to the entry's file name;
                // for this reason the encryption step excludes this type.
                new StlExporter(null, null, Path, SceneState.GetSettings().ExportStlSettings, false,
                    SceneState.GetSliceableParts(false), SceneState.GetSliceableLinkedCopies()).Run(true);
            }
            else if (exportFile.FTypeId == MachineExportFileType.SliceLog)
            {
                // Slice logs are written in the final loop, after all timing lines are collected;
                // continue also skips timing and progress for this entry.
                continue;
            }

            // Encrypts in place only when the entry asks for it, the machine has a non-empty key,
            // the type is not PartStls and the file actually exists.
            if (exportFile.FEncrypt &&
                !string.IsNullOrEmpty(SceneState.GetMachine().FileEncryptionKey) &&
                exportFile.FTypeId != MachineExportFileType.PartStls &&
                File.Exists(file))
            {
                // The plain bytes are read fully into memory and the file is deleted before the
                // encrypted bytes are written under the same name.
                var bytes = File.ReadAllBytes(file);
                File.Delete(file);
                var encrypted = Cipher.Encrypt(bytes, SceneState.GetMachine().FileEncryptionKey);
                File.WriteAllBytes(file, encrypted);
            }

            stopwatch.Stop();
            // One timing line per written file: its name, a table separator, then the elapsed
            // milliseconds.
            logLines.Add(exportFile.FFileName + EncodedStringTable.LookupString(-2032513939) +
                         stopwatch.ElapsedMilliseconds.ToString());
            fileIndex++;
        }

        stopwatch.Stop();
        // The machine's DLP G-code is written here only for formats other than CWS, which writes
        // its own G-code below.
        if (SceneState.GetMachine().GCodeExportForDlp &&
            SceneState.GetMachine().SliceFormatId != SliceFormat.CWS)
        {
            stopwatch.Restart();
            ProgressReporter.Report(fileIndex, SceneState.GetMachine().exportfiles.Count,
                LocalizedStrings.ResourceText1562() + EncodedStringTable.LookupString(-2032513250) +
                SceneState.GetMachine().GcodeFilename + EncodedStringTable.LookupString(-2032509569));
            // DLP/SLA machines build G-code from this job's slices; other machine types go through
            // GCodeWriter with the machine's start, layer and end templates.
            if (SceneState.GetMachine().Type == MachineType.DLPSLA)
            {
                var gcodePath = Path + FileSystemHelper.GetSeparator() + SceneState.GetMachine().GcodeFilename;
                new SlaGCodeExporter(null, null, gcodePath, Slices).Run(true);
                // Only for one particular WhiteLabel value, a build is started from the export
                // folder; its name is computed from the slicer's layer count, not from
                // Slices.Count.
                if (ColorPalette.GetDownloadFolder() == WhiteLabel.Axtra3d)
                {
                    var description = BuildJobName(SceneState.GetPrintProfile(), SceneState.GetMachine(),
                        SceneState.GetSlicer().GetLayerCount());
                    ProfileManager.StartBuild(Path, description);
                }
            }
            else
            {
                var gcodeWriter = new GCodeWriter(false);
                // A failed template check only adds an info message to the session; the G-code
                // file is still written afterwards.
                if (!gcodeWriter.ParseAndValidate(SceneState.GetMachine().GCodeStart,
                        SceneState.GetMachine().GCodeLayer, SceneState.GetMachine().GCodeEnd))
                {
                    ((SliceSession)(object)SceneState.GetActiveWorkspace()).AddInfo(
                        EncodedStringTable.LookupString(-2032468607) + LocalizedStrings.ResourceText031());
                }

                gcodeWriter.WriteGCodeFile(
                    Path + FileSystemHelper.GetSeparator() + SceneState.GetMachine().GcodeFilename,
                    sliceJob, SceneState.GetMachine(), SceneState.GetPrintProfile());
            }

            stopwatch.Stop();
            logLines.Add(SceneState.GetMachine().GcodeFilename + EncodedStringTable.LookupString(-2032513939) +
                         stopwatch.ElapsedMilliseconds.ToString());
        }

        // CWS exports get a build config XML, a manifest built from the job record and a G-code
        // file with a fixed name, all in the export folder.
        if (SceneState.GetMachine().SliceFormatId == SliceFormat.CWS)
        {
            stopwatch.Restart();
            ProgressReporter.Report(fileIndex, SceneState.GetMachine().exportfiles.Count,
                LocalizedStrings.ResourceText1562() + EncodedStringTable.LookupString(-2032468586));
            var sliceBuildConfig = new SliceBuildConfig(SceneState.GetPrintProfile(), SceneState.GetMachine());
            sliceBuildConfig.SaveToXml(Path + FileSystemHelper.GetSeparator());
            var cwManifest = new manifest(sliceJob);
            cwManifest.SaveToXml(Path + FileSystemHelper.GetSeparator());
            var gcodeWriter = new GCodeWriter(true);
            var gcodeFileName = EncodedStringTable.LookupString(-2032468506);
            if (!gcodeWriter.ParseAndValidate(SceneState.GetMachine().GCodeStart,
                    SceneState.GetMachine().GCodeLayer, SceneState.GetMachine().GCodeEnd))
            {
                ((SliceSession)(object)SceneState.GetActiveWorkspace()).AddInfo(
                    EncodedStringTable.LookupString(-2032468607) + LocalizedStrings.ResourceText031());
            }

            gcodeWriter.WriteGCodeFile(Path + FileSystemHelper.GetSeparator() + gcodeFileName,
                sliceJob, SceneState.GetMachine(), SceneState.GetPrintProfile(),
                new SliceBuildConfig(SceneState.GetPrintProfile(), SceneState.GetMachine()));
            stopwatch.Stop();
            logLines.Add(gcodeFileName + EncodedStringTable.LookupString(-2032513939) +
                         stopwatch.ElapsedMilliseconds.ToString());
        }
        else if (ColorPalette.GetDownloadFolder() == WhiteLabel.Rensalix ||
                 ColorPalette.GetDownloadFolder() == WhiteLabel.Sybelix ||
                 ColorPalette.GetDownloadFolder() == WhiteLabel.Ixvetix)
        {
            stopwatch.Restart();
            var reportWriter = new SliceReportWriter();
            var reportFile = Path + FileSystemHelper.GetSeparator() +
                             new DirectoryInfo(Path + FileSystemHelper.GetSeparator()).Name
                                 .Replace(EncodedStringTable.LookupString(-2032468533), string.Empty) +
                             EncodedStringTable.LookupString(-2032468520);
            // Any existing report is deleted before File.Create writes the new one.
            if (File.Exists(reportFile))
            {
                File.Delete(reportFile);
            }

            using (var stream = File.Create(reportFile))
            {
                reportWriter.WriteReport(stream, SceneState.GetPrintProfile(), SceneState.GetMachine(), sliceJob);
            }

            stopwatch.Stop();
            logLines.Add(reportFile + EncodedStringTable.LookupString(-2032513939) +
                         stopwatch.ElapsedMilliseconds.ToString());
        }
        else if (ColorPalette.GetDownloadFolder() == WhiteLabel.GaltaVio ||
                 ColorPalette.GetDownloadFolder() == default(WhiteLabel))
        {
            stopwatch.Restart();
            var selectedExtension = EncodedStringTable.LookupString(-2032468525);
            var extensions = new List<string> { selectedExtension };
            // Candidates are a table default plus each machine profile's custom value for one
            // variable, resolved, stripped of a table substring, lowercased and added only once.
            foreach (var printProfile in SceneState.GetMachine().printprofiles)
            {
                var customValue = printProfile.customvalues
                    .Where(value => value.PVVariableName != null)
                    .FirstOrDefault(value =>
                        value.PVVariableName.Equals(EncodedStringTable.LookupString(-2032468638)));
                if (customValue != null && !string.IsNullOrEmpty(customValue.PVValue))
                {
                    ListUtil.AddIfMissing(extensions,
                        ListUtil.ResolveText(customValue.PVValue)
                            .Replace(EncodedStringTable.LookupString(-2032509585), string.Empty)
                            .ToLower());
                }
            }

            // The active profile's value for the same variable overrides the default selection; it
            // is resolved but not lowercased or stripped.
            var selectedValue = SceneState.GetPrintProfile().customvalues
                .Where(value => value.PVVariableName != null)
                .FirstOrDefault(value =>
                    value.PVVariableName.Equals(EncodedStringTable.LookupString(-2032468638)));
            if (selectedValue != null && !string.IsNullOrEmpty(selectedValue.PVValue))
            {
                selectedExtension = ListUtil.ResolveText(selectedValue.PVValue);
            }

            // For example, with candidates x and y and y selected, files normalising to y get the
            // table extension and files normalising to x are deleted; other files are untouched.
            foreach (var path in Directory.GetFiles(Path))
            {
                var extension = System.IO.Path.GetExtension(path).ToLower()
                    .Replace(EncodedStringTable.LookupString(-2032509585), string.Empty);
                if (extensions.Contains(extension))
                {
                    if (extension.Equals(selectedExtension))
                    {
                        var target = System.IO.Path.ChangeExtension(path,
                            EncodedStringTable.LookupString(-2032468954));
                        File.Move(path, target);
                    }
                    else
                    {
                        File.Delete(path);
                    }
                }
            }

            stopwatch.Stop();
            // Logs only a table label and the elapsed time, with no file name.
            logLines.Add(EncodedStringTable.LookupString(-2032468935) + stopwatch.ElapsedMilliseconds.ToString());
        }
        else if (ColorPalette.GetDownloadFolder() == WhiteLabel.CalveDor ||
                 ColorPalette.GetDownloadFolder() == WhiteLabel.AlbeRio ||
                 ColorPalette.GetDownloadFolder() == WhiteLabel.CylaTec)
        {
            // For three more WhiteLabel values, the profile exporter writes to a fixed file name
            // in the export folder; no timing line is added.
            var buildFile = Path + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032468961);
            var profileExporter = new ProfileExporter();
            using (var stream = File.Create(buildFile))
            {
                profileExporter.WriteProfile(stream, SceneState.GetPrintProfile(), SceneState.GetMachine());
            }
        }

        // Second pass over the export list, now that logLines holds every timing line; only
        // SliceLog entries write anything here.
        foreach (var exportFile in SceneState.GetMachine().exportfiles)
        {
            if (exportFile.FFileName.Contains(EncodedStringTable.LookupString(-2032505361)))
            {
                var directoryName = System.IO.Path.GetDirectoryName(
                    Path + FileSystemHelper.GetSeparator() + exportFile.FFileName);
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
            }

            var logFile = Path + FileSystemHelper.GetSeparator() + exportFile.FFileName;
            if (exportFile.FTypeId == MachineExportFileType.SliceLog &&
                SceneState.GetActiveWorkspace() != null)
            {
                // The log goes through the session, which is given the collected lines first;
                // without an active SliceSession, no log is written.
                var session = (object)SceneState.GetActiveWorkspace() as SliceSession;
                if (session != null)
                {
                    session.SetLogLines(logLines);
                    session.WriteLog2(logFile);
                }
            }
        }
    }

    /// <summary>
    /// Writes the buffered streams back out by name; when the two lists differ in length, nothing
    /// is written at all.
    /// </summary>
    public virtual void WriteStreamsToFiles()
    {
        if (GetEntryNames().Count != GetStreams().Count)
        {
            return;
        }

        var index = 0;
        foreach (var memoryStream in GetStreams())
        {
            var target = Path + FileSystemHelper.GetSeparator() + GetEntryNames()[index];
            // Names that resolve outside the export folder are skipped, but the index still
            // advances so later names stay paired with their streams.
            if (!IsInsideExportFolder(target))
            {
                index++;
                continue;
            }

            using (var fileStream = new FileStream(target, FileMode.Create))
            {
                // Rewinds before copying, since ReadFile leaves streams at their end, and again
                // afterwards so the stream can be read again.
                memoryStream.Position = 0L;
                memoryStream.CopyTo(fileStream);
                memoryStream.Position = 0L;
            }

            index++;
        }
    }

    /// <summary>
    /// Resolves both paths to absolute form, so ".." segments are applied before comparing. For
    /// example, with root "/jobs/a/", the entry "../b.png" becomes "/jobs/b.png" and is rejected.
    /// </summary>
    private bool IsInsideExportFolder(string file)
    {
        // The trailing separator on the root keeps sibling folders such as "/jobs/ab" from
        // matching "/jobs/a". The comparison ignores case.
        var root = System.IO.Path.GetFullPath(Path + FileSystemHelper.GetSeparator());
        var fullPath = System.IO.Path.GetFullPath(file);
        return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    ///     Virtual method that can be overriden.
    /// </summary>
    public virtual void OnAfterExport()
    {
    }

    public string GetZipFilePath()
    {
        // The table string is removed from ZipExtension before it is appended, so the result is
        // the same whether or not the stored extension already contains it. The string is appended
        // to Path without a separator, so the archive sits beside the folder.
        return Path + EncodedStringTable.LookupString(-2032509585) +
               ZipExtension.Replace(EncodedStringTable.LookupString(-2032509585), string.Empty);
    }

    /// <summary>
    ///     Write the export files and zip the export folder if needed.
    /// </summary>
    public virtual void FinishExport()
    {
        // With an active slice session, the machine's side files are generated; otherwise the
        // buffered streams from LoadSlices are written back.
        if (SceneState.GetActiveWorkspace() != null && (object)SceneState.GetActiveWorkspace() is SliceSession)
        {
            WriteExportFiles();
        }
        else
        {
            WriteStreamsToFiles();
        }

        OnAfterExport();
        if (Zipped)
        {
            var zipFilePath = GetZipFilePath();
            // An old archive is deleted first, because FileMode.Create below must start from an
            // empty file.
            if (File.Exists(zipFilePath))
            {
                File.Delete(zipFilePath);
            }

            // Files are collected from all subfolders and sorted with VersionComparer, which fixes
            // the order of the archive entries.
            var files = Directory.GetFiles(Path, EncodedStringTable.LookupString(-2032511459),
                    SearchOption.AllDirectories).ToList()
                .OrderBy(file => file, new VersionComparer<string>(true))
                .ToArray();
            using (var fileStream = new FileStream(zipFilePath, FileMode.Create))
            {
                using (var zipArchive = new ZipArchive(fileStream, ZipArchiveMode.Create, false))
                {
                    for (var index = 0; index < files.Length; index++)
                    {
                        var rootDirectory = new DirectoryInfo(Path);
                        var fileDirectory = new DirectoryInfo(System.IO.Path.GetDirectoryName(files[index]));
                        var folder = string.Empty;
                        // Only one folder level is kept: a file in a subfolder gets that folder's
                        // name and the table string as a prefix, deeper nesting is flattened to
                        // the direct parent, and a subfolder named like the root gets no prefix.
                        if (!rootDirectory.Name.Equals(fileDirectory.Name))
                        {
                            folder = fileDirectory.Name + EncodedStringTable.LookupString(-2032513870);
                        }

                        var fileName = System.IO.Path.GetFileName(files[index]);
                        zipArchive.CreateEntryFromFile(files[index], folder + fileName);
                        ProgressReporter.Report(index, files.Length,
                            LocalizedStrings.LocalizedText325() + EncodedStringTable.LookupString(-2032513250) +
                            ZipExtension + EncodedStringTable.LookupString(-2032509569));
                    }
                }
            }

            // Deleting the folder is optional, and any failure is ignored, leaving the archive in
            // place.
            if (GetDeleteFolderAfterZip())
            {
                try
                {
                    Directory.Delete(Path, true);
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// The order is: prepare the folder, write every slice, then write side files and zip.
    /// </summary>
    public virtual void Export(Func<bool> isCancelled)
    {
        PrepareDirectory();
        for (var index = 0; index < Slices.Count; index++)
        {
            // Cancelling returns before FinishExport, so slices already written stay in the
            // folder, but no side files or archive are produced.
            if (isCancelled())
            {
                return;
            }

            WriteSlice(index);
            ProgressReporter.Report(index, Slices.Count,
                LocalizedStrings.ResourceText1562() + EncodedStringTable.LookupString(-2032509674) +
                LocalizedStrings.ResourceText312());
        }

        FinishExport();
    }

    /// <summary>
    /// Fills the machine's job-name template; the sequence of replacements below defines which
    /// placeholders it supports.
    /// </summary>
    public static string BuildJobName(PrintProfile profile, Machine machine, int sliceCount)
    {
        // For one WhiteLabel value with a non-empty base directory, a fixed table string is
        // returned and the template is ignored.
        if (ColorPalette.GetDownloadFolder() == WhiteLabel.DordaNor &&
            !string.IsNullOrEmpty(PrintSessionLoader.GetBaseDirectory()))
        {
            return EncodedStringTable.LookupString(-2032468887);
        }

        var jobName = machine.SliceJobName;
        // Each Replace swaps one table placeholder for a value; a placeholder absent from the
        // template is left alone.
        jobName = jobName.Replace(EncodedStringTable.LookupString(-2032468675), sliceCount.ToString());
        jobName = jobName.Replace(EncodedStringTable.LookupString(-2032468866), ListUtil.ResolveText(machine.Name));
        var layerThickness = profile.LayerThickness;
        jobName = jobName.Replace(EncodedStringTable.LookupString(-2032468231), layerThickness.ToString());
        // Pixel size is read from the scene's machine, not from the machine argument.
        var pixelSize = SceneState.GetMachine().GetPixelSizeMicrons();
        jobName = jobName.Replace(EncodedStringTable.LookupString(-2032468914),
            pixelSize.X.ToString(EncodedStringTable.LookupString(-2032468901)));
        var hardwareName = ConfigLoader.GetHardwareName();
        if (!string.IsNullOrEmpty(hardwareName))
        {
            jobName = jobName.Replace(EncodedStringTable.LookupString(-2032468820), hardwareName);
        }

        jobName = jobName.Replace(EncodedStringTable.LookupString(-2032468283),
            DateTime.Now.Date.ToString(EncodedStringTable.LookupString(-2032513498)));
        // Colons in the formatted time become dashes, so the result contains no colons.
        jobName = jobName.Replace(EncodedStringTable.LookupString(-2032468262),
            DateTime.Now.ToString(EncodedStringTable.LookupString(-2032468689)).Replace(':', '-'));
        var parts = SceneState.GetSliceableParts(true);
        // Only the first sliceable part's file name is used; with no parts, its placeholder stays
        // in the text.
        if (parts.Count() > 0)
        {
            jobName = jobName.Replace(EncodedStringTable.LookupString(-2032468727), parts.First().FileName);
        }

        // After the fixed placeholders are replaced, the report builder fills any remaining
        // template fields from the profile and the machine.
        var reportBuilder = new ReportBuilder(new[]
        {
            typeof(Machine),
            typeof(PrintProfile)
        });
        reportBuilder.SetItem(profile);
        reportBuilder.SetItem(machine);
        reportBuilder.SetTemplate(jobName);
        return reportBuilder.Build();
    }

    public string GetLayerPath(int layer, float height, int layerCount, string extension)
    {
        // Every format except CWS gets this table default; the height, layer count and extension
        // arguments do not affect the result.
        var path = EncodedStringTable.LookupString(-2032468808);
        if (SceneState.GetMachine().SliceFormatId == SliceFormat.CWS)
        {
            // For CWS, layers are numbered from 1 but frame names from 0: layer 1 gives frame 0,
            // formatted with the table format string.
            var frameIndex = layer - 1;
            path = EncodedStringTable.LookupString(-2032468813) +
                   frameIndex.ToString(EncodedStringTable.LookupString(-2032468332)) +
                   EncodedStringTable.LookupString(-2032513189);
        }

        return path;
    }

    /// <summary>
    /// Loads a saved job from Path, which is a zip archive when Zipped is set and a folder
    /// otherwise; the subclass decides per entry through TryParseEntry.
    /// </summary>
    public virtual void LoadSlices(Func<bool> isCancelled)
    {
        ProgressReporter.Report(0, 0, LocalizedStrings.LocalizedText1402());
        if (Zipped)
        {
            using (var zipArchive = ZipFile.OpenRead(Path))
            {
                var index = 0;
                foreach (var entry in zipArchive.Entries)
                {
                    if (isCancelled())
                    {
                        return;
                    }

                    ProgressReporter.Report(index, zipArchive.Entries.Count, LocalizedStrings.LocalizedText1402());
                    using (var stream = entry.Open())
                    {
                        // TryParseEntry gets the first chance at each entry; only entries it
                        // declines are passed to ReadFile.
                        if (!TryParseEntry(stream, entry.FullName))
                        {
                            ReadFile(stream, entry.FullName);
                        }
                    }

                    index++;
                }
            }

            // Cuts the extension and one more character from Path, so later folder-based calls use
            // the archive name without its extension; with a three-character ZipExtension, the
            // last four characters go.
            Path = Path.Substring(0, Path.Length - ZipExtension.Length - 1);
        }
        else
        {
            // Only the folder's top-level files are read; subfolders are ignored.
            var files = Directory.GetFiles(Path);
            for (var index = 0; index < files.Length; index++)
            {
                if (isCancelled())
                {
                    return;
                }

                using (var stream = new FileStream(files[index], FileMode.Open, FileAccess.Read))
                {
                    if (!TryParseEntry(stream, System.IO.Path.GetFileName(files[index])))
                    {
                        ReadFile(stream, System.IO.Path.GetFileName(files[index]));
                    }
                }

                ProgressReporter.Report(index, files.Length, LocalizedStrings.LocalizedText1402());
            }
        }

        // A cancelled load returns earlier and skips both OnLoaded and the LayerCount update.
        OnLoaded();
        LayerCount = Slices.Count;
    }

    /// <summary>
    /// Hook that runs after all entries are read and before LayerCount is taken from Slices.
    /// </summary>
    protected virtual void OnLoaded()
    {
    }

    public virtual void ReadFile(Stream stream, string name)
    {
        // For DLP/SLA and SLA machines, files with the table suffix are imported as G-code instead
        // of being buffered; the import's processing step runs on the UI thread.
        if (name.EndsWith(EncodedStringTable.LookupString(-2032468838)))
        {
            if (SceneState.GetMachine().Type == MachineType.DLPSLA ||
                SceneState.GetMachine().Type == MachineType.SLA)
            {
                var importer = new GCodeImporter((MessageCallback)null, (LogCallback)null, stream, name);
                importer.Start2(true);
                SelectionHelper.InvokeOnUiThread(() => importer.ProcessImports());
                return;
            }
        }

        // Any other entry is copied fully into memory, since the source stream is closed after
        // this call; the copy is left positioned at its end.
        var memoryStream = new MemoryStream();
        stream.CopyTo(memoryStream);
        // The stream and its name are appended together to keep the two lists index-aligned.
        GetStreams().Add(memoryStream);
        GetEntryNames().Add(name);
    }

    public virtual bool TryParseEntry(Stream stream, string name)
    {
        // The default claims nothing, so every entry is buffered by ReadFile unless a subclass
        // overrides this.
        return false;
    }

    protected void SetPathWithExtension(string path, string extension)
    {
        // The prefix is only added when the extension does not already contain it anywhere.
        if (!extension.Contains(EncodedStringTable.LookupString(-2032509585)))
        {
            extension = EncodedStringTable.LookupString(-2032509585) + extension;
        }

        // One trailing separator is removed so the extension is attached to the last name rather
        // than after the separator.
        if (path.Last() == FileSystemHelper.GetSeparator()[0])
        {
            path = path.Substring(0, path.Length - 1);
        }

        var fullPath = path + extension;
        Path = fullPath;
    }

    /// <summary>
    /// Returns a job for an existing folder, archive or single file, or null when no type matches.
    /// </summary>
    public static PrintJob OpenFile(string path, bool isFolder)
    {
        // Because && binds tighter than ||, a folder always takes the first branch; a path takes
        // it as a valid zip only when it ends in none of the five excluded suffixes.
        if (isFolder ||
            FileSystemHelper.IsValidZip(path) &&
            !path.EndsWith(EncodedStringTable.LookupString(-2032505022)) &&
            !path.EndsWith(EncodedStringTable.LookupString(-2032468753)) &&
            !path.EndsWith(EncodedStringTable.LookupString(-2032468766)) &&
            !path.EndsWith(EncodedStringTable.LookupString(-2032468746)) &&
            !path.EndsWith(EncodedStringTable.LookupString(-2032468790)))
        {
            var zipped = false;
            string zipExtension = null;
            var entryNames = new List<string>();
            var extensionCounts = new Dictionary<string, int>();
            if (FileSystemHelper.IsValidZip(path))
            {
                using (var zipArchive = ZipFile.OpenRead(path))
                {
                    foreach (var zipArchiveEntry in zipArchive.Entries)
                    {
                        // Archive entry separators are converted to the system separator so the
                        // extensions are read the same way as for folder paths.
                        entryNames.Add(zipArchiveEntry.FullName.Replace(
                            EncodedStringTable.LookupString(-2032513870), FileSystemHelper.GetSeparator()));
                    }
                }

                zipped = true;
                zipExtension = FileSystemHelper.GetLowerExtension(path);
            }
            else
            {
                entryNames.AddRange(Directory.GetFiles(path));
            }

            // Counts files per lowercase extension; the checks below only test for presence,
            // except the last one, which needs more than three files.
            foreach (var entryName in entryNames)
            {
                var extension = FileSystemHelper.GetLowerExtension(entryName);
                if (!extensionCounts.ContainsKey(extension))
                {
                    extensionCounts.Add(extension, 1);
                }
                else
                {
                    extensionCounts[extension]++;
                }
            }

            PrintJob printJob = null;
            // The archive's own extension is checked first and can select a type regardless of the
            // entries inside.
            if (!string.IsNullOrEmpty(zipExtension) &&
                zipExtension.Equals(EncodedStringTable.LookupString(-2032512281)))
            {
                printJob = new PrintDocument(path);
            }
            else if (!string.IsNullOrEmpty(zipExtension) &&
                     zipExtension.Equals(EncodedStringTable.LookupString(-2032468770)))
            {
                printJob = new PngImage(path);
            }
            else if (extensionCounts.ContainsKey(EncodedStringTable.LookupString(-2032512081)))
            {
                printJob = null;
            }
            else if (extensionCounts.ContainsKey(EncodedStringTable.LookupString(-2032512016)))
            {
                printJob = null;
            }
            else if (extensionCounts.ContainsKey(EncodedStringTable.LookupString(-2032512116)))
            {
                printJob = null;
            }
            else if (extensionCounts.ContainsKey(EncodedStringTable.LookupString(-2032468784)))
            {
                printJob = new InkjetPrintJob(path);
            }
            else if (extensionCounts.ContainsKey(EncodedStringTable.LookupString(-2032469206)) ||
                     extensionCounts.ContainsKey(EncodedStringTable.LookupString(-2032469187)))
            {
                printJob = new TiffSliceWriter(path);
            }
            else if (extensionCounts.ContainsKey(EncodedStringTable.LookupString(-2032512729)) &&
                     extensionCounts[EncodedStringTable.LookupString(-2032512729)] > 3)
            {
                printJob = new SliceImageExporter(path);
            }

            // Only archive-based jobs get zip settings; ZipExtension is the archive's lowercase
            // extension, which LoadSlices later trims from Path.
            if (zipped && printJob != null)
            {
                printJob.Zipped = true;
                printJob.ZipExtension = zipExtension;
            }

            return printJob;
        }

        var fileExtension = FileSystemHelper.GetLowerExtension(path);
        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032526287)))
        {
            // Single files with this extension are told apart by the second little-endian int32 of
            // the header; the first is read and discarded.
            var version = 0;
            using (var fileStream = new FileStream(path, FileMode.Open))
            {
                using (var binaryReader = new BinaryReader(fileStream))
                {
                    binaryReader.ReadInt32();
                    version = binaryReader.ReadInt32();
                }
            }

            // For example, a version of 3 selects CtbSdkFormat, while 1 or 2 selects CtbFormat.
            if (version > 2)
            {
                return new CtbSdkFormat(path);
            }

            return new CtbFormat(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032527860)))
        {
            return new PhzFormat(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032528536)))
        {
            return new CxdlpFormat(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032528659)))
        {
            return new CtbFile(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032528626)))
        {
            return new PrintJobFile(path);
        }

        // Each of these checks maps one or more extensions to a concrete type; the first match
        // wins.
        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032527761)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528172)))
        {
            return new LayerInfo2(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032527807)))
        {
            return new PhotonSFormat(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032528576)))
        {
            return new OsfFormat(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032527691)))
        {
            return new ResinFile(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032528709)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528830)))
        {
            return new GooFormat(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032527727)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032527675)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528019)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528067)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528036)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032527988)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032527876)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528450)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528489)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528437)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528835)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528338)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528378)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528285)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032469193)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528205)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528299)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528159)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032528878)))
        {
            return new PwFormat(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032528703)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032529124)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032529120)) ||
            fileExtension.Equals(EncodedStringTable.LookupString(-2032469239)))
        {
            return new AnycubicZipJob(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032529032)))
        {
            return new PwFormat(path);
        }

        if (fileExtension.Equals(EncodedStringTable.LookupString(-2032511821)))
        {
            return new WelbeTia3mfExporter(path);
        }

        // Unknown extensions give null, so callers must handle a missing job.
        return null;
    }

    /// <summary>
    /// Creates the writer for the machine's slice format; formats with no branch return null.
    /// </summary>
    public static PrintJob CreateForFormat(string path, Machine machine, PrintProfile profile, SKBitmap preview,
        int layerCount, float layerHeight)
    {
        PrintJob printJob = null;
        // A blank 1024×768 bitmap stands in when no preview is supplied, so every constructor
        // receives a bitmap.
        if (preview == null)
        {
            preview = new SKBitmap(1024, 768, false);
        }

        if (machine.SliceFormatId == SliceFormat.CTB)
        {
            printJob = new CtbFormat(2, path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.CXDLP ||
                 machine.SliceFormatId == SliceFormat.CXDLP_V3)
        {
            printJob = new CxdlpFormat(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.CXDLP_V4)
        {
            printJob = new CtbFile(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.CTBSdk)
        {
            printJob = new CtbSdkFormat(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == default(SliceFormat) ||
                 machine.SliceFormatId == SliceFormat.Png24 ||
                 machine.SliceFormatId == SliceFormat.Png32 ||
                 machine.SliceFormatId == SliceFormat.Png24_MonoScreenXDir)
        {
            printJob = new SliceImageExporter(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.PulseSlicer_RAV)
        {
            printJob = new PngImage(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.CWS)
        {
            printJob = new PrintDocument(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat._3wn)
        {
            printJob = new PrintJobFile(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.Photon ||
                 machine.SliceFormatId == SliceFormat.Photon_V2 ||
                 machine.SliceFormatId == SliceFormat.Cbddlp ||
                 machine.SliceFormatId == SliceFormat.Cbddlp_V2)
        {
            printJob = new LayerInfo2(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.PhotonS)
        {
            printJob = new PhotonSFormat(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.PWS)
        {
            printJob = new ResinFile(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.PW0 ||
                 machine.SliceFormatId == SliceFormat.PWMS ||
                 machine.SliceFormatId == SliceFormat.PWMO ||
                 machine.SliceFormatId == SliceFormat.PMSQ ||
                 machine.SliceFormatId == SliceFormat.PWMA ||
                 machine.SliceFormatId == SliceFormat.PWMB ||
                 machine.SliceFormatId == SliceFormat.PM3 ||
                 machine.SliceFormatId == SliceFormat.PM3M ||
                 machine.SliceFormatId == SliceFormat.PWU ||
                 machine.SliceFormatId == SliceFormat.DL2P ||
                 machine.SliceFormatId == SliceFormat.PM3R ||
                 machine.SliceFormatId == SliceFormat.PMX2 ||
                 machine.SliceFormatId == SliceFormat.PM3N ||
                 machine.SliceFormatId == SliceFormat.PM5 ||
                 machine.SliceFormatId == SliceFormat.PM5S ||
                 machine.SliceFormatId == SliceFormat.PX6S ||
                 machine.SliceFormatId == SliceFormat.PWMX ||
                 machine.SliceFormatId == SliceFormat.M5SP)
        {
            printJob = new PwFormat(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.PWSZ)
        {
            // This format and the next one differ only in the final boolean argument, false here
            // and true there.
            printJob = new AnycubicZipJob(path, machine, profile, preview, layerCount, layerHeight, false);
        }
        else if (machine.SliceFormatId == SliceFormat.PWSZ_Vector)
        {
            printJob = new AnycubicZipJob(path, machine, profile, preview, layerCount, layerHeight, true);
        }
        else if (machine.SliceFormatId == SliceFormat.PW0_Anycubic)
        {
            printJob = new PwFormat(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.PWS_Anycubic)
        {
            printJob = new ResinFile(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.PHZ_SonicMini)
        {
            printJob = new PhzFormat(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.Slc)
        {
            printJob = new SimpleGcodeJob(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.CLI)
        {
            printJob = new GcodeExporter(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.Svg)
        {
            printJob = new SvgLayerExporter(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.GCode_SLA)
        {
            printJob = new GcodeJob(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.Tiff1 ||
                 machine.SliceFormatId == SliceFormat.Tiff1_Reversed ||
                 machine.SliceFormatId == SliceFormat.Tiff8 ||
                 machine.SliceFormatId == SliceFormat.Tiff8_Reversed)
        {
            printJob = new TiffSliceWriter(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.Bmp1 ||
                 machine.SliceFormatId == SliceFormat.Bmp1_Reversed)
        {
            printJob = new BmpSliceWriter(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.CHF)
        {
            printJob = new InkjetPrintJob(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.OSF)
        {
            printJob = new OsfFormat(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.GOO ||
                 machine.SliceFormatId == SliceFormat.PRZ)
        {
            printJob = new GooFormat(path, machine, profile, preview, layerCount, layerHeight);
        }
        else if (machine.SliceFormatId == SliceFormat.Welbetia_3MF)
        {
            printJob = new WelbeTia3mfExporter(path, machine, profile, preview, layerCount, layerHeight);
        }

        return printJob;
    }

    /// <summary>
    /// Disposes the preview bitmaps and empties the list, so a second call finds nothing to
    /// dispose.
    /// </summary>
    public void Dispose()
    {
        foreach (var skBitmap in GetPreviewBitmaps())
        {
            skBitmap.Dispose();
        }

        GetPreviewBitmaps().Clear();
    }
}
