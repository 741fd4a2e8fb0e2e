/*
 * Holds one sliced print job and turns it into files: output path, archive settings, orientation
 * flips, the layer list, and in-memory layer images and previews. Subclasses supply
 * format-specific work through the abstract members. SliceLayers clears the folder, calls
 * RenderLayer for each layer, then ExportAndArchive writes either the machine's configured job
 * files (ExportJobFiles) or the stored layer streams (SaveLayerStreams), runs OnBeforeArchive and
 * optionally zips the folder. For reading, CreateFromFile picks a subclass from a path,
 * ImportFiles feeds each entry to TryImportFile or AddFile, and CreateForFormat picks a subclass
 * from a machine's SliceFormatId.
 */
using FCore;
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;
using FCore.slicer;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;

[Localized("PrintJob")]
public abstract partial class DataOptions : IDisposable, IItemProvider
{
    /// <summary>
    /// Job identifier; the filename constructor assigns a fresh Guid, so each instance gets a
    /// distinct id unless SetJobId replaces it.
    /// </summary>
    private Guid id;
    /// <summary>
    /// Backing value for IsActive and SetActive; it starts true and the filename constructor sets
    /// it true again.
    /// </summary>
    private bool switchTopBottomLayersPrintOrder = true;
    /// <summary>
    /// Read by IsLoadedFlag and written by SetLoadedFlag; both constructors leave it false, since
    /// the machine constructor chains to the filename one.
    /// </summary>
    private bool loadedFlag;
    private bool visibleFlag;
    private bool flipX;
    private bool flipY;
    /// <summary>
    /// Backing value for IsDirtyFlag and SetDirtyFlag; in this class only SetDirtyFlag writes it.
    /// </summary>
    private bool bottomDrawn;
    /// <summary>
    /// Read in ExportAndArchive after zipping: when true, the whole output folder is deleted once
    /// the archive is written.
    /// </summary>
    private bool deleteFolderAfterZip;
    private SKColor color = SKColors.White;
    /// <summary>
    /// Layer list; its Count drives the render loop in SliceLayers, the per-layer metadata in
    /// ExportJobFiles and SliceCount after an import.
    /// </summary>
    private List<Layer> slices = new List<Layer>();
    /// <summary>
    /// Output folder when exporting, or the source archive or folder when importing;
    /// GetArchivePath, SetPath and ImportFiles derive or rewrite it.
    /// </summary>
    private string path;
    /// <summary>
    /// Archive extension, with or without a leading dot; GetArchivePath and ImportFiles strip dots,
    /// so ".cws" and "cws" give the same result there.
    /// </summary>
    private string zipExtension;
    private bool zipped;
    private string sliceJobName;
    /// <summary>
    /// Exposed through GetSliceFileName and SetSliceFileName; the machine constructor fills it from
    /// the machine's SliceFileName.
    /// </summary>
    private string gcodeLayer;
    private string name;
    /// <summary>
    /// Encoded layer files held in memory; entry i pairs with mStreamNames[i], and AddFile appends
    /// to both lists together so they stay aligned.
    /// </summary>
    private List<MemoryStream> mStreams = new List<MemoryStream>();
    private List<string> mStreamNames = new List<string>();
    private List<MachineExportFile> jobFiles = new List<MachineExportFile>();
    /// <summary>Steps run on each layer image before it is written (set by the slice job).</summary>
    public List<ExportAddon> Addons = new List<ExportAddon>();
    /// <summary>
    /// Preview bitmaps returned by GetPreviewBitmaps, GetPreviews and GetPreviewList; Dispose
    /// disposes each one and empties the list.
    /// </summary>
    private List<SKBitmap> slices_tiff = new List<SKBitmap>();
    /// <summary>
    /// Build area size, set from the machine's SizeX and SizeY by the machine constructor and read
    /// through GetSize.
    /// </summary>
    private Vector2 Volume;

    public LayerViewOptions ViewOptions;

    [Browsable(false)]
    public List<LayerRenderer> LayerRenderers = new List<LayerRenderer>();

    public abstract void ApplyLayers(List<Layer> layers);

    public abstract void RunHandlers(List<HandlerBase> handlers, List<LayerSetting> settings, bool value, Func<bool> cancel);

    /// <summary>
    /// Called by SliceLayers once for each index from 0 to Slices.Count - 1, in order, after the
    /// output folder has been prepared.
    /// </summary>
    protected abstract void RenderLayer(int index);

    public abstract string GetSliceFormatName();

    public abstract void SetLayerIndex(uint index);

    public abstract bool IsLayerSet(uint index);

    public abstract void SetLayerSize(uint index, Vector2 size);

    public abstract void Prepare();

    public abstract void SetSliceCount(int count);

    public abstract SliceMetrics GetSliceMetrics();

    public abstract void ReleaseResources();

    [ReadOnly(true)]
    [LocalizedCategory("General")]
    [SettingKey("LayerCount")]
    [NamePrefix("SliceCount")]
    public int SliceCount { get; set; }

    [Browsable(false)]
    [NamePrefix("Parts")]
    public List<RenderContext> Parts { get; set; } = new List<RenderContext>();

    [Browsable(false)]
    [NamePrefix("LinkedCopies")]
    public List<FLinkedCopy> LinkedCopies { get; set; } = new List<FLinkedCopy>();

    [Browsable(false)]
    [NamePrefix("Slices")]
    public List<Layer> Slices
    {
        // The setter swaps the list reference, so a list obtained earlier no longer reflects this
        // job after a set.
        get { return slices; }
        set { slices = value; }
    }

    [NamePrefix("Path")]
    [LocalizedCategory("File")]
    [SettingKey("Path")]
    public string Path { get => path; set => path = value; }

    [NamePrefix("ZipExtension")]
    [LocalizedCategory("File")]
    [SettingKey("ZipExtension")]
    public string ZipExtension { get => zipExtension; set => zipExtension = value; }

    [NamePrefix("Zipped")]
    [LocalizedCategory("File")]
    [SettingKey("Zipped")]
    public bool Zipped { get => zipped; set => zipped = value; }

    [LocalizedCategory("General")]
    [SettingKey("Color")]
    public SKColor Color { get => color; set => color = value; }

    [LocalizedCategory("DisplayMode")]
    [SettingKey("FlipInXDirection")]
    public bool FlipInXDirection { get => flipX; set => flipX = value; }

    [LocalizedCategory("DisplayMode")]
    [SettingKey("FlipInYDirection")]
    public bool FlipInYDirection { get => flipY; set => flipY = value; }

    public bool GetDeleteFolderAfterZip()
    {
        return this.deleteFolderAfterZip;
    }

    public void SetSliceFileName(string value)
    {
        gcodeLayer = value;
    }

    public void SetDeleteFolderAfterZip(bool deleteFolderAfterZip)
    {
        this.deleteFolderAfterZip = deleteFolderAfterZip;
    }

    public string GetSliceFileName()
    {
        return gcodeLayer;
    }

    private string getSliceJobName()
    {
        return sliceJobName;
    }

    private void setSliceJobName(string value)
    {
        sliceJobName = value;
    }

    private string getNameJobName()
    {
        return name;
    }

    private void setNameJobName(string value)
    {
        name = value;
    }

    /// <summary>
    /// Returns the live list, not a copy; AddFile appends to it and SaveLayerStreams reads it
    /// directly.
    /// </summary>
    public List<MemoryStream> GetLayerImages()
    {
        return mStreams;
    }

    public void SetLayerImages(List<MemoryStream> value)
    {
        // Replacing the images without a names list of equal length makes SaveLayerStreams write
        // nothing, because it checks that both counts match.
        mStreams = value;
    }

