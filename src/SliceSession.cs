/*
 * Turns the scene's and the window's sliceable parts into layer images and exports them as a print
 * file, then can write a timing and triangle-count log beside that file; a second class lets the
 * user add or pick support nodes by clicking. SliceSession.Execute runs the stages in a fixed
 * order: pre-slice mesh steps, Z layers, curve slicing with corrections, exposure setup on the
 * exporter, per-layer rendering with image filters, export, then reverting the pre-slice steps.
 * The stages after slicing are skipped once HasFailed is true, but the revert and the log still
 * run. BuildReport reads back the stopwatches and operation lists that the run filled in.
 * SelectionTask pushes an undo snapshot on Enter and listens for pick-code filters until Exit.
 */
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

internal sealed class SliceSession : ContextBase, IProgressReporter, IDisposable
{
    /// <summary>
    /// Holds the slicer built in Execute; BuildReport reads its PrepareWatch and SliceWatch, and
    /// WriteSliceLog clears it after the log is written.
    /// </summary>
    private ModelSerializerHelper layerSlicer;
    private PrintJob exporter;
    private float layerThickness;
    private string sliceFile;
    private Machine machine;
    private PrintProfile printProfile;
    private SKBitmap previewBitmap;
    private List<BuildLayer> layers;
    private float antiAlias;
    /// <summary>
    /// Read from settings but forced off for ExportTaskBase exporters; it chooses between
    /// PrepareDirectory plus FinishExport and a single Export call, and it changes one line of the
    /// report.
    /// </summary>
    private bool forceDirectWriteToDisk;
    private List<TimedStep> preSliceOps;
    private List<CorrectionBase> sliceOps;
    private List<SupportCommandBase> inkjetLayerOps;
    private List<TimedOperation> renderOps;
    private List<ReportCollector> completionHandlers;

    /// <summary>
    /// sliceWatch spans only CreateLayerSlicer, renderWatch the rendering pass, exportWatch the
    /// final write, and totalWatch the whole of Execute up to the log.
    /// </summary>
    private Stopwatch sliceWatch = new Stopwatch();
    private Stopwatch renderWatch = new Stopwatch();
    private Stopwatch exportWatch = new Stopwatch();
    private Stopwatch totalWatch = new Stopwatch();

    private SKColor bgColor = SKColors.White;
    private bool withWatermark = true;

    /// <summary>
    /// Export details set from outside through SetLogLines; BuildReport lists them under the export
    /// time and skips that section when the list is null.
    /// </summary>
    private List<string> logLines = new List<string>();

    // The window's parts (AppSettings' models with the supports its tools gave them) as groups made once per run.
    private Dictionary<RenderContext, ObjectGroup> windowParts;

    /// <summary>The scene's sliceable parts and the window's (AppSettings.GetObjects, its twin list).</summary>
    private List<ObjectGroup> GetSliceableParts(bool all) => SceneState.GetSliceableParts(all).Concat(AppSettings.GetObjects(all).Where(windowParts.ContainsKey).Select(model => windowParts[model])).ToList();

    /// <summary>The scene's sliceable linked copies and the window's (AppSettings.GetLinkedCopies).</summary>
    private List<FLinkedCopy> GetSliceableLinkedCopies() => SceneState.GetSliceableLinkedCopies().Concat(AppSettings.GetLinkedCopies()).ToList();

    /// <summary>
    /// Works on clones, so later edits to the caller's machine or profile don't reach this job; the
    /// profile is cloned against the new machine copy. Preview colour and watermark default to
    /// white and on, and change only when the machine has a preview PNG export entry.
    /// </summary>
    public SliceSession(string sliceFile, LogCallback log, MessageCallback callback, Machine machine, PrintProfile printProfile) : base(callback, log)
    {

        this.sliceFile = sliceFile;
        layerThickness = printProfile.LayerThickness;
        this.machine = machine.CloneMachine();
        this.printProfile = printProfile.CloneForMachine(machine, this.machine, false, string.Empty);
        bgColor = SKColors.White;

        var expFile = machine.exportfiles.FirstOrDefault(MachineExportFile => MachineExportFile.FTypeId == MachineExportFileType.PreviewPng);
        if (expFile != null)
        {
            withWatermark = expFile.FPreviewWatermark;
            bgColor = DrawingHelpers.ParseColor((expFile.FPreviewBgColor));
        }

        antiAlias = SceneState.previewBuilder.Volume;

        // All three file-system exception types map to the same localized message.
        GetExceptionMessages().Add(typeof(IOException), LocalizedStrings.LocalizedText2032499183());
        GetExceptionMessages().Add(typeof(UnauthorizedAccessException), LocalizedStrings.LocalizedText2032499183());
        GetExceptionMessages().Add(typeof(DirectoryNotFoundException), LocalizedStrings.LocalizedText2032499183());
    }

