using System.IO;
using System.Linq;
using FCore.pelleria;
using Xunit;

/// <summary>Faults found by an audit of the job files each slice format writes (SliceJobTests and FormatJobTests run the formats).</summary>
[Collection(nameof(PrinterJobTests))]
public class FormatAuditJobTests
{
    [Fact]
    public void CtbV4JobIsWrittenUnderTheExtensionTheOpenReadsWithTheV4Reader()
    {
        // PrintJob.OpenFile opens the CXDLP extension with CxdlpFormat (versions 2 and 3), which misreads a version 4 file,
        // and the extension of key -2032528659 with CtbFile, the version 4 reader.
        // The slice session's writer for the machine's format (PrintJob.CreateForFormat) names the file it writes.
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = SliceFormat.CXDLP_V4 };
        PrintJob job = PrintJob.CreateForFormat(Path.Combine(Path.GetTempPath(), "v4"), machine, new PrintProfile(), null, 0, 0f);
        string extension = EncodedStringTable.LookupString(-2032528659);
        Assert.Equal(Path.Combine(Path.GetTempPath(), "v4") + EncodedStringTable.LookupString(-2032509585) + extension, job.Path);
        Assert.Equal(extension, ExporterBase.GetFileExtension(SliceFormat.CXDLP_V4, null));
    }

    [Fact]
    public void PreviewWithEmptyTextRendersAPaddingSizedBitmap()
    {
        // The shared preview renderer as the theme makes it (300 px wide, padding and row spacing 10), its text cleared.
        var renderer = new PreviewRenderer(300, SkiaSharp.SKColors.Gray, 1f, 12f);
        renderer.SetText(string.Empty);
        using (SkiaSharp.SKBitmap bitmap = renderer.RenderBitmap())
        {
            Assert.Equal(new[] { 20, 10 }, new[] { bitmap.Width, bitmap.Height });
        }
    }
}
