using System.IO;
using System.Linq;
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

    [Fact]
    public void JoinSliceCurvesToolTakesThePickedCurveOutOfItsLayerAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        SliceObject part = SlcCube();
        SceneState.stlObjects.Add(part);
        var curves = (CurvesDisplay)part.GetMeshes().Single();
        // The view's pick pass hands the curves their ids: one per curve point, layer by layer.
        RenderTarget.WriteState(curves);
        var layers = curves.GetLayers().ToList();
        uint picked = curves.GetPickMask() + (uint)layers.Take(5).Sum(l => l.Value.Sum(c => c.Length)) + 1;
        AppHost.FindCommand(nameof(JoinSliceCurvesCommand)).RaiseChanged();
        Assert.IsType<ShapeToolBase>(SceneState.activeMode);
        AppHost.pickHandler.HandlePick(picked, MouseButtonKind.Left, default(InverseRay), 10, 10, 0, System.DateTime.Now.Ticks);
        SceneState.activeMode.RunEnterAction();
        Assert.IsType<EmptyCommand>(SceneState.activeMode);
        Assert.Empty(curves.GetLayers()[layers[5].Key]);
        Assert.All(layers.Where((l, i) => i != 5), l => Assert.Single(l.Value));
        SceneState.undoHistory.Undo();
        Assert.Single(curves.GetLayers()[layers[5].Key]);
    });

    /// <summary>The user's part in the save dialog: the given name is chosen; every other dialog is the program's own.</summary>
    private sealed class SaveAs : DialogFactory, IReportWriter
    {
        private readonly string name;
        private readonly DialogFactory program;
        public SaveAs(string name, DialogFactory program) => (this.name, this.program) = (name, program);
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
        public ColorPicker CreateStore() => program.CreateStore();
        public DialogBase CreateBuffer() => program.CreateBuffer();
        public ConfigurationSession CreateReader() => program.CreateReader();
        public IViewportHost CreateGraphicsContext(int samples) => program.CreateGraphicsContext(samples);
        public MainForm CreateTimer() => program.CreateTimer();
        public IToolItem CreateFileStore(string text, bool wrap = false) => program.CreateFileStore(text, wrap);
        public IPrintMachine CreateDirectoryStore(string path, bool create = true) => program.CreateDirectoryStore(path, create);
    }

    [Fact]
    public void ExportJobToolWritesTheJobInViewAgainUnderTheChosenName()
    {
        // The white label's defaults the start applies (its export file types), as FormatJobTests has them.
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        var (machine, profile, slicer) = (SceneState.GetMachine(), SceneState.GetPrintProfile(), SceneState.GetSlicer());
        PrintJob written = SliceJobTests.WriteJob(FCore.pelleria.SliceFormat.PhotonS, SliceJobTests.SliceCube(2f, 100));
        string copy = written.Path + "-copy";
        // The job as the import reads it back, the one in view.
        var job = new PhotonSFormat(written.Path);
        job.LoadSlices(() => false);
        SceneState.extraObjects.Add(job);
        try
        {
            PrinterJobTests.Modal(() =>
            {
                AppStartup.dialogFactory = new SaveAs(copy, AppStartup.dialogFactory);
                // The job's node in the job tree is clicked: that selects the job the tool exports.
                new PrintJobNode(job).Click();
                AppHost.FindCommand(nameof(ExportJobTool)).RaiseChanged();
            }, (tick, buttons, form) => SceneState.GetActiveWorkspace() == null);
            Assert.Equal(copy, job.Path);
            Assert.Equal(File.ReadAllBytes(written.Path), File.ReadAllBytes(copy));
        }
        finally
        {
            SceneState.extraObjects.Remove(job);
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(profile);
            SceneState.SetSlicer(slicer);
            File.Delete(written.Path);
            File.Delete(copy);
        }
    }

    [Fact]
    public void DiagnoseSliceJobFindsNoIslandInACubesJobAndMarksTheLargestAreaOfEachLayerAboveTheFirst() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var machine = SceneState.GetMachine();
        // A 2 mm cube's 20-layer job, read back and selected by a click on its node in the job tree.
        PrintJob written = SliceJobTests.WriteJob(FCore.pelleria.SliceFormat.PhotonS, SliceJobTests.SliceCube(2f, 100));
        var job = new PhotonSFormat(written.Path);
        job.LoadSlices(() => false);
        SceneState.extraObjects.Add(job);
        try
        {
            new PrintJobNode(job).Click();
            AppHost.FindCommand(nameof(DiagnoseSliceJob)).RaiseChanged();
            var page = Assert.IsType<ParameterPanel2>(window.maf());
            page.TriggerSecondaryAction();
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (SceneState.GetActiveWorkspace() != null && watch.ElapsedMilliseconds < 20000)
                System.Windows.Forms.Application.DoEvents();
            Assert.Null(SceneState.GetActiveWorkspace());
            // Every layer stands on the one below: no unsupported region; each layer above the first has one region, the largest.
            Assert.Empty(job.Profile.GetFirstRegions());
            Assert.Equal(19, job.Profile.GetSecondRegions().Count);
        }
        finally
        {
            SceneState.extraObjects.Remove(job);
            SceneState.SetMachine(machine);
            File.Delete(written.Path);
        }
    });
}