    public PrintJob GetExporter()
    {
        return exporter; 
    }
    public void SetExporter(PrintJob value) 
    { 
        exporter = value; 
    }

    /// <summary>
    /// Created on the first call at 1024 by 768 and reused afterwards, so the exporter made in
    /// Execute and any later caller share one bitmap.
    /// </summary>
    public SKBitmap GetPreviewBitmap()
    {
        if (previewBitmap == null) previewBitmap = AppHost.ImageUtils.CreatePreviewBitmap(1024, 768, false, bgColor, withWatermark, null);
        return previewBitmap;
    }

    protected override void Execute()
    {
        GC.Collect();
        FileHelpers.RecreateDataDirectory();
        totalWatch.Start();

        // Building the groups once and looking them up through windowParts makes every later
        // GetSliceableParts call return the same window group objects, so the pre-slice steps
        // applied here are reverted on those same objects at the end.
        windowParts = AppSettings.GetObjects(true).ToDictionary(model => model, model => AutoSupportJob.ToGroup(model, true));
        preSliceOps = CreatePreSliceOps();
        // Pre-slice steps change the part meshes in place, one step after another in list order,
        // before any Z layers are computed.
        foreach (ObjectGroup fStl in GetSliceableParts(false))
        {
            foreach (TimedStep preprocessor in preSliceOps)
            {
                preprocessor.ApplyTo(fStl);
            }
        }

        ProgressReporter.SetProgress(1, 100, LocalizedStrings.SlicingStartedText());

        // Z layers are computed from all parts (true), while the other stages use
        // GetSliceableParts(false).
        SceneState.GetSlicer().CreateZLayers(GetSliceableParts(true), SceneState.GetPrintProfile());

        sliceOps = CreateSliceOps();
        inkjetLayerOps = CreateInkjetLayerOps();
        foreach (SupportCommandBase p in inkjetLayerOps) p.CollectObjects(GetSliceableParts(false));

        // The layer height is layerThickness times 0.001 (50 becomes 0.05). HasFailed is passed as
        // the slicer's cancellation check.
        layerSlicer = CreateLayerSlicer(GetSliceableParts(false), GetSliceableLinkedCopies(), sliceOps, inkjetLayerOps, () => { return HasFailed(); }, layerThickness * 0.001f, sliceWatch);

        layers = layerSlicer.Layers;
        // A missing or empty layer list marks the run failed, which skips creating the exporter,
        // rendering and export below.
        if (layerSlicer.Layers == null || layerSlicer.Layers.Count == 0)
        {
            failed = true;
            AddInfo(EncodedStringTable.LookupString(-2032503255));
        }
        if (!HasFailed())
        {
            // The exporter is sized by the layer count, so it can only be made after slicing has
            // succeeded.
            SetExporter(PrintJob.CreateForFormat(sliceFile, machine, printProfile, GetPreviewBitmap(), layers.Count, antiAlias));
            GetExporter().ExtraItems = CreateExportOps();

            forceDirectWriteToDisk = SceneState.GetSettings().ForceDirectWriteToDisk;
            if (GetExporter() is ExportTaskBase) 
            { 
                forceDirectWriteToDisk = false; 
            }

            // Must follow SetExporter, since it writes exposure times, parts and linked copies
            // into the exporter.
            FillStoreWithProfileSpecifics();

        }

        // In direct-write mode the output directory is prepared before rendering, and
        // ProcessSlices gets the same flag; otherwise Export writes everything at the end.
        if (!HasFailed() && forceDirectWriteToDisk)
        {
            GetExporter().PrepareDirectory();
        }

        if (!HasFailed())
        {
            renderWatch.Start();
            renderOps = CreateRenderOps();
            foreach (TimedOperation elem in renderOps)
            {
                elem.CollectObjects(GetSliceableParts(false));
            }
            // Completion handlers add their report to infoMessages only after ProcessSlices has
            // returned.
            completionHandlers = CreateCompletionHandlers();
            GetExporter().ProcessSlices(renderOps, completionHandlers, forceDirectWriteToDisk, () => { return HasFailed(); });
            renderWatch.Stop();
            foreach (ReportCollector elem in completionHandlers)
            {
                elem.BuildReport(infoMessages);
            }
        }

        if (!HasFailed())
        {
            if (forceDirectWriteToDisk)
            {
                exportWatch.Start();
                GetExporter().FinishExport();
                exportWatch.Stop();
            }
            else
            {
                exportWatch.Start();
                GetExporter().Export(() => { return HasFailed(); });
                exportWatch.Stop();
            }
        }


        // Reverse changes preSliceOps in place, so the steps are undone last-first; BuildReport
        // later lists them in this reversed order. This runs even when the job failed.
        preSliceOps.Reverse();
        foreach (ObjectGroup fStl in GetSliceableParts(false))
        {
            foreach (TimedStep preprocessor2 in preSliceOps)
            {
                preprocessor2.RevertFrom(fStl);
            }
        }

        // Besides the log, this clears isRunning and calls the Context callback.
        WriteSliceLog();

    }