    public List<string> GetLayerNames()
    {
        return mStreamNames;
    }

    public void SetLayerNames(List<string> value)
    {
        mStreamNames = value;
    }

    public List<MachineExportFile> GetExportFiles()
    {
        return jobFiles;
    }

    public void SetExportFiles(List<MachineExportFile> value)
    {
        jobFiles = value;
    }

    public List<SKBitmap> GetPreviewBitmaps()
    {
        return slices_tiff;
    }

    /// <summary>The preview images, under the names the file formats use.</summary>
    public List<SKBitmap> GetPreviews() => GetPreviewBitmaps();

    /// <summary>
    /// Same list object as GetPreviewBitmaps and GetPreviews, so changes made through any of them
    /// are shared.
    /// </summary>
    public List<SKBitmap> GetPreviewList() => GetPreviewBitmaps();

    public void SetPreviewBitmaps(List<SKBitmap> value)
    {
        slices_tiff = value;
    }

    public Vector2 GetSize()
    {
        return Volume;
    }

    public void SetSize(Vector2 value)
    {
        Volume = value;
    }

    public bool IsDirtyFlag()
    {
        return bottomDrawn;
    }

    public void SetDirtyFlag(bool value)
    {
        bottomDrawn = value;
    }

    /// <summary>
    /// Chains to the filename constructor first, so the id, flags and selected-machine flips are
    /// set before this body copies size, flips, job names and archive settings from m, replacing
    /// those flips.
    /// </summary>
    public DataOptions(Machine m, string d) : this(d)
    {
        this.SetSize(new Vector2(m.SizeX, m.SizeY));
        this.flipY = m.FlipY;
        this.flipX = m.FlipX;
        this.setSliceJobName(m.SliceJobName);
        this.SetSliceFileName(m.SliceFileName);
        this.setNameJobName(m.Name);
        this.zipped = m.Zip;
        this.zipExtension = m.ZipExtension;
        this.SetDeleteFolderAfterZip(m.DeleteFolderAfterZip);
    }

    /// <summary>
    /// When no machine is selected the flips keep their default false; otherwise they copy the
    /// selected machine's settings.
    /// </summary>
    public DataOptions(string filename)
    {
        this.Path = filename;
        this.SetActive(true);
        this.SetJobId(Guid.NewGuid());
        this.SetLoadedFlag(false);
        this.SetVisibleFlag(false);

        if (AppSettings.GetSelectedMachine() != null)
        {
            this.flipY = AppSettings.GetSelectedMachine().FlipY;
            this.flipX = AppSettings.GetSelectedMachine().FlipX;
        }
    }

    public Guid GetJobId()
    {
        return id;
    }

    public void SetJobId(Guid value)
    {
        id = value;
    }

    public bool IsActive()
    {
        return this.switchTopBottomLayersPrintOrder;
    }

    public void SetActive(bool value)
    {
        this.switchTopBottomLayersPrintOrder = value;
    }

    public bool IsLoadedFlag()
    {
        return this.loadedFlag;
    }

    public void SetLoadedFlag(bool value)
    {
        this.loadedFlag = value;
    }

    public bool IsVisibleFlag()
    {
        return this.visibleFlag;
    }

    public void SetVisibleFlag(bool value)
    {
        this.visibleFlag = value;
    }

    /// <summary>
    /// Builds the template variables this job offers: a name taken from the last non-empty segment
    /// of Path, and a total volume read from AppSettings rather than from this job. With a null or
    /// empty Path the name value stays an empty string.
    /// </summary>
    public List<ListElement> GetVariables()
    {
        List<ListElement> variables = new List<ListElement>();
        TextItem nameItem = new TextItem(ResourceStrings.GetString(1582537860), string.Empty);
        if (!string.IsNullOrEmpty(Path))
        {
            // RemoveEmptyEntries drops the empty piece a trailing separator would leave, so a Path
            // ending in a separator still yields its last folder name.
            string[] pathParts = Path.Split(FileUtils.GetDirectorySeparator(), StringSplitOptions.RemoveEmptyEntries);
            if (pathParts.Length != 0)
            {
                nameItem.SetValue(pathParts[pathParts.Length - 1]);
            }
        }
        variables.Add(nameItem);
        variables.Add(new FloatItem(ResourceStrings.GetString(1582521065), AppSettings.GetTotalVolume()));
        return variables;
    }

    /// <summary>
    /// Static sample values for the same two variables, in the reverse order, callable without an
    /// instance.
    /// </summary>
    public static List<ListElement> GetExtraVariablesForType()
    {
        return new List<ListElement>()
        {
            new FloatItem(ResourceStrings.GetString(1582521065), 1f),
            new TextItem(ResourceStrings.GetString(1582537860), ResourceStrings.GetString(1582537914))
        };
    }

