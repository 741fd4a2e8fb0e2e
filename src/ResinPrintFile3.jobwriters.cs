using FCore.pelleria;
using SkiaSharp;

internal sealed partial class ResinPrintFile3
{
    /// <summary>
    /// A new CXDLP V4 job: the header takes the format's magic and the machine name, the machine's
    /// pixels and display size, the profile's layer height and bottom layers and the layer count;
    /// the layer table follows the header at LayerDefinitionAddress (as CtbFile does in the PrintJob copy). The previews stay
    /// empty; the last value (model volume) has no header field.
    /// </summary>
    public ResinPrintFile3(string path, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(machine, profile, path)
    {
        SetPath(path, ResourceStrings.GetString(1582517671));
        FileName = System.IO.Path.GetFileName(Path);
        FileExtension = System.IO.Path.GetExtension(Path);
        HeaderValue = EncodedStringTable.LookupString(-2032628392).ToCharArray();
        HeaderSize = (uint)HeaderValue.Length;
        Version = 4;
        PrinterModel = (machine.Name + "\0").ToCharArray();
        PrinterModelSize = (uint)PrinterModel.Length;
        ResolutionX = (ushort)machine.PixelsX;
        ResolutionY = (ushort)machine.PixelsY;
        DisplayWidth = machine.SizeX;
        DisplayHeight = machine.SizeY;
        LayerHeight = profile.LayerThickness / 1000f;
        PrintHeight = layerCount * LayerHeight;
        BottomLayerCount = (uint)profile.ExposureNrOfBottomLayers;
        LayerCount = (uint)layerCount;
        SliceCount = layerCount;
        // The layer table follows the header; its address is the header's written length.
        using (var header = new System.IO.MemoryStream())
        {
            WriteHeader(header);
            LayerDefinitionAddress = (uint)(header.Length - 40L * LayerCount);
        }
    }
}