    /// <summary>
    /// Static and given its inputs as arguments, apart from the slice parameters, thread setting
    /// and curve-reduction epsilon read from SceneState. Parts are added first, then linked copies
    /// (only when the list is not null), then every enabled SliceObject in the scene; curves are
    /// reduced once after everything is added. The watch covers only this construction.
    /// </summary>
    public static ModelSerializerHelper CreateLayerSlicer(List<ObjectGroup> parts, List<FLinkedCopy> linkedCopies, List<CorrectionBase> corrections, List<SupportCommandBase> supportCommands, Func<bool> isCancelled, float layerHeight, Stopwatch watch)
    {
        watch.Start();
        ModelSerializerHelper slicer = new ModelSerializerHelper(SceneState.GetSlicer().GetSliceParameters(), SceneState.GetSettings().CPUSlicingMultiThreaded);
        slicer.IsCancelled = isCancelled;
        slicer.Corrections = corrections;
        slicer.SupportCommands = supportCommands;
        foreach (ObjectGroup part in parts)
        {
            slicer.AddPart(part);
        }
        if (linkedCopies != null)
        {
            foreach (FLinkedCopy copy in linkedCopies)
            {
                slicer.AddLinkedCopy(copy);
            }
        }
        foreach (SliceObject sliceObject in SceneState.stlObjects.Where(o => o.IsEnabled && o is SliceObject))
        {
            slicer.AddSliceObject(sliceObject);
        }
        slicer.ReduceCurves(SceneState.GetPrintProfile().CurveReductionEpsilon);
        watch.Stop();
        return slicer;
    }

    /// <summary>
    /// Exposure times are set on the layer list before ApplySlices and again on the exporter's
    /// Slices after it, index by index. The second loop runs to layers.Count, so the exporter must
    /// hold at least that many slices. LayerCount is then taken from the exporter's own Slices
    /// count.
    /// </summary>
    private void FillStoreWithProfileSpecifics()
    {
        for (int i = 0; i < layers.Count; i++)
        {
            layers[i].ExposureTimeMs = SceneState.GetSlicer().GetExposureTime(i, printProfile, machine);
        }
        GetExporter().ApplySlices(layers);
        for (int i = 0; i < layers.Count; i++)
        {
            GetExporter().Slices[i].ExposureTimeMs = SceneState.GetSlicer().GetExposureTime(i, printProfile, machine);
        }
        GetExporter().LayerCount = GetExporter().Slices.Count;
        GetExporter().Parts.AddRange(GetSliceableParts(true));
        GetExporter().LinkedCopies.AddRange(GetSliceableLinkedCopies());
    }

