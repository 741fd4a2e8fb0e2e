using System;
using System.Collections.Generic;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// A DataOptions job whose file is written by the writer of the same format in the PrintJob copy
/// (AnycubicZipJob, WelbeTia3mfExporter, InkjetPrintJob, GcodeJob, BmpSliceWriter): at export the layers are
/// handed over as BuildLayers, the writer renders and writes them, so each format's layout exists
/// once. An opened file that is a zip archive is read entry by entry like other zipped jobs.
/// </summary>
internal abstract class PrintJobFormatFile : MemoryExporter
{
    private readonly SKBitmap preview;
    private readonly float layerHeight;

    protected PrintJobFormatFile(string path) : base(path)
    {
        if (System.IO.File.Exists(path) && FileUtils.IsValidZipArchive(path))
        {
            Zipped = true;
            ZipExtension = System.IO.Path.GetExtension(path);
        }
    }

    protected PrintJobFormatFile(string path, Machine m, PrintProfile pp, SKBitmap preview, int slices, float layerHeight)
        : base(m, pp, path)
    {
        this.preview = preview;
        this.layerHeight = layerHeight;
        SliceCount = slices;
    }

    /// <summary>The format's writer for this job's machine, profile, preview and layer count.</summary>
    protected abstract PrintJob CreateWriter(Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float layerHeight);

    /// <summary>The layers are rendered by the format's writer at export, not here.</summary>
    public override void NowWriteLayers(List<HandlerBase> handlers, List<LayerSetting> layerSettings, bool writeOutput, Func<bool> isCancelled)
    {
    }

    public override void ExportLayers(Func<bool> cancel)
    {
        if (GetMachine() == null || cancel())
        {
            return;
        }
        // Not disposed here: a writer may keep the caller's preview bitmap among its previews.
        PrintJob writer = CreateWriter(GetMachine(), GetPrintProfile(), preview, Slices.Count, layerHeight);
        writer.ApplySlices(ToBuildLayers(Slices));
        writer.ProcessSlices(new List<TimedOperation>(), new List<ReportCollector>(), false, cancel);
        if (!cancel())
        {
            writer.Export(cancel);
        }
    }
}

/// <summary>Anycubic PWSZ package; the vector flag picks the compact layer entry names.</summary>
internal sealed class PwszPrintFile : PrintJobFormatFile
{
    private readonly bool compactNames;

    public PwszPrintFile(string path) : base(path)
    {
    }

    public PwszPrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight, bool compactNames)
        : base(path, m, pp, bit, slices, layerHeight)
    {
        this.compactNames = compactNames;
    }

    protected override PrintJob CreateWriter(Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float layerHeight)
        => new AnycubicZipJob(Path, machine, profile, preview, layerCount, layerHeight, compactNames);
}

/// <summary>Folder of 1-bit BMP layer files (Bmp1, and Bmp1_Reversed inverted).</summary>
internal sealed class BmpPrintFile : PrintJobFormatFile
{
    public BmpPrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
        : base(path, m, pp, bit, slices, layerHeight)
    {
    }

    protected override PrintJob CreateWriter(Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float layerHeight)
        => new BmpSliceWriter(Path, machine, profile, preview, layerCount, layerHeight);
}

/// <summary>Welbetia 3MF job (.wypx).</summary>
internal sealed class ThreeMfPrintFile : PrintJobFormatFile
{
    public ThreeMfPrintFile(string path) : base(path)
    {
    }

    public ThreeMfPrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
        : base(path, m, pp, bit, slices, layerHeight)
    {
    }

    protected override PrintJob CreateWriter(Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float layerHeight)
        => new WelbeTia3mfExporter(Path, machine, profile, preview, layerCount, layerHeight);
}

/// <summary>Inkjet CHF job (the layer swaths, .pli files).</summary>
internal sealed class ChfPrintFile : PrintJobFormatFile
{
    public ChfPrintFile(string path) : base(path)
    {
    }

    public ChfPrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
        : base(path, m, pp, bit, slices, layerHeight)
    {
    }

    protected override PrintJob CreateWriter(Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float layerHeight)
        => new InkjetPrintJob(Path, machine, profile, preview, layerCount, layerHeight);
}

/// <summary>SLA G-code job: the layer outlines become the machine's G-code file.</summary>
internal sealed class GcodeExportTask : PrintJobFormatFile
{
    public GcodeExportTask(string path) : base(path)
    {
    }

    public GcodeExportTask(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
        : base(path, m, pp, bit, slices, layerHeight)
    {
    }

    protected override PrintJob CreateWriter(Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float layerHeight)
        => new GcodeJob(Path, machine, profile, preview, layerCount, layerHeight);
}

/// <summary>CXDLP V4 job: written by CtbFile, the V4 writer of the PrintJob copy.</summary>
internal sealed class CxdlpV4PrintFile : PrintJobFormatFile
{
    public CxdlpV4PrintFile(string path) : base(path)
    {
    }

    public CxdlpV4PrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
        : base(path, m, pp, bit, slices, layerHeight)
    {
    }

    protected override PrintJob CreateWriter(Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float layerHeight)
        => new CtbFile(Path, machine, profile, preview, layerCount, layerHeight);
}