    /// <summary>
    /// Comprueba si podemos trabajar con los archivos.
    /// </summary>
    /// <returns></returns>
    public virtual bool CreateOutputFolder()
    {
        // Each step can stop the export: a false result from clearing the folder or, for zipped
        // jobs, from deleting the existing archive returns false before anything is created.
        if (!FileUtils.ClearDirectoryIfConfirmed(Path))
        {
            return false;
        }
        if (Zipped && !FileUtils.DeleteFileIfConfirmed(this.GetArchivePath()))
        {
            return false;
        }
        try
        {
            // CreateDirectory does nothing if the folder already exists; a failure is shown to the
            // user with the path and turned into a false result.
            Directory.CreateDirectory(Path);
        }
        catch (Exception p)
        {
            AppHost.GetInstance().ShowError(p, ResourceStrings2.ExceptionDirectoryCannotCreate() + ResourceStrings.GetString(1582503551), this.Path);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Inicializamos el archivo a exportar.
    /// </summary>
    public virtual void PrepareOutputFolder()
    {
        // Unlike CreateOutputFolder, this clears an existing folder without a confirmation step
        // and returns nothing; SliceLayers calls it before rendering.
        if (Directory.Exists(this.Path))
        {
            FileUtils.ClearDirectory(this.Path);
        }
        else
        {
            Directory.CreateDirectory(this.Path);
        }
    }

    /// <summary>
    /// Writes every file the selected machine lists in exportfiles into Path, then format- or
    /// label-specific extras, and last the slice logs. A SliceJob metadata object is built first
    /// because the job XML, job JSON and G-code writers read it. Each export's elapsed milliseconds
    /// are collected in mTimes so the slice log written at the end can include them.
    /// </summary>
    protected virtual void ExportJobFiles()
    {
        float layerHeight = new float();
        List<RenderContext> slicedModels = AppSettings.GetSlicedModels(true);
        // The bounding box over the sliced models supplies the X, Y and Z dimensions written
        // below.
        BoundingBox box = new BoundingBox(slicedModels, true);
        FCore.slicer.SliceJob PartsData = new FCore.slicer.SliceJob(SceneState.GetSliceableParts(true), AppSettings.GetSlicedCopies());

        PartsData.Description = ResolveJobName(AppSettings.GetPrintProfile(), AppSettings.GetSelectedMachine(), Slices.Count);
        // Sums GetTotalSize over the active loaded models and divides by 1000, labelled ml: a
        // total of 2500 gives 2.5.
        PartsData.Volume = AppSettings.LoadedModels.Where(x => x.Active).Sum(x => x.GetTotalSize()) / 1000f;
        PartsData.VolumeUnit = "ml";
        PartsData.DimensionUnit = "mm";
        PartsData.DimensionX = box.Size().Width;
        PartsData.DimensionY = box.Size().Depth;
        PartsData.DimensionZ = box.Size().Height;
        PartsData.AmountOfSlices = this.Slices.Count;
        // The preview names in the metadata are fixed strings, independent of the names the
        // PreviewPng entries use.
        PartsData.PreviewImage = "preview.png";
        PartsData.PreviewImage2 = "preview2.png";
        // The first LightMask entry's file name becomes the spatial filter; with none configured
        // it is an empty string.
        if (AppSettings.GetSelectedMachine().exportfiles.Count(x => x.FTypeId == MachineExportFileType.LightMask) > 0)
        {
            PartsData.SpatialFilter = AppSettings.GetSelectedMachine().exportfiles.First(x => x.FTypeId == MachineExportFileType.LightMask).FFileName;
        }
        else
        {
            PartsData.SpatialFilter = string.Empty;
        }
        PartsData.Machine = AppSettings.GetSelectedMachine().Name;
        PartsData.Slices = new List<FCore.slicer.Slice>();
        // One Slice entry per layer, in layer order, named by the layer's GetDefaultFilename.
        for (int cont = 0; cont < this.Slices.Count; cont++)
        {
            FCore.slicer.Slice parts = new FCore.slicer.Slice() { filename = Slices[cont].GetDefaultFilename() };
            layerHeight = Slices[cont].ThicknessMicrons;
            // Thickness in microns printed with two decimals, so 50 becomes "50.00".
            parts.layerheight = layerHeight.ToString("0.00");

            // With the adaptive slicer, the engine's per-layer profile thickness replaces that
            // value for every index the engine's layer count covers.
            if (AppSettings.GetSliceEngine() is AdaptiveLayerSlicer)
            {
                if (AppSettings.GetSliceEngine().GetLayerCount() > cont)
                {
                    int adaptiveHeight = (int)AppSettings.GetSliceEngine().GetProfile(cont).Thickness;
                    parts.layerheight = adaptiveHeight.ToString("0.00");
                }
            }

            if (Slices[cont] is RasterLayer)
            {
                // Only raster layers carry an exposed area; other layer types leave
                // white_pixel_count at its default.
                parts.white_pixel_count = ((RasterLayer)Slices[cont]).ExposedArea;
            }

            PartsData.Slices.Add(parts);
        }

        int cont2 = 0;
        var TimeToComplete = new System.Diagnostics.Stopwatch();
        List<string> mTimes = new List<string>();
        // Files are written in the order the machine lists them; cont2 counts finished entries for
        // the progress report.
        foreach (MachineExportFile exportfile in AppSettings.GetSelectedMachine().exportfiles)
        {
            TimeToComplete.Restart();
            // An entry name containing a directory separator gets its subfolder under Path created
            // first, so the file can be written there.
            if (exportfile.FFileName.Contains(System.IO.Path.DirectorySeparatorChar))
            {
                string p = System.IO.Path.GetDirectoryName(this.Path + FileUtils.GetDirectorySeparator() + exportfile.FFileName);
                if (!(Directory.Exists(p)))
                {
                    Directory.CreateDirectory(p);
                }
            }

            string r = Path + FileUtils.GetDirectorySeparator() + exportfile.FFileName;

            ProgressReporter.Log(cont2, AppSettings.GetSelectedMachine().exportfiles.Count, ResourceStrings2.Exporting() + " " + exportfile.FFileName + ResourceStrings.GetString(1582499342));
            // Each entry type maps to one writer; a type with no branch writes nothing, but the
            // encryption and timing steps below still run for it.
            if (exportfile.FTypeId == MachineExportFileType.JobXml)
            {
                PartsData.writeFile(r);
            }
            else if (exportfile.FTypeId == MachineExportFileType.LightMask)
            {
                // The light mask is copied only when the machine's custom path exists; otherwise
                // no file appears and the encryption step finds nothing to encrypt.
                if (File.Exists(AppSettings.GetSelectedMachine().LightMaskCustomPath))
                {
                    File.Copy(AppSettings.GetSelectedMachine().LightMaskCustomPath, r);
                }
            }
            else if (exportfile.FTypeId == MachineExportFileType.MachineAndPrintProfileXml)
            {
                AppSettings.GetPrintProfile().SaveToFile(r);
            }
            else if (exportfile.FTypeId == MachineExportFileType.MachineXml)
            {
                AppSettings.GetSelectedMachine().ExportToFile(r);
            }
            else if (exportfile.FTypeId == MachineExportFileType.MachineJson)
            {
                MachineImporter.LoadSettingsSection(r, AppSettings.GetSelectedMachine());
            }
            else if (exportfile.FTypeId == MachineExportFileType.PrintProfileJson)
            {
                PrintProfileRights.GetProfileFlag(r, AppSettings.GetPrintProfile());
            }
            else if (exportfile.FTypeId == MachineExportFileType.JobJson)
            {
                PropertyAccess.WriteToJsonFile<FCore.slicer.SliceJob>(PartsData, r, true);
            }
            else if (exportfile.FTypeId == MachineExportFileType.PreviewPng)
            {
                // Background colour is parsed from the entry's text setting; width, height,
                // transparency and watermark also come from the entry.
                SKColor color = BitmapHelpers.ParseColor(exportfile.FPreviewBgColor);

                using (var render = CommandRegistry.Renderer.RenderObjects(exportfile.FPreviewWidth, exportfile.FPreviewHeight, exportfile.FPreviewTransparentBg, color, exportfile.FPreviewWatermark, null))
                using (var stream = new FileStream(r, FileMode.Create))
                {
                    render.Encode(SKEncodedImageFormat.Png, 100).SaveTo(stream);
                }
            }
            else if (exportfile.FTypeId == MachineExportFileType.TopViewWithNames)
            {
                using (var render = CommandRegistry.Renderer.RenderFullView())
                using (var stream = new FileStream(r, FileMode.Create))
                {
                    render.Encode(SKEncodedImageFormat.Png, 100).SaveTo(stream);
                }
            }
            else if (exportfile.FTypeId == MachineExportFileType.TopView ||
                    exportfile.FTypeId == MachineExportFileType.BottomView ||
                    exportfile.FTypeId == MachineExportFileType.LeftView ||
                    exportfile.FTypeId == MachineExportFileType.RightView ||
                    exportfile.FTypeId == MachineExportFileType.BackView ||
                    exportfile.FTypeId == MachineExportFileType.FrontView)
            {
                SKColor color = BitmapHelpers.ParseColor(exportfile.FPreviewBgColor);
                // Top is the default, so a TopView entry needs no branch of its own.
                ShadingMode viewType = ShadingMode.Top;
                if(exportfile.FTypeId == MachineExportFileType.BottomView)
                {
                    viewType = ShadingMode.Bottom;
                }else if (exportfile.FTypeId == MachineExportFileType.LeftView)
                {
                    viewType = ShadingMode.Left;
                }
                else if (exportfile.FTypeId == MachineExportFileType.RightView)
                {
                    viewType = ShadingMode.Right;
                }
                else if (exportfile.FTypeId == MachineExportFileType.FrontView)
                {
                    viewType = ShadingMode.Front;
                }
                else if (exportfile.FTypeId == MachineExportFileType.BackView)
                {
                    viewType = ShadingMode.Back;
                }
                using (var render = CommandRegistry.Renderer.RenderViewport(exportfile.FPreviewWidth, exportfile.FPreviewHeight, viewType, exportfile.FPreviewTransparentBg, color, exportfile.FPreviewWatermark, exportfile.FPreviewUseMachineBoundingBox))
                using (var stream = new FileStream(r, FileMode.Create))
                {
                    render.Encode(SKEncodedImageFormat.Png, 100).SaveTo(stream);
                }
            }
            else if (exportfile.FTypeId == MachineExportFileType.TextFile)
            {
                //Traducimos las etiquetas personalizadas.
                TemplateRenderer tagProcessor = new TemplateRenderer(new Type[] { typeof(Machine), typeof(PrintProfile), typeof(DataOptions) });
                tagProcessor.AddItemProvider(AppSettings.GetSelectedMachine());
                tagProcessor.AddItemProvider(AppSettings.GetPrintProfile());
                tagProcessor.AddItemProvider(this);
                tagProcessor.RenderTemplate(GeometryExtensions.ToStringOrEmpty(exportfile.FFileContent));

                String translateVariables = tagProcessor.GetOutput();

                // Every line, the last included, is written with the chosen ending E, so "a\nb"
                // becomes a, E, b, E.
                String lineEnd = FileUtils.GetEndOfLineName(exportfile.FLineEnding);
                using (var sr = new StringReader(translateVariables))
                using (StreamWriter w = new StreamWriter(r))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        w.Write(line);
                        w.Write(lineEnd);
                    }
                }
            }
            else if (exportfile.FTypeId == MachineExportFileType.SlicePartsLog)
            {
                PartsLogWriter slicePartsLog = new PartsLogWriter(SceneState.GetSliceableParts(true), AppSettings.GetSlicedCopies());
                slicePartsLog.WriteReport(r);
            }
            else if (exportfile.FTypeId == MachineExportFileType.PartStls)
            {
                // The STL exporter is given Path and started with StartTimer(true); the encryption
                // step below always skips this entry type.
                var curExport = new StlExporter2(null, null, this.Path, AppSettings.GetSettings().ExportStlSettings, false, AppSettings.GetSlicedModels(false), AppSettings.GetSlicedCopies());
                curExport.StartTimer(true);
            }
            else if (exportfile.FTypeId == MachineExportFileType.SliceLog)
            {
                //Ya que los import json metadata se crean mucho después que esto se ejecuta, nada más WriteLayer que invocar a cada clase para
                //crear su metadata y no la sobreescribirá, además, necesitamos que se ajusten todos los parámetros tras finalizar el export.
                continue;
            }

            // Encryption rewrites the file in place: read, delete, then write the encrypted bytes
            // using the machine's key. It needs a non-empty key, an entry that is not PartStls,
            // and an existing file. SliceLog entries never get here because of the continue above,
            // so they add no timing line and do not advance cont2.
            if (exportfile.FEncrypt)
            {
                if (!string.IsNullOrEmpty(AppSettings.GetSelectedMachine().FileEncryptionKey))
                {
                    if ((exportfile.FTypeId != MachineExportFileType.PartStls) && (File.Exists(r)))
                    {
                        Byte[] filenameContent = File.ReadAllBytes(r);
                        File.Delete(r);

                        Byte[] encryptContent = Crypto.EncryptWithPassphrase(filenameContent, AppSettings.GetSelectedMachine().FileEncryptionKey);

                        File.WriteAllBytes(r, encryptContent);
                    }
                }
            }

            TimeToComplete.Stop();
            // Each timing line is the entry's file name, a colon and the milliseconds, for example
            // "job.xml: 12".
            mTimes.Add(exportfile.FFileName + ": " + TimeToComplete.ElapsedMilliseconds);
            cont2++;
        }
        TimeToComplete.Stop();

        // This G-code step runs only when the machine asks for it and the format is not CWS, which
        // writes its own G-code further down.
        if (AppSettings.GetSelectedMachine().GCodeExportForDlp)
        {
            if (AppSettings.GetSelectedMachine().SliceFormatId != SliceFormat.CWS)
            {
                TimeToComplete.Restart();
                ProgressReporter.Log(cont2, AppSettings.GetSelectedMachine().exportfiles.Count, ResourceStrings2.Exporting() + " " + AppSettings.GetSelectedMachine().GcodeFilename + ResourceStrings.GetString(1582499342));

                if (AppSettings.GetSelectedMachine().Type == MachineType.DLPSLA)
                {
                    // SLA G-code goes to the machine's GcodeFilename in Path and is built from the
                    // layer list; one white label then also runs SdkHost.RunBuild on the folder
                    // with the resolved job name.
                    var _path = this.Path + FileUtils.GetDirectorySeparator() + AppSettings.GetSelectedMachine().GcodeFilename;
                    var curExportGCode = new SlaGCodeExporter(null, null, _path, ToBuildLayers(Slices));
                    curExportGCode.StartTimer(true);

                    if (ThemeConfig.GetWhiteLabel() == WhiteLabel.Axtra3d)
                    {
                        String sJobName = ResolveJobName(AppSettings.GetPrintProfile(), AppSettings.GetSelectedMachine(), AppSettings.GetSliceEngine().GetLayerCount());
                        SdkHost.RunBuild(this.Path, sJobName);
                    }
                }
                else
                {
                    var gcodeBaseMachine = new SliceWriter(false);
                    // If SplitSections returns false for the machine's start, layer and end
                    // G-code, a message goes to the active view, which the cast requires to be a
                    // SliceJob2; the export continues.
                    if (!gcodeBaseMachine.SplitSections(AppSettings.GetSelectedMachine().GCodeStart, AppSettings.GetSelectedMachine().GCodeLayer, AppSettings.GetSelectedMachine().GCodeEnd))
                    {
                        ((SliceJob2)AppSettings.GetActiveView()).Print(ResourceStrings.GetString(1582538105) + ResourceStrings2.GcodeTypical());
                    }
                    gcodeBaseMachine.ExportGCodeLayers(this.Path + FileUtils.GetDirectorySeparator() + AppSettings.GetSelectedMachine().GcodeFilename, PartsData, AppSettings.GetSelectedMachine(), AppSettings.GetPrintProfile());
                }
                TimeToComplete.Stop();
                mTimes.Add(AppSettings.GetSelectedMachine().GcodeFilename + ": " + TimeToComplete.ElapsedMilliseconds);
            }
        }

        var TimeToComplete2 = new System.Diagnostics.Stopwatch();
        // At most one of the following four branches runs: the CWS format first, then three groups
        // of white labels.
        if (AppSettings.GetSelectedMachine().SliceFormatId == SliceFormat.CWS)
        {
            TimeToComplete2.Restart();
            ProgressReporter.Log(cont2, AppSettings.GetSelectedMachine().exportfiles.Count, ResourceStrings2.Exporting() + " manifest.xml");

            var sliceBuildConfig = new FCore.slicer.creationworkshop.SliceBuildConfig(AppSettings.GetPrintProfile(), AppSettings.GetSelectedMachine());
            // The CWS build config and manifest are saved into Path, and the G-code goes to a
            // fixed file name there, written with a second SliceBuildConfig.
            sliceBuildConfig.SaveToXml(this.Path + FileUtils.GetDirectorySeparator());

            var gcodeCwsManifest = new FCore.slicer.creationworkshop.manifest(PartsData);
            gcodeCwsManifest.SaveToXml(this.Path + FileUtils.GetDirectorySeparator());

            var gcodeBaseMachine = new SliceWriter(true);
            var name = "creationworkshop.gcode";
            if (!gcodeBaseMachine.SplitSections(AppSettings.GetSelectedMachine().GCodeStart, AppSettings.GetSelectedMachine().GCodeLayer, AppSettings.GetSelectedMachine().GCodeEnd))
            {
                ((SliceJob2)AppSettings.GetActiveView()).Print(ResourceStrings.GetString(1582538105) + ResourceStrings2.GcodeTypical());
            }
            gcodeBaseMachine.ExportGCode(this.Path + FileUtils.GetDirectorySeparator() + name, PartsData, AppSettings.GetSelectedMachine(), AppSettings.GetPrintProfile(), new FCore.slicer.creationworkshop.SliceBuildConfig(AppSettings.GetPrintProfile(), AppSettings.GetSelectedMachine()));
            TimeToComplete2.Stop();
            mTimes.Add(name + ": " + TimeToComplete2.ElapsedMilliseconds);
        }
        else if (ThemeConfig.GetWhiteLabel() == WhiteLabel.Rensalix || ThemeConfig.GetWhiteLabel() == WhiteLabel.Sybelix || ThemeConfig.GetWhiteLabel() == WhiteLabel.Ixvetix)
        {
            TimeToComplete2.Restart();
            var writeConfigWelbetiaC = new SliceReportWriter();

            // The report is named after the output folder with any ".json" removed, so a folder
            // named "job.json" gets "job.txt" inside it; an existing file of that name is deleted
            // first.
            string configPathFile = this.Path + FileUtils.GetDirectorySeparator() + new DirectoryInfo(this.Path + FileUtils.GetDirectorySeparator()).Name.Replace(".json", string.Empty) + ".txt";
            if (File.Exists(configPathFile))
            {
                File.Delete(configPathFile);
            }
            using (FileStream stream = File.Create(configPathFile))
            {
                writeConfigWelbetiaC.WriteReport(stream, AppSettings.GetPrintProfile(), AppSettings.GetSelectedMachine(), PartsData);
            }
            TimeToComplete2.Stop();
            mTimes.Add(configPathFile + ": " + TimeToComplete2.ElapsedMilliseconds);
        }
        else if (ThemeConfig.GetWhiteLabel() == WhiteLabel.GaltaVio || ThemeConfig.GetWhiteLabel() == default(WhiteLabel))
        {
            TimeToComplete2.Restart();

            // Collects slice-file extensions: "slc" plus each profile's PVCExtension value, with
            // dots removed and lower-cased, and without duplicates. Profiles that lack the value
            // or leave it empty add nothing.
            string exportTo = "slc";
            List<string> extensions = new List<string>() { exportTo };

            foreach (PrintProfile printprofile in AppSettings.GetSelectedMachine().printprofiles)
            {
                PrintProfileCustomValues? pp = printprofile.customvalues.Where(x => x.PVVariableName != null).Where(x => x.PVVariableName.Equals("PVCExtension")).FirstOrDefault();
                if (pp != null)
                {

                    if (!string.IsNullOrEmpty(pp.PVValue))
                    {
                        GeometryExtensions.AddIfAbsent<string>(extensions, GeometryExtensions.ToStringOrEmpty(pp.PVValue).Replace(".", string.Empty).ToLower());
                    }
                }
            }

            // The current profile's PVCExtension, when set, picks which of those extensions is
            // kept; otherwise it stays "slc".
            PrintProfileCustomValues? pp2 = AppSettings.GetPrintProfile().customvalues.Where(x => x.PVVariableName != null).Where(x => x.PVVariableName.Equals("PVCExtension")).FirstOrDefault();
            if (pp2 != null)
            {
                if (!string.IsNullOrEmpty(pp2.PVValue))
                {
                    exportTo = GeometryExtensions.ToStringOrEmpty(pp2.PVValue).Replace(".", string.Empty).ToLower();
                }
            }

            // Only top-level files are scanned. The chosen extension is renamed to ".scl" and the
            // other listed ones are deleted: with values "ABC" and ".xyz" and the current profile
            // set to "abc", job.abc becomes job.scl while job.slc and job.xyz are removed.
            string[] files = Directory.GetFiles(Path);
            foreach (string file in files)
            {
                string extension = System.IO.Path.GetExtension(file).ToLower().Replace(".", string.Empty);
                if (extensions.Contains(extension))
                {
                    if (extension.Equals(exportTo))
                    {
                        System.IO.File.Move(file, System.IO.Path.ChangeExtension(file, ".scl"));
                    }
                    else
                    {
                        File.Delete(file); //Hay que eliminarlos
                    }
                }
            }
            TimeToComplete2.Stop();
            mTimes.Add("Slices dorvoRa: " + TimeToComplete2.ElapsedMilliseconds);
        }else if (ThemeConfig.GetWhiteLabel() == WhiteLabel.CalveDor || ThemeConfig.GetWhiteLabel() == WhiteLabel.AlbeRio || ThemeConfig.GetWhiteLabel() == WhiteLabel.CylaTec)
        {
            // These labels get a print_config.json written by PrintProfileWriter; no timing line
            // is added for it.
            string pathFilename = this.Path + FileUtils.GetDirectorySeparator() + "print_config.json";
            PrintProfileWriter xfile = new PrintProfileWriter();

            using (FileStream stream = File.Create(pathFilename))
            {
                xfile.WriteProfile(stream, AppSettings.GetPrintProfile(), AppSettings.GetSelectedMachine());
            }
        }

        // The slice log is written last so it can include every timing line gathered above, and
        // only when the active view is a SliceJob2; the subfolder check from the first loop is
        // repeated for each entry.
        foreach (MachineExportFile exportfile in AppSettings.GetSelectedMachine().exportfiles)
        {
            if (exportfile.FFileName.Contains(System.IO.Path.DirectorySeparatorChar))
            {
                string p = System.IO.Path.GetDirectoryName(this.Path + FileUtils.GetDirectorySeparator() + exportfile.FFileName);
                if (!(Directory.Exists(p)))
                {
                    Directory.CreateDirectory(p);
                }
            }

            string r = Path + FileUtils.GetDirectorySeparator() + exportfile.FFileName;
            if ((exportfile.FTypeId == MachineExportFileType.SliceLog) && (AppSettings.GetActiveView() != null))
            {
                SliceJob2 messager = AppSettings.GetActiveView() as SliceJob2;
                if (messager != null)
                {
                    messager.SetExtraLogLines(mTimes);
                    messager.WriteLog(r);
                }
            }
        }
    }