    /// <summary>
    /// The list order is flip, XY compensation, support union, optional clipper, coordinate
    /// corrector. The union mode starts from settings; for example SLC without SeperateSupportFiles
    /// keeps the setting's value.
    /// </summary>
    protected List<CorrectionBase> CreateSliceOps()
    {
        List<CorrectionBase> ops = new List<CorrectionBase>();
        ops.Add(new FlipCurveTransform(machine));
        ops.Add(new XYCompensationTool(printProfile, machine));
        FUnionSupportCurveOperation unionType = SceneState.GetSettings().SupportUnionType;
        // && binds tighter than ||, so SLC keeps supports separate only when separate support
        // files are set, while the Welbetia 3MF format always does. The RAV check below then
        // overrides both with Clip.
        if (machine.SliceFormatId == SliceFormat.Slc && SceneState.GetSettings().ExportSlcSettings.SeperateSupportFiles || machine.SliceFormatId == SliceFormat.Welbetia_3MF)
        {
            unionType = FUnionSupportCurveOperation.KeepSeperate;
        }
        if (machine.SliceFormatId == SliceFormat.PulseSlicer_RAV)
        {
            unionType = FUnionSupportCurveOperation.Clip;
        }
        ops.Add(new SupportCurveOperationCommand(unionType));
        // Only the two border-clipping options add the clipper; any other option adds none.
        if (SceneState.GetSettings().SliceClipping == SliceClippingOption.ClipPartsOnDeadZoneBorder || SceneState.GetSettings().SliceClipping == SliceClippingOption.ClipPartsOnPlatformBorder)
        {
            ops.Add(new SliceClipper());
        }
        ops.Add(new SlaCoordinateCorrector(machine));
        return ops;
    }

    /// <summary>
    /// Curve-level inkjet support is added only when support is on and the pixel post-processor is
    /// off. CreateExportOps adds InkjetSupportPipeline only in the opposite case, so at most one of
    /// the two paths adds it for a given setting.
    /// </summary>
    public List<SupportCommandBase> CreateInkjetLayerOps()
    {
        List<SupportCommandBase> ops = new List<SupportCommandBase>();
        if (SceneState.GetMachine().Type == MachineType.Inkjet)
        {
            if (SceneState.GetMachine().InkjetAddSupport && !SceneState.GetMachine().InkjetAddSupportInPixelPostProcessor)
            {
                ops.Add(new PathMerger());
                ops.Add(new OffsetSupportsModifier(SceneState.GetMachine().InkjetSupportOffset));
                ops.Add(new HexSlicer(SceneState.GetMachine().InkjetSupportShape, SceneState.GetMachine().InkjetSupportHoleSize, SceneState.GetMachine().InkjetSupportWallThickness, SceneState.GetMachine().InkjetSupportConeLayers));
            }
        }
        return ops;
    }

    /// <summary>
    /// The result becomes the exporter's ExtraItems; BuildReport lists each item's elapsed ticks.
    /// </summary>
    public List<ScreenProcessor> CreateExportOps()
    {
        List<ScreenProcessor> ops = new List<ScreenProcessor>();
        if (SceneState.GetMachine().Type == MachineType.Inkjet)
        {
            if (SceneState.GetMachine().InkjetAddSupport && SceneState.GetMachine().InkjetAddSupportInPixelPostProcessor)
            {
                ops.Add(new InkjetSupportPipeline(SceneState.GetMachine(), sliceFile));
            }
            if (SceneState.GetMachine().InkjetSupportBottomLayers > 0)
            {
                ops.Add(new InkjetSupportGenerator(SceneState.GetMachine(), sliceFile));
            }
        }
        return ops;
    }

