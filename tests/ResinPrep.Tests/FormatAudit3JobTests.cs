using System.IO;
using System.Linq;
using FCore.pelleria;
using Xunit;

/// <summary>Faults in the scene layer's job writers (SliceJob2 -> DataOptions), the folder and SDK formats.</summary>
[Collection(nameof(PrinterJobTests))]
public class FormatAudit3JobTests
{
    /// <summary>The job's output (its folder and the files named from it: the layer names are hidden strings) is removed.</summary>
    internal static void Delete(DataOptions written)
    {
        foreach (string entry in Directory.GetFileSystemEntries(Path.GetDirectoryName(written.Path), Path.GetFileName(written.Path) + "*"))
        {
            if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
        }
    }

    [Fact]
    public void TiffJobOfTheSceneLayersSliceKeepsEachLayerAsTheTiffItRendered()
    {
        // TiffCodec renders each layer straight into a TIFF (PageDescriptor); the layer loop keeps it as it is (ApplyRemainingSteps encoded it again).
        var written = Assert.IsType<ImageInfo2>(FormatAudit2JobTests.Slice(SliceFormat.Tiff8));
        Delete(written);
        Assert.Equal(20, written.Layers.Count);
        // Read with LibTiff itself (TiffCodec's reader opens under hidden mode strings).
        using var tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("layer", "r", new MemoryStream(((TiffCodec)written.Layers[10]).GetImageData()), new BitMiracle.LibTiff.Classic.TiffStream());
        var row = new byte[100];
        int lit = 0;
        for (int y = 0; y < 80; y++)
        {
            tiff.ReadScanline(row, y);
            lit += row.Count(p => p != 0);
        }
        Assert.Equal(new[] { 100, 80, 8 }, new[] { tiff.GetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH)[0].ToInt(), tiff.GetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH)[0].ToInt(), tiff.GetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE)[0].ToInt() });
        Assert.Equal(320, lit);
    }

    [Fact]
    public void RavJobOfTheSceneLayersSliceKeepsEachLayerAsThePngItRendered()
    {
        // RavPrintJob's loop renders each layer twice into PNGs (PngImageWriter) and keeps them after ApplyRemainingSteps.
        var written = Assert.IsType<RavPrintJob>(FormatAudit2JobTests.Slice(SliceFormat.PulseSlicer_RAV));
        Delete(written);
        Assert.Equal(20, written.Layers.Count);
        // The first image holds the box (one material: every contour), the second none; both are PNGs as rendered.
        var layer = (PngImageFormat)written.Layers[10];
        layer.SetImageData(layer.GetDataBytes());
        Assert.Equal(320, layer.ProcessBytes(written, null).Count(p => p != 0));
        layer.SetImageData(layer.GetAuxBytes());
        Assert.Equal(0, layer.ProcessBytes(written, null).Count(p => p != 0));
    }

    [Fact]
    public void RavJobOfTheSceneLayersSliceLeavesTheJobUnselected()
    {
        // CleanMemoryPeriodically, which the RAV loop calls for each layer from parallel threads, is the memory clean-up, not the job's select
        // (SetLayerIndex: a set no thread guards, and the loaded flag the job panels show the selected job by).
        var written = Assert.IsType<RavPrintJob>(FormatAudit2JobTests.Slice(SliceFormat.PulseSlicer_RAV));
        Delete(written);
        Assert.False(written.IsLoadedFlag());
        Assert.False(written.IsLayerSet(10));
    }

    [Fact]
    public void CtbSdkJobOfTheSceneLayersSliceOpensItsSdkWriter()
    {
        // CtbExportJob writes through the CTB SDK: its open (writer, header, previews), layer and close steps take the place of
        // FileFormatBase's file stream steps (OpenOutput, WriteItemAt, CloseStreams). Here the SDK is a stand-in that is absent.
        var error = Assert.Throws<System.NotSupportedException>(() => FormatAudit2JobTests.Slice(SliceFormat.CTBSdk));
        Assert.Contains("CTB SDK", error.Message);
    }
}
