using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// CWS job of the DataOptions copy (PrintDocument in the PrintJob copy): the layer PNGs are
/// written into the job folder as SliceDocument does, ExportJobFiles adds the manifest, the build
/// settings and the G-code, and the folder is packed as a zip and removed.
/// </summary>
internal sealed class CwsPrintFile : SliceDocument
{
    public CwsPrintFile(string path) : base(path)
    {
    }

    public CwsPrintFile(string path, Machine m, PrintProfile pp, SKBitmap bit, int slices, float layerHeight)
        : base(path, m, pp, bit, slices, layerHeight)
    {
        ZipExtension = ".zip";
        Zipped = true;
        SetDeleteFolderAfterZip(true);
    }
}