    /// <summary>
    /// The 1e-06 thresholds treat a near-zero wall thickness or dimming percentage as off; both
    /// must be positive to add the edge fade.
    /// </summary>
    protected List<TimedOperation> CreateRenderOps()
    {
        List<TimedOperation> ops = new List<TimedOperation>();
        if (printProfile.AntiAliasing3d)
        {
            ops.Add(new AntiAlias3dFilter(printProfile, machine));
        }
        if (printProfile.PixelDimmingWallThickness > 1e-06f && printProfile.PixelDimmingPct > 1e-06f)
        {
            ops.Add(new EdgeFadeEffect(machine.PixelsX, machine.PixelsY, machine.SizeX, printProfile.PixelDimmingPct, printProfile.PixelDimmingWallThickness, printProfile.PixelDimmingSkipBottomLayers, printProfile.PixelDimmingUseGrid));
        }
        if (machine.LightMaskActivated)
        {
            ops.Add(new LightMaskFilter(machine));
        }
        if (SceneState.IsLicensed())
        {
            ops.Add(new LayerFadeRenderer(SceneState.defaultLineWidth, SceneState.defaultSpacing, printProfile.LayerThickness));
            SceneState.SetLicensed(false);
        }
        if (printProfile.NonLinearGrayScaleFilterActive)
        {
            ops.Add(new ProjectState(printProfile, machine));
        }
        if (machine.Type == MachineType.Inkjet)
        {
            ops.Add(new InkjetLayerFilter(printProfile, machine));
        }
        return ops;
    }

    /// <summary>
    /// The shrinkage step comes before the Z-bleed step; because Execute reverses the list before
    /// reverting, Z bleed is undone first.
    /// </summary>
    protected List<TimedStep> CreatePreSliceOps()
    {
        List<TimedStep> ops = new List<TimedStep>();
        if (printProfile.ShrinkageScaleCorrection)
        {
            ops.Add(new ShrinkageScaleStep(printProfile.ShrinkageScaleX, printProfile.ShrinkageScaleY, printProfile.ShrinkageScaleZ, true));
        }
        if (printProfile.ZBleedCorrection > 0f)
        {
            ops.Add(new SupportBuilder(printProfile.ZBleedCorrection, printProfile.ZBleedIgnoreBottom, printProfile.ZBleedBottomVerticesMargin, printProfile.ZBleedMaxZNormal, printProfile.ZBleedMinSurface));
        }
        return ops;
    }

    protected List<ReportCollector> CreateCompletionHandlers()
    {
        return new List<ReportCollector>() { new LayerReport() };
    }

    /// <summary>
    /// The log goes in the slice file's directory: the path is split on the separator and rejoined
    /// without its last part, so "C:\jobs\part.slc" gives "C:\jobs\" followed by the log file name.
    /// </summary>
    private void WriteSliceLog()
    {
        ProgressReporter.SetProgress(100, 100, LocalizedStrings.SlicingFinishedText());
        MemoryCompactor.CompactMemory();
        totalWatch.Stop();

        if (SceneState.GetSettings().SliceLog)
        {
            string[] fileparts = sliceFile.Split(new string[] { FileSystemHelper.GetSeparator() }, StringSplitOptions.RemoveEmptyEntries);
            string slclogpath = string.Empty;
            for (int i = 0; i < fileparts.Length - 1; i++) slclogpath += fileparts[i] + FileSystemHelper.GetSeparator();
            slclogpath += EncodedStringTable.LookupString(-2032503293);

            WriteLog2(slclogpath);
        }

        // BuildReport reads layerSlicer, so on a successful run the report can only be built
        // before this line clears it.
        layerSlicer = null;

        isRunning = false;
        // The callback gets the failure state and the exporter, which is null when slicing gave no
        // layers.
        Context?.Invoke(HasFailed(), GetExporter(), null);
    }

    public void SetLogLines(List<string> value)
    {
        logLines = value;
    }

    /// <summary>
    /// A failed run yields a single line. Otherwise the sections follow in order: pre-slice steps,
    /// slicing, inkjet layer ops, export ops, rendering and writing, export details, total time,
    /// triangle counts.
    /// </summary>
    public List<string> BuildReport()
    {
        if (HasFailed()) return new List<string>() { EncodedStringTable.LookupString(-2032503185) };

        List<string> log = new List<string>();

        log.Add(EncodedStringTable.LookupString(-2032503177));
        log.Add(string.Empty);
        log.Add(EncodedStringTable.LookupString(-2032503111));
        foreach (TimedStep elem in preSliceOps)
        {
            log.Add(EncodedStringTable.LookupString(-2032503148) + elem.GetStepName() + EncodedStringTable.LookupString(-2032513939) + elem.TotalElapsedMs.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032502315));
        }
        log.Add(string.Empty);

