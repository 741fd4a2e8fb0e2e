using System.IO;
using System.Linq;
using FCore.pelleria;
using Xunit;

/// <summary>The PNG-folder job (SliceDocument) and the CWS job built on it, sliced by the scene layer's slice (SliceJob2 -> DataOptions).</summary>
[Collection(nameof(PrinterJobTests))]
public class PngFolderJobTests
{
    /// <summary>Layer 10's PNG as the job holds it (the file names are hidden strings): columns, rows, bits per pixel, and its rows.</summary>
    private static (int[] info, byte[][] rows) Layer10(DataOptions written)
    {
        FormatAudit3JobTests.Delete(written);
        Assert.Equal(20, written.Layers.Count);
        var reader = new Hjg.Pngcs.PngReader(new MemoryStream(((RasterLayer)written.Layers[10]).GetImageData()));
        var info = reader.ImgInfo;
        var rows = Enumerable.Range(0, info.Rows).Select(y => { var row = new byte[info.BytesPerRow]; reader.ReadRowByte(row, y); return row; }).ToArray();
        reader.End();
        return (new[] { info.Cols, info.Rows, info.BitspPixel }, rows);
    }

    [Fact]
    public void PngFolderJobOfTheSceneLayersSliceWritesMirroredLayersAtTheMachinesBitDepth()
    {
        // Png24_MonoScreenXDir: 24 bits, three image bytes packed raw to one pixel (the job's IsMirrorX), so 300 px wide gives
        // 100 columns; the box's 60 x 16 lit bytes stay as they were rendered (unpacked, each would be three equal channels).
        var written = Assert.IsType<SliceDocument>(FormatAudit2JobTests.Slice(SliceFormat.Png24_MonoScreenXDir, 300));
        var (info, rows) = Layer10(written);
        Assert.Equal(new[] { 100, 80, 24 }, info);
        Assert.Equal(960, rows.Sum(r => r.Count(p => p != 0)));
    }

    [Fact]
    public void CwsJobOfTheSceneLayersSliceWritesEachLayerAsA32BitPng()
    {
        var written = Assert.IsType<CwsPrintFile>(FormatAudit2JobTests.Slice(SliceFormat.CWS));
        var (info, rows) = Layer10(written);
        Assert.Equal(new[] { 100, 80, 32 }, info);
        // 20 x 16 px of box; RGB equal, alpha opaque everywhere.
        Assert.Equal(320 * 3, rows.Sum(r => r.Where((p, i) => i % 4 != 3).Count(p => p != 0)));
        Assert.All(rows, r => Assert.All(r.Where((p, i) => i % 4 == 3), a => Assert.Equal(255, a)));
    }
}
