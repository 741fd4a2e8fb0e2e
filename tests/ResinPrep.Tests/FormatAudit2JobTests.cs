using System.IO;
using System.Linq;
using FCore.pelleria;
using Xunit;

/// <summary>Faults found by an audit of the scene layer's job writers (DataOptions, run by SliceJob2) and their read-back by the open.</summary>
[Collection(nameof(PrinterJobTests))]
public class FormatAudit2JobTests
{
    /// <summary>
    /// A 10 x 8 x 2 mm box sliced at 0.1 mm by the scene layer's slice job as its slice command starts it (SliceJob2 on the selected
    /// machine and profile), in the given format on a 100 x 80 px, 50 x 40 mm machine; the job is read back as the open reads it
    /// (BackgroundLoadJob -> DataOptions.CreateFromFile).
    /// </summary>
    internal static DataOptions SliceAndOpen(SliceFormat format)
    {
        DataOptions written = Slice(format);
        DataOptions read = null;
        new BackgroundLoadJob((failed, result, message) => read ??= (DataOptions)result, (m, c, t, d) => { }, written.Path, false).Run(true);
        File.Delete(written.Path);
        return read;
    }

    /// <summary>The slice of SliceAndOpen: the job as the slice job wrote it (its file or folder stays); pixelsX widens the machine's image, setUp fills the profile.</summary>
    internal static DataOptions Slice(SliceFormat format, int pixelsX = 100, System.Action<PrintProfile> setUp = null)
    {
        string path = Path.Combine(Path.GetTempPath(), "audit2-" + System.Guid.NewGuid().ToString("N"));
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = format, PixelsX = pixelsX, PixelsY = 80, SizeX = 50f, SizeY = 40f, SizeZ = 50f };
        var profile = new PrintProfile { LayerThickness = 100 };
        setUp?.Invoke(profile);
        PrintProfile before = AppSettings.GetPrintProfile();
        if (SceneState.GetSettings() == null) SceneState.SetSettings(new FCore.code.PelleRia());
        AppSettings.SetPrintProfile(profile);
        AppSettings.SetSliceEngine(profile.GetLayerCalculator());
        TopViewExporter renderer = CommandRegistry.FileCommand10;
        CommandRegistry.FileCommand10 ??= new TopViewExporter();
        DataOptions written = null;
        try
        {
            FileJobTests.WithInScene(FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 8f, 2f })), machine, () =>
            {
                var job = new SliceJob2(path, null, (cancelled, result, message) => Assert.Null(message), machine, profile);
                job.Run(true);
                written = job.GetExporter();
            });
        }
        finally { AppSettings.SetPrintProfile(before); AppSettings.SetSliceEngine(null); CommandRegistry.FileCommand10 = renderer; }
        return written;
    }

    /// <summary>The written job opened by the scene layer's open (BackgroundLoadJob) under the given name's extension, without an error.</summary>
    private static DataOptions OpenedAs(string written, string extension)
    {
        string path = written + extension;
        File.Move(written, path);
        string error = null;
        DataOptions read = null;
        new BackgroundLoadJob((failed, result, message) => { error ??= message; read ??= (DataOptions)result; }, (m, c, t, d) => { }, path, false).Run(true);
        File.Delete(path);
        Assert.Null(error);
        return read;
    }

    private static SkiaSharp.SKBitmap Red()
    {
        var bitmap = new SkiaSharp.SKBitmap(32, 24);
        bitmap.Erase(new SkiaSharp.SKColor(248, 0, 0));
        return bitmap;
    }

    [Fact]
    public void PwsJobOfTheSceneLayerKeepsItsPreviewRedOnReadBack()
    {
        // The scene layer's PWS writer (DataOptions.CreateForFormat -> SlicerFileHeader) with a red preview and no layers,
        // read back as the open reads it (DataOptions.CreateFromFile -> SlicerFileHeader, whose words DecodeRle16RgbaLe unpacks).
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = SliceFormat.PWS, PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f };
        DataOptions written = DataOptions.CreateForFormat(Path.Combine(Path.GetTempPath(), "audit2-" + System.Guid.NewGuid().ToString("N")), machine, new PrintProfile(), Red(), 0, 0f);
        written.WriteToFile(() => false);
        DataOptions read = null;
        new BackgroundLoadJob((failed, result, message) => read ??= (DataOptions)result, (m, c, t, d) => { }, written.Path, false).Run(true);
        File.Delete(written.Path);
        Assert.Equal(new SkiaSharp.SKColor(248, 0, 0), Assert.Single(read.GetPreviewImages()).GetPixel(100, 80));
    }

    [Fact]
    public void PwsJobOfTheSliceSessionKeepsItsPreviewRedOnReadBack()
    {
        // The slice session's PWS writer (PrintJob.CreateForFormat -> ResinFile) with a red preview, read back by the open's reader.
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = SliceFormat.PWS, PixelsX = 100, PixelsY = 80, SizeX = 50f, SizeY = 40f };
        SceneState.SetMachine(machine);
        PrintJob written = PrintJob.CreateForFormat(Path.Combine(Path.GetTempPath(), "audit2-" + System.Guid.NewGuid().ToString("N")), machine, new PrintProfile(), Red(), 0, 0f);
        written.Export(() => false);
        var read = new ResinFile(written.Path);
        read.LoadSlices(() => false);
        File.Delete(written.Path);
        Assert.Equal(new SkiaSharp.SKColor(248, 0, 0), Assert.Single(read.GetPreviewBitmaps()).GetPixel(100, 80));
    }

    [Fact]
    public void PwsJobOfTheSceneLayersSliceHoldsTheBoxInEachLayerOnReadBack()
    {
        // Each layer's contours are rendered into the print area and encoded before the job is written (ElementContext's layer loop).
        var read = Assert.IsType<SlicerFileHeader>(SliceAndOpen(SliceFormat.PWS));
        Assert.Equal(new[] { 100, 80, 20 }, new[] { read.ResX, read.ResY, read.SliceCount });
        Assert.Equal(0.1f, read.ZThickness, 5);
        Assert.Equal(500f, read.XyPixelSize, 3);
        byte[] pixels = ((RasterLayer)read.Layers[10]).ProcessBytes(read, null);
        // 10 x 8 mm at 0.5 mm a pixel, from the plate's centre (pixel column 50) on: the print area is centred on 0,0.
        Assert.Equal(320, pixels.Count(p => p != 0));
        Assert.Equal(50, Enumerable.Range(0, pixels.Length).Where(i => pixels[i] != 0).Min(i => i % 100));
    }

    [Fact]
    public void PwsJobOfTheSliceSessionOpensWithItsLayers()
    {
        // A 2 mm cube in 20 layers from the slice session's PWS writer (ResinFile), opened by the scene layer's open under the
        // format's .GetIndices name (the writer's extension is a hidden string): SlicerFileHeader reads each layer record (BitmapSlice).
        PrintJob written = SliceJobTests.WriteJob(SliceFormat.PWS, SliceJobTests.SliceCube(2f, 100));
        DataOptions read = OpenedAs(written.Path, ".pws");
        Assert.IsType<SlicerFileHeader>(read);
        Assert.Equal(20, read.Layers.Count);
        Assert.Equal(100, ((RasterLayer)read.Layers[10]).ProcessBytes((SlicerFileHeader)read, null).Count(p => p != 0));
    }

    [Fact]
    public void OsfJobOfTheSceneLayerStoresTheWholeNormalLiftAsItsLiftTotal()
    {
        // The scene layer's OSF writer (SliceJob2 -> SliceFile): the lift total is the slow plus the fast distance, as its bottom
        // and retract totals are; opened under the format's .osf name (the writer's extension is a hidden string) as the open
        // reads it (DataOptions.CreateFromFile -> SliceFile).
        DataOptions written = Slice(SliceFormat.OSF, setUp: p => (p.ZLiftDistance, p.ZLiftDistanceFast, p.ZLiftDistanceBottom, p.ZLiftDistanceFastBottom) = (3f, 4f, 2f, 5f));
        var osf = Assert.IsType<SliceFile>(OpenedAs(written.Path, ".osf"));
        Assert.Equal(new[] { 7f, 7f }, new[] { osf.ZLiftDistanceBottomTotal, osf.ZLiftDistanceTotal });
    }
}