        log.Add(EncodedStringTable.LookupString(-2032503065) + sliceWatch.ElapsedMilliseconds.ToString() + EncodedStringTable.LookupString(-2032502315));
        log.Add(EncodedStringTable.LookupString(-2032503098) + layerSlicer.PrepareWatch.ElapsedMilliseconds.ToString());

        // Each slice op's share is its ticks over all ops' ticks, scaled to SliceWatch
        // milliseconds. With ops of 200 and 600 ticks and a 400 ms slice, the first shows
        // 200/800*400 = 100 ms and a ratio of 100/400 = 0.25. hdl is total op ticks per slice
        // millisecond.
        long sliceOpsTicks = sliceOps.Sum(op => op.ElapsedTicks);
        float hdl = (float)sliceOpsTicks / (float)layerSlicer.SliceWatch.ElapsedMilliseconds;
        log.Add(EncodedStringTable.LookupString(-2032503509) + layerSlicer.SliceWatch.ElapsedMilliseconds.ToString() + EncodedStringTable.LookupString(-2032503548) + hdl.ToString(EncodedStringTable.LookupString(-2032503455)));
        foreach (CorrectionBase slicePreprocessor in sliceOps)
        {
            float pct = (float)slicePreprocessor.ElapsedTicks / (float)sliceOpsTicks * layerSlicer.SliceWatch.ElapsedMilliseconds;
            float last = pct / layerSlicer.SliceWatch.ElapsedMilliseconds;
            log.Add(EncodedStringTable.LookupString(-2032503430) + slicePreprocessor.GetName() + EncodedStringTable.LookupString(-2032513939) + pct.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032503474) + last.ToString(EncodedStringTable.LookupString(-2032503488)));
        }

        log.Add(string.Empty);
        log.Add(EncodedStringTable.LookupString(-2032503463));
        foreach (SupportCommandBase elem in inkjetLayerOps)
        {
            log.Add(EncodedStringTable.LookupString(-2032503430) + elem.GetName() + EncodedStringTable.LookupString(-2032513939) + elem.ElapsedTicks.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032502315));
        }

        log.Add(string.Empty);
        log.Add(EncodedStringTable.LookupString(-2032503365));
        foreach (ScreenProcessor elem in GetExporter().ExtraItems)
        {
            log.Add(EncodedStringTable.LookupString(-2032503430) + elem.GetName() + EncodedStringTable.LookupString(-2032513939) + elem.ElapsedTicks.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032502315));
        }

        log.Add(string.Empty);

        // The detailed breakdown exists only for SliceBase exporters; any other exporter shows
        // just the renderWatch total.
        if (GetExporter() is SliceBase)
        {
            SliceBase store = (SliceBase)GetExporter();

            // This sum of render op ticks plus encode, compute and cleanup times is the
            // denominator for every share below, each scaled to renderWatch milliseconds.
            // memoryCleanupMilliseconds is measured against it without being part of it.
            long pctWriteSummary = renderOps.Sum(op => op.ElapsedTicks) + store.encodeMilliseconds + store.computeMilliseconds + store.cleanupMilliseconds;
            float hdlpctWriteSummary = (float)pctWriteSummary / (float)renderWatch.ElapsedMilliseconds;

            log.Add(EncodedStringTable.LookupString(-2032503407) + renderWatch.ElapsedMilliseconds.ToString() + EncodedStringTable.LookupString(-2032503548) + hdlpctWriteSummary.ToString(EncodedStringTable.LookupString(-2032503455)));

            float antialiasPct = ((float)store.computeMilliseconds / (float)pctWriteSummary) * renderWatch.ElapsedMilliseconds;
            float antialiasHdl = antialiasPct / renderWatch.ElapsedMilliseconds;
            log.Add(EncodedStringTable.LookupString(-2032503345) + antialiasPct.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032503474) + antialiasHdl.ToString(EncodedStringTable.LookupString(-2032503488)));
            foreach (TimedOperation aaFilter in renderOps)
            {
                float aaTimePct = ((float)aaFilter.ElapsedTicks / (float)pctWriteSummary) * renderWatch.ElapsedMilliseconds;
                float aaTimeHdl = aaTimePct / renderWatch.ElapsedMilliseconds;
                log.Add(EncodedStringTable.LookupString(-2032503430) + aaFilter.Describe() + EncodedStringTable.LookupString(-2032503806) + aaTimePct.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032503704) + aaTimeHdl.ToString(EncodedStringTable.LookupString(-2032503488)));
            }

            float size = (float)store.encodeMilliseconds / (float)pctWriteSummary * renderWatch.ElapsedMilliseconds;
            float sizeHdl = size / renderWatch.ElapsedMilliseconds;
            log.Add(EncodedStringTable.LookupString(-2032503682) + size.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032503474) + sizeHdl.ToString(EncodedStringTable.LookupString(-2032503488)));

            float ret = (float)store.memoryCleanupMilliseconds / (float)pctWriteSummary * renderWatch.ElapsedMilliseconds;
            float retHdl = ret / renderWatch.ElapsedMilliseconds;
            log.Add(EncodedStringTable.LookupString(-2032503639) + ret.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032503474) + retHdl.ToString(EncodedStringTable.LookupString(-2032503488)));

            // In direct-write mode cleanupMilliseconds is shown as the write share; otherwise a
            // fixed line is written instead.
            if (forceDirectWriteToDisk)
            {
                float write = (float)store.cleanupMilliseconds / (float)pctWriteSummary * renderWatch.ElapsedMilliseconds;
                float writeHdl = write / renderWatch.ElapsedMilliseconds;
                log.Add(EncodedStringTable.LookupString(-2032503667) + write.ToString(EncodedStringTable.LookupString(-2032503058)) + EncodedStringTable.LookupString(-2032503474) + writeHdl.ToString(EncodedStringTable.LookupString(-2032503488)));
            }
            else
            {
                log.Add(EncodedStringTable.LookupString(-2032503661));
            }
        }
        else
        {
            log.Add(EncodedStringTable.LookupString(-2032504019) + renderWatch.ElapsedMilliseconds.ToString());
        }

        log.Add(string.Empty);
        if (logLines != null)
        {
            log.Add(EncodedStringTable.LookupString(-2032504051) + exportWatch.ElapsedMilliseconds.ToString() + EncodedStringTable.LookupString(-2032502315));
            foreach (string info in logLines)
            {
                log.Add(EncodedStringTable.LookupString(-2032503148) + info + EncodedStringTable.LookupString(-2032502315));
            }
        }

        log.Add(string.Empty);
        log.Add(EncodedStringTable.LookupString(-2032503964));
        log.Add(string.Empty);
        log.Add(EncodedStringTable.LookupString(-2032503892) + totalWatch.ElapsedMilliseconds.ToString() + EncodedStringTable.LookupString(-2032502315));

        log.Add(string.Empty);
        log.Add(EncodedStringTable.LookupString(-2032503905));
        log.Add(string.Empty);

        // The total counts each part's triangles plus those of all its attached children.
        long fullSize = 0;
        foreach (ObjectGroup fs in GetSliceableParts(true))
        {
            log.Add(EncodedStringTable.LookupString(-2032503148) + fs.Name + EncodedStringTable.LookupString(-2032503871) + fs.GetTriangleCount().ToString() + EncodedStringTable.LookupString(-2032504274));
            fullSize += fs.GetTriangleCount();
            foreach (AttachedObjectGroup rcp in fs.GetChildren())
            {
                log.Add(EncodedStringTable.LookupString(-2032503430) + rcp.Name + EncodedStringTable.LookupString(-2032504282) + rcp.GetTriangleCount().ToString() + EncodedStringTable.LookupString(-2032504274));
                fullSize += rcp.GetTriangleCount();
            }
        }
        log.Add(EncodedStringTable.LookupString(-2032504257) + fullSize.ToString());

        log.Add(string.Empty);
        log.Add(string.Empty);
        log.Add(EncodedStringTable.LookupString(-2032504294));

        return log;
    }

    /// <summary>
    /// The report is built before the file is opened. Write errors are caught and turned into an
    /// info message holding the path and the exception text, and they leave the job's failure state
    /// unchanged.
    /// </summary>
    public void WriteLog2(string path)
    {
        List<string> lines = BuildReport();
        try
        {
            using (StreamWriter writer = new StreamWriter(path))
            {
                foreach (string line in lines)
                {
                    writer.WriteLine(line);
                }
            }
        }
        catch (Exception ex)
        {
            AddInfo(string.Concat(new string[] { LocalizedStrings.LocalizedText2032499183(), EncodedStringTable.LookupString(-2032513939), Environment.NewLine, path, Environment.NewLine, ex.Message }));
        }
    }

}

