using System.IO;
using FCore.pelleria;
using Xunit;

/// <summary>Faults found by an audit of the scene layer's job writers (DataOptions, run by SliceJob2) and their read-back by the open.</summary>
[Collection(nameof(PrinterJobTests))]
public class FormatAudit2JobTests
{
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
}
