using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class FileExportJobTests
{
    // FileJobTests' set-up: settings, machine, error logger and theme, as the start leaves them.
    public FileExportJobTests() => new FileJobTests();

    private static string Temp(string ext) => Path.Combine(Path.GetTempPath(), "exp_" + Path.GetRandomFileName() + ext);

    /// <summary>A box opened by the open command's STL importer (FileWorkflow.OpenFile), put into that scene for the action on a 100 x 80 px, 50 x 40 mm machine.</summary>
    private static void WithSceneBox(float[] max, System.Action action, float[] min = null) =>
        FileJobTests.WithInScene(FileJobTests.OpenedStl(BinaryStlBox.Write(min ?? new[] { 0f, 0, 0 }, max)), new FCore.pelleria.Machine { PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f }, action);

    private static void Run(BackgroundTask task) => FileJobTests.RunExport(task);

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void SvgExportWritesOneContourPerLayerInPixelsOrMillimetres(bool joined, bool mm)
    {
        string path = Temp(".svg");
        // The exporter FileWorkflow.ExportFile makes for ".svg" with the settings its dialog gives (the dialog itself,
        // SettingsEditor, can't be built: its panel asks the control factory for parts under names no factory has).
        var settings = new FCore.pelleria.FExportSvgSettings { LayerThickness = 1f, JoinAllSVGLayersInOneFile = joined, SizeInMm = mm };
        try
        {
            WithSceneBox(new[] { 10f, 20f, 3f }, () => Run(new SvgExporter(null, null, path, settings, false)));
            // One file per layer is named by its index behind the folder path and the program's separator (a hidden string).
            string[] files = joined ? new[] { path } : Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(path) + FileUtils.DirectorySeparator() + "*");
            Assert.Equal(joined ? 1 : 3, files.Length);
            string text = string.Concat(files.Select(File.ReadAllText));
            // Paths: one "M x,y" per contour, numbers in the program's format (a hidden string); 2 px a millimetre.
            string F(float v) => v.ToString(ResourceStrings.GetString(1582503692));
            float scale = mm ? 1f : 2f;
            Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(text, "M").Count);
            Assert.Contains(" L" + F(10 * scale) + "," + F(20 * scale) + " ", text);
        }
        finally
        {
            foreach (string f in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(path) + "*")) if (Directory.Exists(f)) Directory.Delete(f, true); else File.Delete(f);
        }
    }

    [Fact]
    public void SvgLimitedToTheBoundingBoxStartsThePartAtTheCornerInPixels()
    {
        // A 10 x 20 mm box standing 10 mm and 20 mm from the origin; 2 px a millimetre.
        string path = Temp(".svg");
        var settings = new FCore.pelleria.FExportSvgSettings { LayerThickness = 1f, JoinAllSVGLayersInOneFile = true, SizeLimitToBoundingBox = true };
        try
        {
            WithSceneBox(new[] { 20f, 40f, 1f }, () => Run(new SvgExporter(null, null, path, settings, false)), new[] { 10f, 20f, 0f });
            string text = File.ReadAllText(path);
            string F(float v) => v.ToString(ResourceStrings.GetString(1582503692));
            Assert.Contains("width=\"" + F(20) + "\" height=\"" + F(40) + "\"", text);
            Assert.Contains(" L" + F(20) + "," + F(40) + " ", text);
            Assert.Contains(" L" + F(0) + "," + F(0) + " ", text);
        }
        finally { File.Delete(path); }
    }

    /// <summary>The user's part in the save dialog of Export selected: it is confirmed with the given path.</summary>
    internal sealed class ChosenPath : DialogFactory, IReportWriter
    {
        private string path;
        public ChosenPath(string path) => this.path = path;
        public IReportWriter CreateSession() => this;
        public string GetName() => path;
        public void SetName(string name) => path = name;
        public bool IsOpen() => true;
        public int GetCount() => 1;
        public void SetCount(int count) { }
        public string GetTag() => string.Empty;
        public void SetTag(string tag) { }
        public void WriteEntries(List<TemplateEntry> entries, bool append) { }
        public void Append(string key, string value) { }
        public bool IsClosed() => false;
        public string GetSource() => path;
        public void Dispose() { }
        public DialogBase CreateBuffer() => throw new System.NotSupportedException();
        public ColorPicker CreateStore() => throw new System.NotSupportedException();
        public ConfigurationSession CreateReader() => throw new System.NotSupportedException();
        public IViewportHost CreateGraphicsContext(int samples) => throw new System.NotSupportedException();
        public MainForm CreateTimer() => throw new System.NotSupportedException();
        public IToolItem CreateFileStore(string text, bool wrap = false) => throw new System.NotSupportedException();
        public IPrintMachine CreateDirectoryStore(string path, bool create = true) => throw new System.NotSupportedException();
    }

    /// <summary>A box opened as ConfigLoader does, for the scene that ConfigLoader's exports write.</summary>
    private static ObjectGroup GroupBox(float[] max)
    {
        string stl = BinaryStlBox.Write(new[] { 0f, 0, 0 }, max);
        var importer = new StlImporter(null, null, stl);
        importer.Start2(true);
        importer.SkipPlacement = true;
        importer.ProcessImports();
        File.Delete(stl);
        return Assert.Single(importer.Objects);
    }

    [Fact]
    public void ExportSelectedWritesOnlyTheSelectedPartsTriangles()
    {
        string path = Temp(".stl");
        ObjectGroup kept = GroupBox(new[] { 4f, 5f, 6f }), left = GroupBox(new[] { 10f, 20f, 30f });
        var (dialogs, scene, console) = (AppStartup.dialogFactory, SceneState.stlObjects.ToList(), AppStartup.consoleMode);
        try
        {
            AppStartup.consoleMode = true; // The export's end (ConfigLoader.CompleteExport) runs at once: the next save is not refused as busy.
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.AddRange(new[] { kept, left });
            // The File toolbar's Export selected (ExportSelectedCommand) with its save dialog confirmed: with nothing selected it only reports.
            AppStartup.dialogFactory = new ChosenPath(path);
            new ExportSelectedCommand().RaiseChanged();
            Assert.False(File.Exists(path));
            kept.Select(0u);
            new ExportSelectedCommand().RaiseChanged();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(path) && new FileInfo(path).Length == 84 + 12 * 50, 20000));
            byte[] bytes = File.ReadAllBytes(path);
            Assert.Equal(12u, System.BitConverter.ToUInt32(bytes, 80));
            float[] v = Enumerable.Range(0, 12).SelectMany(f => Enumerable.Range(0, 9).Select(i => System.BitConverter.ToSingle(bytes, 84 + 50 * f + 12 + 4 * i))).ToArray();
            Assert.Equal(new[] { 0f, 6f }, new[] { v.Min(), v.Max() });
        }
        finally
        {
            (AppStartup.dialogFactory, AppStartup.consoleMode) = (dialogs, console);
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.AddRange(scene);
            File.Delete(path);
        }
    }

    [Fact]
    public void CliJobWritesTheLayersContoursAsAsciiPolylines()
    {
        string dir = Temp("");
        try
        {
            WithSceneBox(new[] { 10f, 20f, 3f }, () =>
            {
                // The box sliced at 1 mm as the slice session does (TimelineBuilder), handed to the CLI job of its format.
                var builder = new TimelineBuilder(LayerMath.RoundXYThickness(LayerMath.PartBoundsMm(AppSettings.LoadedModels), 1f), true);
                foreach (var part in AppSettings.LoadedModels) builder.AddEntriesFromProvider(part);
                builder.BuildTimeline(0f);
                var machine = new FCore.pelleria.Machine { SliceFormatId = FCore.pelleria.SliceFormat.CLI };
                DataOptions job = DataOptions.CreateForFormat(dir, machine, new FCore.pelleria.PrintProfile(), null, builder.Channels.Count, 1f);
                job.SetLayers(builder.Channels);
                job.WriteToFile(() => false);
            });
            string[] lines = File.ReadAllLines(Assert.Single(Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(dir) + "*")));
            Assert.Contains("$$LAYERS/3", lines);
            // Each layer's top, then its outline (outer, 8 corners and mid-edge points, the first repeated) in mm from the origin.
            Assert.Equal(new[] { "$$LAYER/1", "$$LAYER/2", "$$LAYER/3" }, lines.Where(l => l.StartsWith("$$LAYER/")));
            var outlines = lines.Where(l => l.StartsWith("$$LINE2D/1,1,9,")).Select(l => l.Split('/')[1].Split(',').Skip(3).Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToList();
            Assert.Equal(3, outlines.Count);
            Assert.All(outlines, p => Assert.Equal(new[] { 0f, 10f, 0f, 20f }, new[] { p.Where((v, i) => i % 2 == 0).Min(), p.Where((v, i) => i % 2 == 0).Max(), p.Where((v, i) => i % 2 == 1).Min(), p.Where((v, i) => i % 2 == 1).Max() }));
            Assert.Contains("$$DIMENSION/1", lines);
        }
        finally { foreach (string f in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(dir) + "*")) if (Directory.Exists(f)) Directory.Delete(f, true); else File.Delete(f); }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CliOpensAsCurvesOrAsAMeshWithItsContoursByTheImportSettings(bool curves)
    {
        // The open's CLI reader (ConfigLoader -> CliFileImporter) in ASCII: a unit is $$DIMENSION mm; three layers of a 10 x 20 mm outline.
        string path = Temp(".cli");
        File.WriteAllText(path, "$$HEADERSTART\n$$ASCII\n$$DIMENSION/0.5\n$$ENDHEADER\n$$GEOMETRYSTART\n" + string.Concat(new[] { "0.2", "0.4", "0.6" }
            .Select(z => $"$$LAYER/{z}\n$$LINE2D/1,1,5,0,0,20,0,20,40,0,40,0,0\n")) + "$$GEOMETRYEND\n");
        ImportOperation import = FileOpenJobTests.OpenCli(path, curves, 100);
        Assert.Equal(curves ? 1 : 2, import.Objects.Count);
        var contours = Assert.IsType<CurvesDisplay>(Assert.Single(import.Objects.Last().GetLayers()));
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f }, contours.GetLayers().Keys);
        Assert.All(contours.GetLayers().Values, layer => Assert.Equal(4, Assert.Single(layer).Length));
        if (curves) return;
        var b = Assert.Single(import.Objects[0].GetMeshes()).GetBounds();
        Assert.Equal(new[] { 0f, 0f, 10f, 20f }, new[] { b.GetMin().X, b.GetMin().Y, b.GetMax().X, b.GetMax().Y });
        // Each contour's slab reaches one layer (0.1 mm) below it.
        Assert.Equal(new[] { 0f, 0.3f }, new[] { b.GetMin().Z, b.GetMax().Z });
    }
}