/// <summary>
/// Screen task that turns clicks and pick-code filters into support node edits, all through the
/// undo history.
/// </summary>
internal sealed class SelectionTask : ScreenBase
{

    /// <summary>
    /// Stores the exit action for Exit; the task starts as not running but busy.
    /// </summary>
    public SelectionTask(string title, Action ac, bool startsync) : base(title, startsync, false, true)
    {
        SetExitAction(ac);
        SetIsRunning(false);
        SetIsBusy(true);
    }


    /// <summary>
    /// Adds one manual node at the clicked point, or returns with no change when the model has no
    /// support data or its settings reject the clicked triangle id. The point and the normal come
    /// from the first mesh only. The node index is the current node count, so the node is appended
    /// at the end. It runs through the undo history, so it can be undone.
    /// </summary>
    public override void HandleClick(SliceInfo click)
    {
        ObjectGroup model = click.Style;
        Vector33 position = click.Start;

        if (model.SupportData == null)
        {
            return;
        }
        if (model.SupportData.GetSupportSettings() != null && !model.SupportData.GetSupportSettings().CanSelectElement(click.Id))
        {
            return;
        }

        Vector33 rp = model.GetMeshes().First().TransformNormalRef(ref position);
        Vector33 normal = model.GetMeshes().First().GetTriangleNormal(click.Id);

        Node node = new Node(model, rp, normal, EdgeKind.Manual, Guid.Empty, model.SupportData.GetNodes().Count, new List<int>() { click.Id });
        SceneState.undoHistory.Execute(new ChildLink(model, node), false);
    }

