using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SliceCurveJobTests
{
    /// <summary>A 10 x 10 x 1 mm cube written to SLC and opened again (CurveJobTests, with its profile): one selected slice part.</summary>
    private static SliceObject SlcCube()
    {
        using (new CurveJobTests())
            return CurveJobTests.SlcOf(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 1f });
    }

    /// <summary>
    /// The slice cube in the scene, the join-slice-curves tool started from its command and the sixth layer's curve
    /// clicked the given number of times (the view's pick pass hands the curves their ids: one per curve point, layer by layer).
    /// </summary>
    private static CurvesDisplay PickSixthLayer(int clicks)
    {
        SliceObject part = SlcCube();
        SceneState.stlObjects.Add(part);
        var curves = (CurvesDisplay)part.GetMeshes().Single();
        RenderTarget.WriteState(curves);
        uint picked = curves.GetPickMask() + (uint)curves.GetLayers().Take(5).Sum(l => l.Value.Sum(c => c.Length)) + 1;
        AppHost.FindCommand(nameof(JoinSliceCurvesCommand)).RaiseChanged();
        Assert.IsType<ShapeToolBase>(SceneState.activeMode);
        for (int i = 0; i < clicks; i++)
            AppHost.pickHandler.HandlePick(picked, MouseButtonKind.Left, default(InverseRay), 10, 10, 0, System.DateTime.Now.Ticks);
        return curves;
    }

    [Fact]
    public void JoinSliceCurvesToolTakesThePickedCurveOutOfItsLayerAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        CurvesDisplay curves = PickSixthLayer(1);
        var layers = curves.GetLayers().ToList();
        // The tool's enter action ends it and applies the picks.
        SceneState.activeMode.RunEnterAction();
        Assert.IsType<EmptyCommand>(SceneState.activeMode);
        Assert.Empty(curves.GetLayers()[layers[5].Key]);
        Assert.All(layers.Where((l, i) => i != 5), l => Assert.Single(l.Value));
        SceneState.undoHistory.Undo();
        Assert.Single(curves.GetLayers()[layers[5].Key]);
    });

    [Fact]
    public void JoinSliceCurvesToolDropsACurvePickedTwiceAndThenChangesNothing() => WindowJobTests.WithShownWindow((window, form) =>
    {
        int steps = SceneState.undoHistory.GetCount();
        CurvesDisplay curves = PickSixthLayer(2);
        SceneState.activeMode.RunEnterAction();
        Assert.IsType<EmptyCommand>(SceneState.activeMode);
        Assert.All(curves.GetLayers().Values, layer => Assert.Single(layer));
        Assert.Equal(steps, SceneState.undoHistory.GetCount());
    });

    [Fact]
    public void SplitSliceCurvesTakesTheSelectedCliDocumentApartIntoOnePartPerCurveGroup()
    {
        var (machine, profile, slicer) = (SceneState.GetMachine(), SceneState.GetPrintProfile(), SceneState.GetSlicer());
        var written = new MemoryStream();
        try
        {
            // A 2 mm cube's layers in the binary CLI writer's file, read back by the open workflow's CLI importer.
            List<BuildLayer> layers = SliceJobTests.SliceCube(2f, 100);
            SceneState.SetMachine(new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m"));
            new ModelExporter2(null, null, "cube.cli", layers).WriteBinary(written, layers);
        }
        finally
        {
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(profile);
            SceneState.SetSlicer(slicer);
        }
        // The stand-in string table gives the writer's header end as its key number; the importer looks for its own.
        string end = EncodedStringTable.LookupString(-2032616131), text = Encoding.ASCII.GetString(written.ToArray());
        int body = text.IndexOf(end) + end.Length;
        var importer = new CliImporter(null, null, "cube.cli", false, 0.05f, false, false, 80, false);
        importer.ParseStream(new MemoryStream(Encoding.ASCII.GetBytes(text.Substring(0, body - end.Length) + ResourceStrings.GetString(1582409069)).Concat(written.ToArray().Skip(body)).ToArray()));
        var document = Assert.IsType<LayerModel2>(importer.importedObjects.Single());
        document.UpdateBounds(); // as the import's end gives a part without bounds its bounds (ModelImporter.FinishImport)
        document.Select(0u);
        AppSettings.LoadedModels.Add(document);
        // The curve job profile (CurveJobTests), the AppHost layer and the main window, as the SLC split has them.
        using (new CurveJobTests())
        WindowJobTests.WithMainWindow(window => SceneJobTests.AppHostLayer(() =>
        {
            try
            {
                new SplitSliceCurvesCommand().RaiseChanged();
                var watch = System.Diagnostics.Stopwatch.StartNew();
                while ((AppSettings.GetActiveRunner() != null || !AppSettings.LoadedModels.OfType<LayerModel2>().Any(p => p != document)) && watch.ElapsedMilliseconds < 4000)
                    System.Threading.Thread.Sleep(10);
                var part = Assert.IsType<LayerModel2>(Assert.Single(AppSettings.LoadedModels.OfType<LayerModel2>()));
                Assert.NotSame(document, part);
                Assert.Equal(((CurveGroup)document.GetMeshes().Single()).GetLayers().Keys, ((CurveGroup)part.GetMeshes().Single()).GetLayers().Keys);
            }
            finally
            {
                AppSettings.LoadedModels.RemoveAll(p => p is LayerModel2);
            }
        }));
    }

    /// <summary>The user's part in the open and save dialogs: the given name is chosen; every other dialog is the program's own.</summary>
    internal sealed class Chosen : DialogFactory, IReportWriter, DialogBase
    {
        private readonly string name;
        private readonly DialogFactory program;
        public Chosen(string name, DialogFactory program) => (this.name, this.program) = (name, program);
        public DialogFactory Program => program;
        public IReportWriter CreateSession() => this;
        public string GetName() => name;
        public bool IsOpen() => true;
        public void WriteEntries(System.Collections.Generic.List<TemplateEntry> entries, bool append) { }
        public void SetName(string value) { }
        public int GetCount() => 1;
        public void SetCount(int count) { }
        public string GetTag() => string.Empty;
        public void SetTag(string tag) { }
        public void Append(string key, string value) { }
        public bool IsClosed() => false;
        public string GetSource() => name;
        public void Dispose() { }
        public DialogBase CreateBuffer() => this;
        public bool ShowDialog2(System.Collections.Generic.List<TemplateEntry> formats, bool saveOption, bool multiSelect, string title, int filterIndex = -1) => true;
        public string SelectedFileName() => name;
        public string[] SelectedFileNames() => new[] { name };
        public string GetFilter() => string.Empty;
        public void SetFilter(string value) { }
        public int GetFilterIndex() => 1;
        public ColorPicker CreateStore() => program.CreateStore();
        public ConfigurationSession CreateReader() => program.CreateReader();
        public IViewportHost CreateGraphicsContext(int samples) => program.CreateGraphicsContext(samples);
        public MainForm CreateTimer() => program.CreateTimer();
        public IToolItem CreateFileStore(string text, bool wrap = false) => program.CreateFileStore(text, wrap);
        public IPrintMachine CreateDirectoryStore(string path, bool create = true) => program.CreateDirectoryStore(path, create);
    }

    /// <summary>
    /// A 2 mm cube's 20-layer PhotonS job (SliceJobTests' writer) read back as the import reads it and put in view with the
    /// scene's jobs; the body gets it and the written file; afterwards all is put back.
    /// </summary>
    internal static void WithCubeJob(System.Action<PhotonSFormat, string> body)
    {
        var (machine, profile, slicer) = (SceneState.GetMachine(), SceneState.GetPrintProfile(), SceneState.GetSlicer());
        string written = SliceJobTests.WriteJob(FCore.pelleria.SliceFormat.PhotonS, SliceJobTests.SliceCube(2f, 100)).Path;
        var job = new PhotonSFormat(written);
        job.LoadSlices(() => false);
        SceneState.extraObjects.Add(job);
        try { body(job, written); }
        finally
        {
            SceneState.extraObjects.Remove(job);
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(profile);
            SceneState.SetSlicer(slicer);
            File.Delete(written);
        }
    }

    [Fact]
    public void ExportJobToolWritesTheSelectedJobAgainUnderTheChosenName() => WithCubeJob((job, written) =>
    {
        // The white label's defaults the start applies (its export file types), as FormatJobTests has them.
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        string copy = written + "-copy";
        try
        {
            PrinterJobTests.Modal(() =>
            {
                AppStartup.dialogFactory = new Chosen(copy, AppStartup.dialogFactory);
                // The job's node in the job tree is clicked: that selects the job the tool exports.
                new PrintJobNode(job).Click();
                AppHost.FindCommand(nameof(ExportJobTool)).RaiseChanged();
            }, (tick, buttons, form) => SceneState.GetActiveWorkspace() == null);
            Assert.Equal(copy, job.Path);
            Assert.Equal(File.ReadAllBytes(written), File.ReadAllBytes(copy));
        }
        finally { File.Delete(copy); }
    });

    [Fact]
    public void ExportJobToolWithNoJobSelectedSaysSoAndWritesNothing() => WithCubeJob((job, written) =>
    {
        // The job is in view, but its node was not clicked.
        var (console, previous, logger) = (AppStartup.consoleMode, AppStartup.GetErrorLogger(), new DefaultErrorLogger());
        (AppStartup.consoleMode, AppStartup.dialogFactory) = (true, new Chosen(written + "-copy", AppStartup.dialogFactory));
        AppStartup.SetErrorLogger(logger);
        try { AppHost.FindCommand(nameof(ExportJobTool)).RaiseChanged(); }
        finally { (AppStartup.consoleMode, AppStartup.dialogFactory) = (console, ((Chosen)AppStartup.dialogFactory).Program); AppStartup.SetErrorLogger(previous); }
        Assert.Equal(new[] { "error: " + LocalizedStrings.LocalizedText2902() + ": " + LocalizedStrings.LocalizedText220() }, logger.GetEntries());
        Assert.Equal(written, job.Path);
        Assert.False(File.Exists(written + "-copy"));
    });

    [Fact]
    public void ImportSliceJobOfAFileNoJobFormatReadsSaysSoAndLeavesTheJobsAsTheyWere() => WithCubeJob((job, written) =>
    {
        // The white label's defaults the start applies (the job file types the open dialog offers).
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        string notes = Path.Combine(Path.GetTempPath(), "notes-" + System.Guid.NewGuid().ToString("N") + ".txt");
        File.WriteAllText(notes, "no job");
        var (previous, logger) = (AppStartup.GetErrorLogger(), new DefaultErrorLogger());
        AppStartup.SetErrorLogger(logger);
        try
        {
            PrinterJobTests.Modal(() =>
            {
                AppStartup.dialogFactory = new Chosen(notes, AppStartup.dialogFactory);
                AppHost.FindCommand(nameof(ImportSliceJob)).RaiseChanged();
            }, (tick, buttons, form) => SceneState.GetActiveWorkspace() == null);
        }
        finally
        {
            AppStartup.SetErrorLogger(previous);
            File.Delete(notes);
        }
        Assert.Contains(logger.GetEntries(), e => e.Contains(LocalizedStrings.ResourceText0582()));
        Assert.Same(job, Assert.Single(SceneState.extraObjects));
        Assert.True(job.IsEnabled());
    });

    [Fact]
    public void DiagnoseSliceJobFindsNoIslandInACubesJobAndMarksTheLargestAreaOfEachLayerAboveTheFirst() => WindowJobTests.WithShownWindow((window, form) => WithCubeJob((job, written) =>
    {
        // The job's node in the job tree is clicked: the page runs on the selected job.
        new PrintJobNode(job).Click();
        AppHost.FindCommand(nameof(DiagnoseSliceJob)).RaiseChanged();
        var page = Assert.IsType<ParameterPanel2>(window.GetActiveTool());
        page.TriggerSecondaryAction();
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (SceneState.GetActiveWorkspace() != null && watch.ElapsedMilliseconds < 20000)
            System.Windows.Forms.Application.DoEvents();
        Assert.Null(SceneState.GetActiveWorkspace());
        // Every layer stands on the one below: no unsupported region; each layer above the first has one region, the largest.
        Assert.Empty(job.Profile.GetFirstRegions());
        Assert.Equal(19, job.Profile.GetSecondRegions().Count);
    }));

    [Fact]
    public void ContourLayerSimplifyingAnOutlineKeepsOnePerPointNormalForEachKeptPoint()
    {
        // A 10 x 10 x 1 cube cut at 0.5: each side's diagonal adds a point between the corners, which the simplify drops.
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 1f }).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.EnsureAdjacency();
        mesh.RelinkTriangles();
        var table = Enumerable.Range(0, 1002).Select(s => new LevelSlot { Level = s == 500 ? 0 : -1, Above = s < 500 ? 0 : -1, Below = s > 500 ? 0 : -1 }).ToArray();
        var layer = new ContourLayer(System.Guid.NewGuid(), System.Guid.Empty, mesh) { collectPoints = true };
        layer.Generate(false, false, 0.01f, () => false, 0, 1, 0f, new List<Segment2> { new Segment2(0.1f, 0.5f, 0) }, table);
        Chunk outline = Assert.Single(layer.GetContourLevels()[0]);
        Assert.InRange(outline.Points.Count, 4, 5);
        Assert.Equal(outline.Points.Count, outline.GetNormals().Count);
        // Each kept point lies on the side whose normal it keeps: 5 out from the centre (5, 5) along that normal.
        Assert.All(outline.Points.Select((p, i) => (p.X - 5d) * outline.GetNormals()[i].X + (p.Y - 5d) * outline.GetNormals()[i].Y), d => Assert.Equal(5d, d, 3));
    }
}
