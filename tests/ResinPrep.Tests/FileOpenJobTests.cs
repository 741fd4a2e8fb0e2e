using System.IO;
using System.Linq;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class FileOpenJobTests
{
    // FileJobTests' set-up: settings, machine, error logger and theme, as the start leaves them.
    public FileOpenJobTests() => new FileJobTests();

    /// <summary>The part in the STL file sliced at 1 mm (TimelineBuilder, as the slice session does), written by the CLI job of its format and opened again by the open (ConfigLoader -> CliFileImporter) as curves.</summary>
    private static CurvesDisplay CliJobOpenedBack(string stl)
    {
        string dir = Path.Combine(Path.GetTempPath(), "cli_" + Path.GetRandomFileName()), path = dir + ".cli";
        FileJobTests.WithInScene(FileJobTests.OpenedStl(stl), new FCore.pelleria.Machine { PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f }, () =>
        {
            var builder = new TimelineBuilder(LayerMath.RoundXYThickness(LayerMath.PartBoundsMm(AppSettings.LoadedModels), 1f), true);
            foreach (var part in AppSettings.LoadedModels) builder.AddEntriesFromProvider(part);
            builder.BuildTimeline(0f);
            DataOptions job = DataOptions.CreateForFormat(dir, new FCore.pelleria.Machine { SliceFormatId = FCore.pelleria.SliceFormat.CLI }, new FCore.pelleria.PrintProfile(), null, builder.Channels.Count, 1f);
            job.SetLayers(builder.Channels);
            job.WriteToFile(() => false);
        });
        // The job's file name ends in a hidden string: it is opened under the name a user would give it.
        File.Move(Assert.Single(Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(dir) + "*")), path);
        return Assert.IsType<CurvesDisplay>(Assert.Single(Assert.Single(OpenCli(path, true, 1000).Objects).GetLayers()));
    }

    /// <summary>Opens the CLI file (then deleted) as the open does (ConfigLoader.Load), as curves or a mesh, with a print profile of that layer thickness (µm).</summary>
    internal static ImportOperation OpenCli(string path, bool curves, int layerThickness)
    {
        var (settings, recent, profile, console) = (SceneState.GetSettings().ImportCliSettings, SceneState.GetSettings().RecentFiles?.ToList(), SceneState.GetPrintProfile(), AppStartup.consoleMode);
        ImportOperation import = null;
        try
        {
            SceneState.GetSettings().ImportCliSettings = new FCore.pelleria.FImportCliSettings { ImportSLC = curves, KeepSLCFile = true, ReduceMesh = false };
            SceneState.SetPrintProfile(new FCore.pelleria.PrintProfile { LayerThickness = layerThickness });
            AppStartup.consoleMode = true;
            ConfigLoader.Load(path, false, true, true, true, i => import = i);
        }
        finally
        {
            (SceneState.GetSettings().ImportCliSettings, SceneState.GetSettings().RecentFiles, AppStartup.consoleMode) = (settings, recent, console);
            SceneState.SetPrintProfile(profile);
            File.Delete(path);
        }
        return import;
    }

    /// <summary>A 20 mm box with a 10 mm cavity (its facets facing in) as a binary STL file.</summary>
    private static string HollowBoxStl()
    {
        string path = Path.Combine(Path.GetTempPath(), "hollow_" + Path.GetRandomFileName() + ".stl");
        float[][] outer = BinaryStlBox.Corners(new[] { 0f, 0, 0 }, new[] { 20f, 20, 20 }), inner = BinaryStlBox.Corners(new[] { 5f, 5, 5 }, new[] { 15f, 15, 15 });
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(new byte[80]);
            w.Write(24u);
            foreach (var (v, f) in BinaryStlBox.Faces.Select(f => (outer, f)).Concat(BinaryStlBox.Faces.Select(f => (inner, new[] { f[0], f[2], f[1] }))))
            {
                w.Write(new byte[12]);
                foreach (float c in f.SelectMany(i => v[i])) w.Write(c);
                w.Write((ushort)0);
            }
        }
        return path;
    }

    [Fact]
    public void CliJobOfASlicedBoxOpensBackWithItsLayersAndOutlines()
    {
        // Each layer's top, one outer outline of 8 points (corners and mid-edge points) from 0,0 to 10,20.
        CurvesDisplay contours = CliJobOpenedBack(BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 10f, 20f, 3f }));
        Assert.Equal(new[] { 1f, 2f, 3f }, contours.GetLayers().Keys);
        Assert.All(contours.GetLayers().Values, layer =>
        {
            var p = Assert.Single(layer);
            Assert.Equal(new[] { 8, 0, 10, 0, 20 }, new[] { p.Length, (int)p.Min(c => c.X), (int)p.Max(c => c.X), (int)p.Min(c => c.Y), (int)p.Max(c => c.Y) });
        });
    }

    [Fact]
    public void ReduceMeshFromItsToolbarButtonOpensItsPanelOnTheSceneAndHalvesAGrid() => SceneJobTests.InShownWindow(view =>
    {
        // The flat 32-triangle grid of the reduce job's own test.
        var grid = SceneJobTests.FlatGrid(out _);
        AppSettings.LoadedModels.Add(grid);
        ToolbarClickJobTests4.ClickToolbar<ReduceMeshTool>();
        Assert.IsType<SummaryPanel>(AppHost.GetToolHost().PeekActiveTool());
        // 50 % of the triangles, applied: the run ends on the window's thread and leaves one undo step.
        PanelControls().OfType<System.Windows.Forms.NumericUpDown>().Single().Value = 50;
        ApplyPanel();
        Mesh reduced = Assert.Single(grid.GetMeshes());
        Assert.Equal(16, reduced.GetTriangles().Length);
        Assert.Equal(new[] { 0f, 0f, 10f, 10f }, new[] { reduced.GetBounds().Min.X, reduced.GetBounds().Min.Y, reduced.GetBounds().Max.X, reduced.GetBounds().Max.Y });
    });

    [Fact]
    public void FinishInfillFromItsToolbarButtonLinesTheCavityOfAHollowBoxAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        // The hollow box opened by the STL importer.
        FCore.objects.RenderContext box = FileJobTests.OpenedStl(HollowBoxStl());
        AppSettings.LoadedModels.Add(box);
        bool tip = AppSettings.GetSettings().FinishInfillShowTip;
        AppSettings.GetSettings().FinishInfillShowTip = false;
        try
        {
            ToolbarClickJobTests4.ClickToolbar<InfillTool>();
            Assert.IsType<FinishInfillPage>(AppHost.GetToolHost().PeekActiveTool());
            ApplyPanel();
        }
        finally { AppSettings.GetSettings().FinishInfillShowTip = tip; }
        // The rays' lines (1 mm thick, 8 mm apart) joined in one mesh that spans the cavity only.
        Mesh lines = Assert.Single(Assert.Single(box.GetChildren()).GetChildren());
        Assert.Equal(new[] { 4.5f, 15.5f }, new[] { lines.GetBounds().Min.X, lines.GetBounds().Max.Z }.Select(v => (float)System.Math.Round(v, 3)));
        AppSettings.UndoStack.Undo();
        Assert.Empty(box.GetChildren());
    });

    [Fact]
    public void StlExportWithSeparateFilesWritesEachOpenedPartAndItsSupportsToFilesOfTheirOwn()
    {
        // The File menu's STL exporter (FileWorkflow.ExportFile's StlExporter2) with the dialog's "separate files" and "separate support files" ticked.
        string path = Path.Combine(Path.GetTempPath(), "sep_" + Path.GetRandomFileName() + ".stl");
        var parts = new[] { 3f, 5f }.Select(h => FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 10f, 10f, h }))).ToList();
        parts[0].Name = "a";
        parts[1].Name = "b";
        AppSettings.LoadedModels.AddRange(parts);
        try
        {
            FileJobTests.RunExport(new StlExporter2(null, null, path, new FCore.pelleria.FExportStlSettings { SeperateFiles = true, SeperateSupportFiles = true, SeperateSupportFilesSuffix = "_s" }, false));
            // Behind the folder path and the program's separator (a hidden string): a file per part with its 12 facets up to its height, one per part's supports (none).
            byte[] Bytes(string name) => File.ReadAllBytes(path + FileSystemHelper.GetSeparator() + name);
            float Top(byte[] b) => Enumerable.Range(0, 36).Max(k => System.BitConverter.ToSingle(b, 84 + k / 3 * 50 + 12 + k % 3 * 12 + 8));
            Assert.Equal(new[] { 12u, 12u, 0u, 0u }, new[] { "a.stl", "b.stl", "a_s.stl", "b_s.stl" }.Select(n => System.BitConverter.ToUInt32(Bytes(n), 80)));
            Assert.Equal(new[] { 3f, 5f }, new[] { Top(Bytes("a.stl")), Top(Bytes("b.stl")) });
            Assert.True(Directory.Exists(path));
        }
        finally
        {
            foreach (var part in parts) AppSettings.LoadedModels.Remove(part);
            foreach (string f in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(path) + "*")) if (Directory.Exists(f)) Directory.Delete(f, true); else File.Delete(f);
        }
    }

    private static System.Windows.Forms.Control[] PanelControls() => System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(PrinterJobTests.Controls).ToArray();

    /// <summary>Clicks the open panel's apply button; its run ends on the window's thread and leaves <paramref name="steps"/> undo steps.</summary>
    internal static void ApplyPanel(int steps = 1)
    {
        PrinterJobTests.Click(PanelControls().OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return AppSettings.UndoStack.GetCount() == steps; }, 20000));
    }
}