    /// <summary>
    /// Writes each in-memory layer image to Path under its paired name; when the two lists differ
    /// in length, nothing is written.
    /// </summary>
    public virtual void SaveLayerStreams()
    {
        if (this.GetLayerNames().Count != this.GetLayerImages().Count)
        {
            return;
        }
        int count = 0;
        string baseFolder = this.Path + FileUtils.GetDirectorySeparator();
        foreach (MemoryStream stream in this.GetLayerImages())
        {
            string target = baseFolder + this.GetLayerNames()[count];
            // Names that resolve outside Path, for example through "..", are skipped, but count
            // still advances so the remaining names stay paired with their streams.
            if (!IsInsideFolder(baseFolder, target))
            {
                count++;
                continue;
            }
            // Creates any subfolder the entry name contains, such as one kept from an archive
            // entry path.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
            using (var fs = new FileStream(target, FileMode.Create))
            {
                // Rewinds before copying because AddFile leaves each stream positioned at its end,
                // and rewinds afterwards so a later reader starts at 0.
                stream.Position = 0;
                stream.CopyTo(fs);
                stream.Position = 0;
            }
            count++;
        }
    }

    /// <summary>
    /// Both paths are made absolute with GetFullPath, which resolves ".." segments, and are
    /// compared without regard to case.
    /// </summary>
    private static bool IsInsideFolder(string folder, string file)
    {
        string baseFull = System.IO.Path.GetFullPath(folder);
        // A trailing separator is added so that "/out/job2/a.png" does not count as inside
        // "/out/job".
        if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !baseFull.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
        {
            baseFull += System.IO.Path.DirectorySeparatorChar;
        }
        return System.IO.Path.GetFullPath(file).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Hook run by ExportAndArchive after the files are written and before zipping; empty here.
    /// </summary>
    public virtual void OnBeforeArchive()
    {
    }

    /// <summary>
    /// Joins Path and the extension without dots: Path "out/job" with ".cws" gives "out/job.cws".
    /// ZipExtension must not be null.
    /// </summary>
    public string GetArchivePath()
    {
        return Path + "." + ZipExtension.Replace(".", string.Empty);
    }

    public virtual void ExportAndArchive()
    {
        // Inside a SliceJob2 view, the machine's configured files are generated; otherwise the
        // stored layer streams are written out.
        if ((AppSettings.GetActiveView() != null) && (AppSettings.GetActiveView() is SliceJob2))
        {
            ExportJobFiles();
        }
        else
        {
            SaveLayerStreams();
        }

        OnBeforeArchive();

        if (Zipped)
        {
            string archivePath = this.GetArchivePath();
            if (File.Exists(archivePath))
            {
                File.Delete(archivePath);
            }
            // All files under Path, subfolders included, go into the archive, sorted with
            // NaturalStringComparer.
            var r = Directory.GetFiles(this.Path, "*.*", SearchOption.AllDirectories);

            var files2 = r.ToList().OrderBy(q => q, new NaturalStringComparer<string>(true)).ToArray();

            int cont;
            using (var zipToOpen = new FileStream(archivePath, FileMode.Create))
            using (var archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create, false))
            {
                for (cont = 0; cont < files2.Length; cont++)
                {
                    // The entry name is the file name, prefixed with its containing folder's name
                    // and '/' when that name differs from Path's folder name. Only one folder
                    // level is kept, so Path/a/b/x.png becomes "b/x.png".
                    DirectoryInfo mainFolder = new DirectoryInfo(Path);
                    DirectoryInfo containingFolder = new DirectoryInfo(System.IO.Path.GetDirectoryName(files2[cont]));
                    string relativeFolder = string.Empty;
                    if (!(mainFolder.Name.Equals(containingFolder.Name)))
                    {
                        relativeFolder = containingFolder.Name + System.IO.Path.AltDirectorySeparatorChar;
                    }

                    var folder = System.IO.Path.GetFileName(files2[cont]);
                    ZipFileExtensions.CreateEntryFromFile(archive, files2[cont], relativeFolder + folder);
                    ProgressReporter.Log(cont, files2.Length, ResourceStrings2.Zipping() + " " + this.zipExtension + ResourceStrings.GetString(1582499342));
                }
            }

            // Removing the folder after zipping is best-effort: any exception is ignored and the
            // archive remains.
            if (GetDeleteFolderAfterZip())
            {
                try
                {
                    Directory.Delete(this.Path, true);
                }
                catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// Cancellation is checked before each layer; a cancelled run returns without exporting or
    /// archiving, leaving whatever the rendered layers already wrote.
    /// </summary>
    public virtual void SliceLayers(Func<bool> cancel)
    {
        PrepareOutputFolder();
        for (int i = 0; i < Slices.Count; i++)
        {
            if (cancel())
            {
                return;
            }
            RenderLayer(i);
            ProgressReporter.Log(i, Slices.Count, ResourceStrings2.Exporting() + ResourceStrings.GetString(1582499431) + ResourceStrings2.Layers());
        }
        ExportAndArchive();
    }

    /// <summary>
    /// For the DordaNor label with a base path set, a fixed name is returned and every placeholder
    /// below is ignored.
    /// </summary>
    public static string ResolveJobName(PrintProfile profile, Machine machine, int sliceCount)
    {
        if (ThemeConfig.GetWhiteLabel() == WhiteLabel.DordaNor && !string.IsNullOrEmpty(ActiveWork.GetBasePath()))
        {
            return ResourceStrings.GetString(1582538209);
        }

        // Otherwise each placeholder in the machine's SliceJobName is replaced in turn by the
        // slice count, machine name, profile layer thickness, pixel pitch width, current file name
        // if any, today's date, the current time and the first sliced model's name.
        string jobName = machine.SliceJobName;
        jobName = jobName.Replace(ResourceStrings.GetString(1582537941), sliceCount.ToString());
        jobName = jobName.Replace(ResourceStrings.GetString(1582538132), GeometryExtensions.ToStringOrEmpty(machine.Name));
        float layerThickness = profile.LayerThickness;
        jobName = jobName.Replace(ResourceStrings.GetString(1582537745), layerThickness.ToString());
        // Pixel pitch comes from the machine selected in AppSettings, not from the machine
        // argument.
        Vector2 pixelPitch = AppSettings.GetSelectedMachine().GetPixelPitchMicrons();
        jobName = jobName.Replace(ResourceStrings.GetString(1582538116), pixelPitch.Width.ToString(ResourceStrings.GetString(1582538163)));

        string currentFileName = FileWorkflow.GetCurrentFileName();
        if (!string.IsNullOrEmpty(currentFileName))
        {
            jobName = jobName.Replace(ResourceStrings.GetString(1582538154), currentFileName);
        }

        jobName = jobName.Replace(ResourceStrings.GetString(1582537789), DateTime.Now.Date.ToString(ResourceStrings.GetString(1582503261)));
        // Colons in the formatted time are replaced with '-'.
        jobName = jobName.Replace(ResourceStrings.GetString(1582537776), DateTime.Now.ToString(ResourceStrings.GetString(1582537767)).Replace(':', '-'));

        List<RenderContext> models = AppSettings.GetSlicedModels(true);
        if (models.Count() > 0)
        {
            jobName = jobName.Replace(ResourceStrings.GetString(1582537921), models.First().Name);
        }

        // Any tags still in the text are then rendered against the profile and the machine.
        TemplateRenderer renderer = new TemplateRenderer(new Type[] { typeof(Machine), typeof(PrintProfile) });
        renderer.AddItemProvider(profile);
        renderer.AddItemProvider(machine);
        renderer.AppendText(jobName);
        return renderer.GetOutput();
    }

    /// <summary>
    /// For the CWS format the name is built from layerNumber minus one, so layer 1 uses index 0;
    /// for other formats a fixed resource string is returned.
    /// </summary>
    public string GetCwsLayerName(int layerNumber, float layerHeight, int layerCount, string extension)
    {
        string layerName = ResourceStrings.GetString(1582538326);
        if (AppSettings.GetSelectedMachine().SliceFormatId == SliceFormat.CWS)
        {
            int index = layerNumber - 1;
            layerName = ResourceStrings.GetString(1582538315) + index.ToString(ResourceStrings.GetString(1582537842)) + ResourceStrings.GetString(1582502960);
        }
        return layerName;
    }

    /// <summary>
    /// Loads layer data from Path: the entries of a zip archive when Zipped, otherwise the
    /// top-level files of a folder. Each item goes to TryImportFile first, which returns false
    /// here, and falls back to AddFile. Cancelling returns at once, skipping OnImported and the
    /// SliceCount update.
    /// </summary>
    public virtual void ImportFiles(Func<bool> cancel)
    {
        ProgressReporter.Log(0, 0, ResourceStrings2.ListingAndLoadingSlices());

        if (this.Zipped)
        {
            // Each entry stream is opened and closed in turn while the archive stays open for the
            // whole loop.
            using (ZipArchive zip = ZipFile.OpenRead(this.Path))
            {
                int cont = 0;
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (cancel())
                    {
                        return;
                    }
                    ProgressReporter.Log(cont, zip.Entries.Count, ResourceStrings2.ListingAndLoadingSlices());

                    using (var fsEntry = entry.Open())
                    {
                        if (!TryImportFile(fsEntry, entry.FullName))
                        {
                            AddFile(fsEntry, entry.FullName);
                        }
                    }
                    cont++;
                }
            }
            // After reading an archive, Path loses the extension and its dot: "job.cws" with
            // ZipExtension ".cws" drops 3 + 1 characters and becomes "job".
            this.Path = this.Path.Substring(0, this.Path.Length - this.zipExtension.Replace(".", string.Empty).Length - 1);
        }
        else
        {
            // Only files directly inside the folder are read; subfolders are ignored.
            var r = Directory.GetFiles(this.Path);
            for (int cont = 0; cont < r.Length; cont++)
            {
                if (cancel())
                {
                    return;
                }
                using (var fs = new FileStream(r[cont], FileMode.Open, FileAccess.Read))
                {
                    if (!TryImportFile(fs, System.IO.Path.GetFileName(r[cont])))
                    {
                        AddFile(fs, System.IO.Path.GetFileName(r[cont]));
                    }
                }
                ProgressReporter.Log(cont, r.Length, ResourceStrings2.ListingAndLoadingSlices());
            }
        }

        // OnImported runs before SliceCount is taken, so a subclass can fill Slices there.
        this.OnImported();
        this.SliceCount = this.Slices.Count;
    }

    protected virtual void OnImported()
    {

    }

    public virtual void AddFile(Stream fs, string entryFullName)
    {
        // A "_job.json" entry on a DLPSLA or SLA machine goes to JobJsonImporter and is not
        // stored; any other entry is copied whole into a new MemoryStream and appended, with its
        // name, to the paired lists.
        if (entryFullName.EndsWith("_job.json"))
        {
            if (AppSettings.GetSelectedMachine().Type == MachineType.DLPSLA || AppSettings.GetSelectedMachine().Type == MachineType.SLA)
            {
                var curExportYK = new JobJsonImporter(null, null, fs, entryFullName);
                curExportYK.StartTimer(true);
                Profiler.Run(delegate ()
                {
                    curExportYK.FinishImport();
                });
                return;
            }
        }

        MemoryStream mStream = new MemoryStream();
        // CopyTo leaves the new stream positioned at its end; SaveLayerStreams rewinds it before
        // use.
        fs.CopyTo(mStream);

        this.GetLayerImages().Add(mStream);
        this.GetLayerNames().Add(entryFullName);
    }

    /// <summary>
    /// Hook for subclasses: returning true claims the entry, so ImportFiles does not pass it to
    /// AddFile.
    /// </summary>
    public virtual bool TryImportFile(Stream fs, string entryFullName)
    {
        return false;
    }

    /// <summary>
    /// Sets Path to path with value appended as an extension. A value without a dot gets one, so
    /// "cws" and ".cws" both work, and one trailing separator on path is dropped first. path must
    /// not be empty.
    /// </summary>
    protected void SetPath(string path, string value)
    {
        if (!value.Contains("."))
        {
            value = "." + value;
        }
        if (path.Last() == FileUtils.GetDirectorySeparator()[0])
        {
            path = path.Substring(0, path.Length - 1);
        }

        var newFullPath = path + value;
        this.Path = newFullPath;
    }

    /// <summary>
    /// Picks a subclass for an existing file or folder, or returns null. Archives and folders (b
    /// forces this branch) are judged by the archive's extension and then by counts of the
    /// extensions they contain; any other path is judged by its own extension alone.
    /// </summary>
    public static DataOptions CreateFromFile(string p, bool b)
    {
        if (b || (FileUtils.IsValidZipArchive(p) &&
            !p.EndsWith(".json") &&
            !p.EndsWith(".tag") &&
            !p.EndsWith(".txt") &&
            !p.EndsWith(".html") &&
            !p.EndsWith(".xml")))
        {
            bool isZipped = false;
            string compressedTypeName = null;
            var r2 = new List<string>();
            Dictionary<String, int> mainExtensions = new Dictionary<String, int>();
            if (FileUtils.IsValidZipArchive(p))
            {
                using (ZipArchive zip = ZipFile.OpenRead(p))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        // Archive entry names use '/', so they are converted to the local
                        // separator before extensions are read.
                        r2.Add(entry.FullName.Replace(System.IO.Path.AltDirectorySeparatorChar.ToString(), FileUtils.GetDirectorySeparator()));
                    }
                }
                isZipped = true;
                compressedTypeName = FileUtils.GetLowerExtension(p);
            }
            else
            {
                r2.AddRange(Directory.GetFiles(p));
            }

            // Counts files per lower-cased extension, so three ".pli" entries give a count of 3
            // under ".pli".
            foreach (var c in r2)
            {
                string extension = FileUtils.GetLowerExtension(c);
                if (!mainExtensions.ContainsKey(extension))
                {
                    mainExtensions.Add(extension, 1);
                }
                else
                {
                    mainExtensions[extension]++;
                }
            }

            DataOptions printJob = null;
            // The first match wins: a ".zip" or ".wypx" archive decides before its contents,
            // contents with ".uv", ".exp" or ".aut" yield null, and the last rule needs more than
            // three files of its extension.
            if (!(String.IsNullOrEmpty(compressedTypeName)) && (compressedTypeName.Equals(".zip")))
            {
                printJob = new CwsPrintFile(p);
            }
            else if (compressedTypeName != null && compressedTypeName.Equals(".wypx"))
            {
                printJob = new RavPrintJob(p);
            }
            else if (mainExtensions.ContainsKey(".uv"))
            {
                printJob = null;
            }
            else if (mainExtensions.ContainsKey(".exp"))
            {
                printJob = null;
            }
            else if (mainExtensions.ContainsKey(".aut"))
            {
                printJob = null;
            }
            else if (mainExtensions.ContainsKey(".pli"))
            {
                printJob = new ChfPrintFile(p);
            }
            else if (mainExtensions.ContainsKey(ResourceStrings.GetString(1582538272)) || mainExtensions.ContainsKey(ResourceStrings.GetString(1582538453)))
            {
                printJob = new ImageInfo2(p);
            }
            else if (mainExtensions.ContainsKey(ResourceStrings.GetString(1582500438)) && mainExtensions[ResourceStrings.GetString(1582500438)] > 3)
            {
                printJob = new SliceDocument(p);
            }
            // Archive-backed jobs are marked Zipped with the archive's extension, so ImportFiles
            // opens them as archives and then trims Path.
            if (isZipped && printJob != null)
            {
                printJob.Zipped = true;
                printJob.ZipExtension = compressedTypeName;
            }
            return printJob;
        }
        else
        {
            var ext = FileUtils.GetLowerExtension(p);
            if (ext.Equals(".png"))
            {
                // Reads the second 32-bit little-endian integer of the file: a value above 2 picks
                // CtbExportJob, otherwise ShapeDataContext. A file shorter than 8 bytes throws
                // EndOfStreamException.
                int layersCount = 0;
                using (var fs = new FileStream(p, FileMode.Open))
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    reader.ReadInt32();
                    layersCount = reader.ReadInt32();
                }

                if (layersCount > 2)
                {
                    return new CtbExportJob(p);
                }
                return new ShapeDataContext(p);
            }
            if (ext.Equals(".phz"))
            {
                return new LayerImageFile(p);
            }
            if (ext.Equals(ResourceStrings.GetString(1582517280)))
            {
                return new ResinPrintFile(p);
            }
            if (ext.Equals(ResourceStrings.GetString(1582517671)))
            {
                return new CxdlpV4PrintFile(p);
            }
            if (ext.Equals(ResourceStrings.GetString(1582517254)))
            {
                return new DeviceSession(p);
            }
            if (ext.Equals(ResourceStrings.GetString(1582514465)) || ext.Equals(ResourceStrings.GetString(1582517356)))
            {
                return new ResinPrintFile2(p);
            }
            if (ext.Equals(ResourceStrings.GetString(1582514683)))
            {
                return new LayerFileFormat(p);
            }
            if (ext.Equals(".osf"))
            {
                return new SliceFile(p);
            }
            if (ext.Equals(".pws"))
            {
                return new SlicerFileHeader(p);
            }
            if (ext.Equals(".goo") || ext.Equals(".prz"))
            {
                return new CalibrationRecord(p);
            }
            // Many extensions share SlicerFileHeader; each is compared exactly against the
            // lower-cased extension.
            if (ext.Equals(".pw0") || ext.Equals(".pwc") || ext.Equals(".pwms") || ext.Equals(".pwmo") || ext.Equals(".pmsq") || ext.Equals(".pwma") || ext.Equals(".pwmb")
                || ext.Equals(".pm3") || ext.Equals(".pm3m") || ext.Equals(".pwu") || ext.Equals(".dl2p") || ext.Equals(".pm3r") || ext.Equals(".pmx2") || ext.Equals(".pm3n") || ext.Equals(".pm5") || ext.Equals(".pm5s") || ext.Equals(".pwx") || ext.Equals(".pwmx") || ext.Equals(".m5sp"))
            {
                return new SlicerFileHeader(p);
            }
            if (ext.Equals(ResourceStrings.GetString(1582517883)) || ext.Equals(ResourceStrings.GetString(1582517812)) || ext.Equals(ResourceStrings.GetString(1582517784)) || ext.Equals(ResourceStrings.GetString(1582538433)))
            {
                return new PwszPrintFile(p);
            }
            if (ext.Equals(ResourceStrings.GetString(1582517968)))
            {
                return new SlicerFileHeader(p);
            }
            // A ".wypx" that reaches this branch becomes ThreeMfPrintFile. A valid zip archive
            // with that extension was already taken by the branch above as RavPrintJob.
            if (ext.Equals(".wypx"))
            {
                return new ThreeMfPrintFile(p);
            }
            // An unrecognised extension gives null.
            return null;
        }
    }

    /// <summary>
    /// Creates the export job for a machine's SliceFormatId, passing the path, machine, profile,
    /// bitmap, slice count and layer height through; a format with no branch returns null.
    /// </summary>
    public static DataOptions CreateForFormat(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
    {
        DataOptions? printJob = null;

        // Without a bitmap, a new 1024 by 768 one is created, so every constructor receives one.
        if (bit == null)
        {
            bit = new SKBitmap(1024,768, false);
        }

        if (m.SliceFormatId == SliceFormat.CTB)
        {
            printJob = new ShapeDataContext(2, path, m, pp, bit, slices, layerHeight);
        }
        else if ((m.SliceFormatId == SliceFormat.CXDLP) || (m.SliceFormatId == SliceFormat.CXDLP_V3))
        {
            printJob = new ResinPrintFile(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.CXDLP_V4)
        {
            printJob = new CxdlpV4PrintFile(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.CTBSdk)
        {
            printJob = new CtbExportJob(path, m, pp, bit, slices, layerHeight);
        }
        else if ((m.SliceFormatId == SliceFormat.Png) || (m.SliceFormatId == SliceFormat.Png24) || (m.SliceFormatId == SliceFormat.Png32) || (m.SliceFormatId == SliceFormat.Png24_MonoScreenXDir))
        {
            printJob = new SliceDocument(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.PulseSlicer_RAV)
        {
            printJob = new RavPrintJob(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.CWS)
        {
            printJob = new CwsPrintFile(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat._3wn)
        {
            printJob = new DeviceSession(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.Photon || m.SliceFormatId == SliceFormat.Photon_V2 || m.SliceFormatId == SliceFormat.Cbddlp || m.SliceFormatId == SliceFormat.Cbddlp_V2)
        {
            printJob = new ResinPrintFile2(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.PhotonS)
        {
            printJob = new LayerFileFormat(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.PWS)
        {
            printJob = new SlicerFileHeader(path, m, pp, bit, slices, layerHeight);
        }
        else if ((m.SliceFormatId == SliceFormat.PW0) || (m.SliceFormatId == SliceFormat.PWMS) || (m.SliceFormatId == SliceFormat.PWMO) || (m.SliceFormatId == SliceFormat.PMSQ) || (m.SliceFormatId == SliceFormat.PWMA) || (m.SliceFormatId == SliceFormat.PWMB) || (m.SliceFormatId == SliceFormat.PM3) || (m.SliceFormatId == SliceFormat.PM3M) || (m.SliceFormatId == SliceFormat.PWU) || (m.SliceFormatId == SliceFormat.DL2P) || (m.SliceFormatId == SliceFormat.PM3R) || (m.SliceFormatId == SliceFormat.PMX2) || (m.SliceFormatId == SliceFormat.PM3N) || (m.SliceFormatId == SliceFormat.PM5) || (m.SliceFormatId == SliceFormat.PM5S) || (m.SliceFormatId == SliceFormat.PX6S) || (m.SliceFormatId == SliceFormat.PWMX) || (m.SliceFormatId == SliceFormat.M5SP))
        {
            printJob = new SlicerFileHeader(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.PWSZ)
        {
            // Both PWSZ variants use PwszPrintFile; the last argument is true only for the vector
            // variant.
            printJob = new PwszPrintFile(path, m, pp, bit, slices, layerHeight, false);
        }
        else if (m.SliceFormatId == SliceFormat.PWSZ_Vector)
        {
            printJob = new PwszPrintFile(path, m, pp, bit, slices, layerHeight, true);
        }
        else if (m.SliceFormatId == SliceFormat.PW0_Anycubic)
        {
            printJob = new SlicerFileHeader(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.PWS_Anycubic)
        {
            printJob = new SlicerFileHeader(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.PHZ_SonicMini)
        {
            printJob = new LayerImageFile(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.Slc)
        {
            printJob = new ExportJob(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.CLI)
        {
            printJob = new ExportJob2(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.Svg)
        {
            printJob = new SvgExportLayer(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.GCode_SLA)
        {
            printJob = new GcodeExportTask(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.Tiff1 || m.SliceFormatId == SliceFormat.Tiff1_Reversed || m.SliceFormatId == SliceFormat.Tiff8 || m.SliceFormatId == SliceFormat.Tiff8_Reversed)
        {
            printJob = new ImageInfo2(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.Bmp1 || m.SliceFormatId == SliceFormat.Bmp1_Reversed)
        {
            printJob = new BmpPrintFile(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.CHF)
        {
            printJob = new ChfPrintFile(path, m, pp, bit, slices, layerHeight);
        }
        else if (m.SliceFormatId == SliceFormat.OSF)
        {
            printJob = new SliceFile(path, m, pp, bit, slices, layerHeight);
        }
        else if ((m.SliceFormatId == SliceFormat.GOO) || (m.SliceFormatId == SliceFormat.PRZ))
        {
            printJob = new CalibrationRecord(path, m, pp, bit, slices, layerHeight);
        }else if(m.SliceFormatId == SliceFormat.Welbetia_3MF)
        {
            printJob = new ThreeMfPrintFile(path, m, pp, bit, slices, layerHeight);
        }

        return printJob;
    }

    public void Dispose()
    {
        // Only the preview bitmaps are disposed here; clearing the list afterwards means a second
        // call disposes nothing.
        foreach (SKBitmap bitmap in this.GetPreviewBitmaps())
        {
            bitmap.Dispose();
        }
        this.GetPreviewBitmaps().Clear();
    }
}
