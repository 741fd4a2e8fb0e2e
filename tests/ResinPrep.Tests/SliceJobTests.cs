using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FCore.code;
using FCore.objects;
using FCore.pelleria;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SliceJobTests
{
    private static ObjectGroup ImportCube(float size) => ImportBox(new[] { 0f, 0f, 0f }, new[] { size, size, size });

    /// <summary>A box part from min to max, read by the STL importer in console mode as the console's open does.</summary>
    internal static ObjectGroup ImportBox(float[] min, float[] max)
    {
        if (SceneState.GetSettings() == null) SceneState.SetSettings(new PelleRia());
        AppStartup.consoleMode = true;
        string stl = BinaryStlBox.Write(min, max);
        var importer = new StlImporter(null, null, stl) { SkipPlacement = true };
        importer.Start2(true);
        File.Delete(stl);
        importer.ProcessImports();
        return importer.Objects.Single();
    }

    internal static List<BuildLayer> SliceCube(float size, int layerMicrons)
    {
        ObjectGroup cube = ImportCube(size);
        var profile = new PrintProfile { LayerThickness = layerMicrons };
        SceneState.SetPrintProfile(profile);
        SceneState.SetSlicer(profile.CreateLayerModel());
        SceneState.GetSlicer().CreateZLayers(new List<ObjectGroup> { cube }, profile);
        return SliceSession.CreateLayerSlicer(new List<ObjectGroup> { cube }, null, new List<CorrectionBase>(),
            new List<SupportCommandBase>(), () => false, layerMicrons * 0.001f, new Stopwatch()).Layers;
    }

    internal static PrintJob WriteJob(SliceFormat format, List<BuildLayer> layers)
    {
        var machine = new Machine { SliceFormatId = format, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f };
        SceneState.SetMachine(machine);
        string path = Path.Combine(Path.GetTempPath(), "job-" + Guid.NewGuid().ToString("N"));
        PrintJob job = PrintJob.CreateForFormat(path, machine, SceneState.GetPrintProfile(), null, layers.Count, 0f);
        job.ApplySlices(layers);
        job.LayerCount = job.Slices.Count;
        job.ProcessSlices(new List<TimedOperation>(), new List<ReportCollector> { new LayerReport() }, false, () => false);
        job.Export(() => false);
        return job;
    }

    [Fact]
    public void SlicingACubeGivesOneLayerPerLayerHeightWithTheCubeSectionInEach()
    {
        List<BuildLayer> layers = SliceCube(10f, 50);

        Assert.Equal(200, layers.Count);
        Chunk outline = Assert.Single(layers[100].GetItems());
        Assert.Equal(100.0, outline.GetArea(), 3);
        Assert.Equal(0.05f, layers[100].ThicknessMm, 5);
    }

    [Fact]
    public void CxdlpJobWrittenFromTheSlicedCubeCarriesMagicResolutionAndLayerCount()
    {
        List<BuildLayer> layers = SliceCube(2f, 100);
        PrintJob job = WriteJob(SliceFormat.CXDLP, layers);

        byte[] file = File.ReadAllBytes(job.Path);
        byte[] magic = CxdlpFormat.FixedText(EncodedStringTable.LookupString(-2032628392), 9);
        Assert.Equal(new byte[] { 0, 0, 0, 9 }, file.Take(4).ToArray());
        Assert.Equal(magic, file.Skip(4).Take(9).ToArray());
        Assert.Equal(new byte[] { 0, 2 }, file.Skip(13).Take(2).ToArray());
        Assert.Equal(magic, file.Skip(file.Length - 9).ToArray());

        var read = new CxdlpFormat(job.Path);
        read.LoadSlices(() => false);
        Assert.Equal(120, read.ResolutionX);
        Assert.Equal(80, read.ResolutionY);
        Assert.Equal(0.1f, read.LayerHeight, 5);
        Assert.Equal(20u, read.LayerCount2);
        Assert.Equal(20, read.Slices.Count);
        byte[] pixels = ((PackedLayerData)read.Slices[10]).Decode(read);
        Assert.Equal(100, pixels.Count(p => p == 255));
        Assert.Equal(100, pixels.Count(p => p != 0));
        Assert.Equal(255, pixels[35 * 120 + 65]);
        File.Delete(job.Path);
    }

    [Fact]
    public void PhotonSJobWrittenFromTheSlicedCubeCarriesVersionPixelSizeAndLayerCount()
    {
        List<BuildLayer> layers = SliceCube(2f, 100);
        PrintJob job = WriteJob(SliceFormat.PhotonS, layers);

        byte[] file = File.ReadAllBytes(job.Path);
        Assert.Equal(new byte[] { 0, 0, 0, 2, 0, 49 }, file.Take(6).ToArray());
        Assert.Equal(0.2, BitConverter.ToDouble(file.Skip(6).Take(8).Reverse().ToArray(), 0), 6);
        Assert.Equal(0.1, BitConverter.ToDouble(file.Skip(14).Take(8).Reverse().ToArray(), 0), 6);

        var read = new PhotonSFormat(job.Path);
        read.LoadSlices(() => false);
        Assert.Equal(20u, read.SliceCount);
        Assert.Equal(20, read.Slices.Count);
        Assert.Equal(0.2, read.XyResolution, 6);
        var layer = (RunLengthImage)read.Slices[10];
        Assert.Equal(120u, layer.Width);
        Assert.Equal(80u, layer.Height);
        byte[] pixels = layer.GetDecodedPixels(read);
        Assert.Equal(100, pixels.Count(p => p != 0));
        File.Delete(job.Path);
    }

    [Fact]
    public void ACancelledSliceKeepsItsLayersEmpty()
    {
        ObjectGroup cube = ImportCube(1f);
        var profile = new PrintProfile { LayerThickness = 100 };
        SceneState.SetPrintProfile(profile);
        SceneState.SetSlicer(profile.CreateLayerModel());
        SceneState.GetSlicer().CreateZLayers(new List<ObjectGroup> { cube }, profile);

        List<BuildLayer> layers = SliceSession.CreateLayerSlicer(new List<ObjectGroup> { cube }, null, new List<CorrectionBase>(),
            new List<SupportCommandBase>(), () => true, 0.1f, new Stopwatch()).Layers;

        Assert.Equal(10, layers.Count);
        Assert.All(layers, layer => Assert.Empty(layer.GetItems()));
    }

    [Fact]
    public void CxdlpReaderRefusesAHeaderLongerThanTheFile()
    {
        PrintJob job = WriteJob(SliceFormat.CXDLP, SliceCube(1f, 100));
        byte[] file = File.ReadAllBytes(job.Path);
        file[0] = 0x7f;
        File.WriteAllBytes(job.Path, file);

        Assert.Throws<InvalidDataException>(() => new CxdlpFormat(job.Path).LoadSlices(() => false));
        File.Delete(job.Path);
    }

    [Fact]
    public void SliceCommandRunFromTheConsoleSlicesTheSceneIntoAJobAtTheGivenPath()
    {
        Machine machineBefore = SceneState.GetMachine();
        PrintProfile profileBefore = SceneState.GetPrintProfile();
        SceneState.SetMachine(new Machine { SliceFormatId = SliceFormat.CXDLP, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f, SizeZ = 50f, SliceJobName = "cube" });
        SceneState.SetPrintProfile(new PrintProfile { LayerThickness = 100 });
        SceneState.SetSlicer(SceneState.GetPrintProfile().CreateLayerModel());
        SceneState.stlObjects.Add(ImportCube(2f));
        string path = Path.Combine(Path.GetTempPath(), "slice-" + Guid.NewGuid().ToString("N"));
        try
        {
            Assert.Equal(CommandResult.BackgroundWorkStarted, new SliceCommand().Run(new[] { "folder=" + path }));
            for (int i = 0; i < 200 && SceneState.GetActiveWorkspace().IsRunning(); i++) System.Threading.Thread.Sleep(20);

            // The session ends; its job file (the path with the format's extension) holds the cube's 20 layers.
            Assert.False(SceneState.GetActiveWorkspace().IsRunning());
            path = ((SliceSession)SceneState.GetActiveWorkspace()).GetExporter().Path;
            var read = new CxdlpFormat(path);
            read.LoadSlices(() => false);
            Assert.Equal(20, read.Slices.Count);
            Assert.Equal(100, ((PackedLayerData)read.Slices[10]).Decode(read).Count(p => p != 0));
        }
        finally
        {
            SceneState.SetActiveWorkspace(null);
            SceneState.stlObjects.Clear();
            File.Delete(path);
            SceneState.SetMachine(machineBefore);
            SceneState.SetPrintProfile(profileBefore);
        }
    }

    [Fact]
    public void SliceCommandRunOnAnEmptySceneEndsFailedWithoutAJob()
    {
        Machine machineBefore = SceneState.GetMachine();
        PrintProfile profileBefore = SceneState.GetPrintProfile();
        if (SceneState.GetSettings() == null) SceneState.SetSettings(new PelleRia());
        SceneState.SetMachine(new Machine { SliceFormatId = SliceFormat.CXDLP, SizeX = 24f, SizeY = 16f, SizeZ = 50f, SliceJobName = "cube" });
        SceneState.SetPrintProfile(new PrintProfile { LayerThickness = 100 });
        SceneState.SetSlicer(SceneState.GetPrintProfile().CreateLayerModel());
        string name = "slice-" + Guid.NewGuid().ToString("N");
        try
        {
            new SliceCommand().Run(new[] { Path.Combine(Path.GetTempPath(), name) });
            for (int i = 0; i < 200 && SceneState.GetActiveWorkspace().IsRunning(); i++) System.Threading.Thread.Sleep(20);

            Assert.False(SceneState.GetActiveWorkspace().IsRunning());
            Assert.True(SceneState.GetActiveWorkspace().HasFailed());
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), name + "*"));
        }
        finally
        {
            SceneState.SetActiveWorkspace(null);
            SceneState.SetMachine(machineBefore);
            SceneState.SetPrintProfile(profileBefore);
        }
    }

    // The files given as start arguments, opened as the window's start opens them; waits until the window lists the parts. The recent
    // files the open adds them to are put back.
    internal static void OpenAtStart(params string[] stls)
    {
        var recent = AppSettings.GetAppSettings().RecentFiles?.ToList();
        try
        {
            ConfigLoader.ProcessStartupArgs(stls);
            FileWorkflow.OpenStartupFiles();
            FileWorkflow.PendingFiles.Clear();
            for (int i = 0; i < 300 && (AppSettings.LoadedModels.Count < stls.Length || AppSettings.GetActiveView() != null); i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        }
        finally { AppSettings.GetAppSettings().RecentFiles = recent; }
    }

    // The files given as start arguments, opened as the window's start opens them (and deleted), each part selected as a click on it
    // in the part list selects it; the parts the window lists.
    internal static RenderContext[] SelectedAtStart(params string[] files)
    {
        try { OpenAtStart(files); }
        finally { foreach (string file in files) File.Delete(file); }
        Assert.Equal(files.Length, AppSettings.LoadedModels.Count);
        AppSettings.LoadedModels.ForEach(part => part.Select(0u));
        return AppSettings.LoadedModels.ToArray();
    }

    // The sample machine (120 x 80 px on 24 x 16 mm) at 0.1 mm layers and the slice folder, as the user sets them; a
    // cube given as start argument, opened as the window's start opens it.
    private static RenderContext OpenCubeToSlice()
    {
        Machine machine = SceneState.GetMachine();
        machine.PixelsX = 120; machine.PixelsY = 80; machine.SizeX = 24f; machine.SizeY = 16f;
        // The dialog wants one of the name tokens in the machine's slice file name (the stand-in's text for it), as the user types it.
        machine.SliceFileName = EncodedStringTable.LookupString(-2032622643);
        SceneState.GetPrintProfile().LayerThickness = 100;
        SceneState.GetSettings().DefaultSliceFolder = Path.GetTempPath();
        string stl = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 4f, 4f, 4f });
        // The white label's texts the start applies (the project file's extension is one).
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        OpenAtStart(stl);
        File.Delete(stl);
        return Assert.Single(AppSettings.LoadedModels);
    }

    [Fact]
    public void SliceDialogOkSlicesTheOpenedCubeWithItsToolbarSupportsIntoTheMachinesJobFileWithTheProgressBarRunningToTheEnd() =>
        SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = OpenCubeToSlice();
        // The default Png machine; its layer files named by their index, as the user types the token.
        Assert.Equal(SliceFormat.Png, SceneState.GetMachine().SliceFormatId);
        SceneState.GetMachine().SliceFileName += EncodedStringTable.LookupString(-2032468424);
        cube.SetMarked(true);
        // The support command's Generate supports it; a generation that went well tells nothing in a message box.
        CommandRegistry.SupportCommand2.RaiseChanged();
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () =>
        {
            PrinterJobTests.Click((ImageButton)typeof(SupportSettingsPanel).GetField("generateButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AppHost.ajpy().PeekActiveTool()));
            for (int i = 0; i < 300 && AppSettings.GetActiveView() != null; i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(30); }
        }));
        Assert.NotEmpty(cube.GetChildren());
        CommandRouter router = AppStartup.GetCommandRouter();
        AppStartup.SetCommandRouter(new CommandRouter());
        var bar = new List<int>();
        SliceSession session = null;
        ProgressIndicator progress = null;
        List<string> overview = null;
        try
        {
            int ticks = 0;
            // A slice that went well tells nothing in a message box.
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () => ticks = PrinterJobTests.Modal(() => CommandRegistry.ExportCommand1.RaiseChanged(), (tick, buttons, form) =>
            {
                if (tick != 2) return false;
                progress = PrinterJobTests.Controls(form).OfType<ProgressIndicator>().Single();
                overview = PrinterJobTests.Controls(form).OfType<ZalvaRa.ThumbnailListView<LayerPreview>>().Single().Items.Cast<ThumbnailListItem>().Select(i => i.Caption).ToList();
                PrinterJobTests.Click(buttons.Single(b => b.Heading() == "OK"));
                // The session's progress goes to the dialog (on the window's thread): the bar is read after each step.
                session = (SliceSession)SceneState.GetActiveWorkspace();
                LogCallback show = session.GetContext();
                session.SetContext((text, current, total, detail) => { show(text, current, total, detail); bar.Add(progress.Value); });
                return false;
            })));

            // The dialog closed itself after the slice; its bar ran up to 100 and was put back to 0.
            Assert.InRange(ticks, 2, 50);
            // Its overview listed the opened cube, then the totals.
            Assert.Equal(new[] { cube.Name, LocalizedStrings.ResourceText0342() }, overview);
            Assert.False(session.HasFailed());
            Assert.Null(SceneState.GetActiveWorkspace());
            Assert.Contains(bar, v => v > 0 && v < 100);
            Assert.Equal(100, bar.Last());
            Assert.Equal(0, progress.Value);
            // Each layer's image is written under the job's path, as SliceImageExporter.WriteSlice names it.
            var files = session.GetExporter().Slices.Cast<PngCodec>().Select(c => session.GetExporter().Path + FileSystemHelper.GetSeparator() + c.Filename).ToList();
            // The cube stands on its supports at the support profile's lift: its 40 layers hold its 4 x 4 mm (20 x 20 px)
            // footprint, the layers under it the supports.
            var lit = files.Select(f => { using (var image = SkiaSharp.SKBitmap.Decode(f)) { File.Delete(f); return image.Pixels.Count(p => p.Red != 0); } }).ToList();
            Assert.Equal((int)Math.Round((AppSettings.GetSupportProfile().PlaceAboveBaseAmount + 4f) / 0.1f), lit.Count);
            Assert.All(lit.Skip(lit.Count - 40), n => Assert.Equal(400, n));
            Assert.All(lit.Take(lit.Count - 40), n => Assert.InRange(n, 1, 399));
        }
        finally
        {
            AppStartup.SetCommandRouter(router);
            FileWorkflow.SetCurrentFilePath(string.Empty);
            if (session?.GetExporter() != null) Directory.Delete(session.GetExporter().Path);
        }
    });

    [Fact]
    public void ASliceWhoseJobArchiveCannotBeWrittenTellsTheUserWhyInAnErrorBox() => SceneJobTests.InShownWindow(view =>
    {
        OpenCubeToSlice();
        // The machine's job zipped, as the user ticks it; a folder stands where the archive goes.
        SceneState.GetMachine().Zip = true;
        string job = null;
        CommandRouter router = AppStartup.GetCommandRouter();
        AppStartup.SetCommandRouter(new CommandRouter());
        try
        {
            string[] boxes = LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () => PrinterJobTests.Modal(() => CommandRegistry.ExportCommand1.RaiseChanged(), (tick, buttons, form) =>
            {
                if (tick == 2)
                {
                    var panel = (PrintSetupPanel)((System.EventHandler)typeof(DirectoryStore).GetField("completed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form)).Target;
                    job = panel.BuildOutputFileName();
                    Directory.CreateDirectory(PrintJob.CreateForFormat(job, SceneState.GetMachine(), SceneState.GetPrintProfile(), null, 0, 0f).GetZipFilePath());
                    PrinterJobTests.Click(buttons.Single(b => b.Heading() == "OK"));
                }
                // A failed slice keeps the dialog open: it is closed once the slice has ended.
                return tick > 2 && SceneState.GetActiveWorkspace() == null;
            }));
            // The slice's end tells why in an error box: the job could not be written.
            Assert.Equal(new[] { ResourceStrings2.ErrorTitle() }, boxes);
            Assert.StartsWith("error: " + ResourceStrings2.ErrorTitle() + ": " + LocalizedStrings.LocalizedText2032499183(), AppStartup.GetErrorLogger().GetEntries().Last());
        }
        finally
        {
            AppStartup.SetCommandRouter(router);
            FileWorkflow.SetCurrentFilePath(string.Empty);
            foreach (string entry in Directory.GetFileSystemEntries(Path.GetTempPath(), Path.GetFileName(job) + "*")) if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
        }
    });
}
