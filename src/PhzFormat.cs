using FCore.pelleria;
using SkiaSharp;
using System.IO;

/// <summary>
/// PHZ job (SliceFormat.PHZ_SonicMini). Its header fields are those of the Chitu CTB header
/// (CtbFormat, the layout ShapeDataContext also writes), so it is that header with its own
/// extension and its own layer record (SurfaceDataBlock: Z, exposure, light-off delay, data
/// offset and length, 16 reserved bytes) in the table at LayerDefinitionsOffset.
/// </summary>
internal sealed class PhzFormat : CtbFormat
{
    public PhzFormat(string path) : base(path)
    {
    }

    public PhzFormat(string path, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(2, path, machine, profile, preview, layerCount, volumeMm3)
    {
        // PHZ layer data is not scrambled.
        SetEncryptionKey(0u);
    }

    /// <summary>Start of the 36-byte layer records.</summary>
    public int LayerDefinitionsOffset
    {
        get => LayerTableOffset;
        set => LayerTableOffset = value;
    }

    protected override string GetExtensionFor(Machine machine)
    {
        return EncodedStringTable.LookupString(-2032527860);
    }

    protected override LayerWriter CreateLayer(int index, float z, float thickness, float exposure, float offTime)
    {
        return new SurfaceDataBlock(index, z, thickness, exposure, offTime);
    }

    protected override void SaveLayer(LayerWriter layer, Stream stream)
    {
        ((SurfaceDataBlock)layer).WriteToStream(stream, this);
    }

    protected override LayerWriter LoadLayer(Stream stream, int index)
    {
        SurfaceDataBlock layer = new SurfaceDataBlock(index, 0.5f * LayerHeight + index * LayerHeight, LayerHeight, 0f, 0f);
        layer.ReadFromStream(stream, this);
        return layer;
    }
}
