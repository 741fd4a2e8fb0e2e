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
    public void SvgPolygonsOfTwoOverlappingOutlinesAreBothWritten()
    {
        // SvgExportLayer's export of a built layer (intersections not removed), polygons in one file: two 10 mm squares
        // overlapping in a 5 x 5 mm square, each outline starting at its corner inside the other.
        new FileJobTests();
        string path = Path.Combine(Path.GetTempPath(), "ov_" + Path.GetRandomFileName() + ".svg");
        System.Collections.Generic.List<Point2D> Square(double x, double y, int start) =>
            new[] { new Point2D(x, y), new Point2D(x + 10, y), new Point2D(x + 10, y + 10), new Point2D(x, y + 10) }.Skip(start).Concat(new[] { new Point2D(x, y), new Point2D(x + 10, y), new Point2D(x + 10, y + 10) }.Take(start)).ToList();
        var layer = new SvgLayerInfo(0, 0.5f, 1f);
        layer.AssignItems(new[] { Square(0, 0, 2), Square(5, 5, 0) }.Select(p => new Contour(p, 0.5, 0, false, 0, false, System.Guid.Empty, System.Guid.Empty, 1f)).ToList());
        var export = new SvgExporter(null, null, path, new System.Collections.Generic.List<Layer> { layer }, true, false, false, false, new FExportSvgSettings());
        string error = "not finished";
        export.callback = (failed, message) => error = message;
        var run = new System.Threading.Thread(() => export.Run(true)) { IsBackground = true };
        try
        {
            run.Start();
            Assert.True(run.Join(20000), "export still running");
            Assert.Null(error);
            // Both outlines, each a polygon from its first point (less the machine origin; numbers in the program's format, a hidden string).
            string text = File.ReadAllText(path), F = ResourceStrings.GetString(1582503692);
            string Start(float x, float y) => "\"" + (x - AppSettings.Instance().OriginX).ToString(F) + "," + (y - AppSettings.Instance().OriginY).ToString(F) + " ";
            Assert.Equal(new[] { true, true }, new[] { text.Contains(Start(10, 10)), text.Contains(Start(5, 5)) });
        }
        finally { File.Delete(path); }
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
