using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// The zipped layer-image jobs of the DataOptions copy (the PrintJob copy holds PrintDocument,
/// AnycubicZipJob, WelbeTia3mfExporter, InkjetPrintJob and GcodeJob for the same formats): each
/// writes its layers as images into the job folder like SliceDocument and packs the folder under
/// the format's extension.
/// </summary>
internal abstract class ZipLayerPrintFile : SliceDocument
{
    protected ZipLayerPrintFile(string path) : base(path)
    {
    }

    protected ZipLayerPrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight, string extension, bool deleteFolder)
        : base(path, m, pp, bit, slices, layerHeight)
    {
        ZipExtension = extension;
        Zipped = true;
        // The folder is removed once packed, leaving only the package.
        SetDeleteFolderAfterZip(deleteFolder);
    }
}

/// <summary>CWS job: layer PNGs, manifest and G-code (written by ExportJobFiles) in a zip.</summary>
internal sealed class CwsPrintFile : ZipLayerPrintFile
{
    public CwsPrintFile(string path) : base(path)
    {
    }

    public CwsPrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
        : base(path, m, pp, bit, slices, layerHeight, ".zip", true)
    {
    }
}

/// <summary>Anycubic PWSZ package; the vector flag chooses the compact layer entry names.</summary>
internal sealed class PwszPrintFile : ZipLayerPrintFile
{
    public bool CompactNames { get; }

    public PwszPrintFile(string path) : base(path)
    {
    }

    public PwszPrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight, bool compactNames)
        : base(path, m, pp, bit, slices, layerHeight, ".pwsz", true)
    {
        CompactNames = compactNames;
    }
}

/// <summary>Welbetia 3MF job (.wypx).</summary>
internal sealed class ThreeMfPrintFile : ZipLayerPrintFile
{
    public ThreeMfPrintFile(string path) : base(path)
    {
    }

    public ThreeMfPrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
        : base(path, m, pp, bit, slices, layerHeight, ".wypx", true)
    {
    }
}

/// <summary>Inkjet CHF job: the layer swaths packed in one archive.</summary>
internal sealed class ChfPrintFile : ZipLayerPrintFile
{
    public ChfPrintFile(string path) : base(path)
    {
    }

    public ChfPrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
        : base(path, m, pp, bit, slices, layerHeight, ".chf", true)
    {
    }
}

/// <summary>
/// SLA G-code job: the layer outlines are written as the machine's G-code file in the job folder
/// (GcodeJob does it in the PrintJob copy); the folder is then finished like other jobs.
/// </summary>
internal sealed class GcodeExportTask : MemoryExporter
{
    public GcodeExportTask(string path) : base(path)
    {
    }

    public GcodeExportTask(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
        : base(m, pp, path)
    {
        SliceCount = slices;
    }

    public override void ExportLayers(System.Func<bool> cancel)
    {
        Machine machine = GetMachine();
        if (Slices.Count == 0 || machine == null || cancel())
        {
            return;
        }
        PrepareOutputFolder();
        // ExportJobFiles writes it itself when the machine asks for G-code with DLP jobs.
        if (!machine.GCodeExportForDlp)
        {
            new SlaGCodeExporter(null, null, Path + FileUtils.GetDirectorySeparator() + machine.GcodeFilename, ToBuildLayers(Slices)).StartTimer(true);
        }
        ExportAndArchive();
    }
}
