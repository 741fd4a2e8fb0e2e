using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// CTB job of version 3 and later (SliceFormat.CTBSdk; PrintJob.OpenFile takes it for a CTB file
/// whose second header integer is above 2). The program's other copy goes through the native CTB
/// SDK (CtbExportJob); this one writes the version 4 layout of CtbFormat (disclaimer and settings
/// block), so no native library is needed.
/// </summary>
internal sealed class CtbSdkFormat : CtbFormat
{
    public CtbSdkFormat(string path) : base(path)
    {
    }

    public CtbSdkFormat(string path, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(4, path, machine, profile, preview, layerCount, volumeMm3)
    {
    }
}