    public override void HandleMessage(ItemSlot slot)
    {
    }

    /// <summary>
    /// Finds, for each allowed pick code, the model and node that hold it; the added list keeps a
    /// node hit by several codes from being added twice. All nodes go into one CompositeGroup so
    /// they form a single undo step, and nothing runs when none is found.
    /// </summary>
    private void SelectSupports(CodepointFilter filter)
    {
        CompositeGroup group = new CompositeGroup();
        List<Node> added = new List<Node>();
        foreach (uint id in filter.GetAllowedCodes())
        {
            ObjectGroup model = SceneState.stlObjects.FirstOrDefault(o => o.HasAttachedTarget(id));
            if (model != null && model.SupportData != null)
            {
                Node node = model.SupportData.GetNodes().Where(n => n.HasPick(id)).FirstOrDefault();
                if (node != null && !added.Contains(node))
                {
                    group.AddChild(new TreeItemAdapter(model, node));
                    added.Add(node);
                }
            }
        }
        if (group.HasChildren())
        {
            SceneState.undoHistory.Execute(group, false);
        }
    }

    /// <summary>
    /// The subscription is keyed by this task's id, and the undo snapshot pushed here is what Exit
    /// can restore.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        MessageBus.GetInstance().Subscribe<CodepointFilter>(SelectSupports, GetId());
        SceneState.PushUndoHistory();
    }

    /// <summary>
    /// When true, the snapshot pushed in Enter is restored, dropping the edits made during the
    /// task. The exit action runs after base.Exit in both cases.
    /// </summary>
    public override void Exit(bool value)
    {
        if (value)
        {
            SceneState.undoHistory.Restore();
        }
        base.Exit(value);

        GetExitAction()?.Invoke();
    }
}
