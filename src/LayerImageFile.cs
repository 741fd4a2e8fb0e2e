using System.Collections.Generic;
using System.IO;
using SkiaSharp;

/// <summary>
/// PHZ job of the DataOptions copy (SliceFormat.PHZ_SonicMini in DataOptions.CreateForFormat). Its
/// header fields are those of the Chitu header ShapeDataContext writes, so it is that file with the
/// PHZ extension, unscrambled layers and its own 36-byte layer record (BinaryDataBlock) in the
/// table at LayerTableOffset.
/// </summary>
internal sealed class LayerImageFile : ShapeDataContext
{
    public LayerImageFile(string filePath) : base(filePath)
    {
    }

    public LayerImageFile(string file, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(2, file, machine, profile, preview, layerCount, volumeMm3)
    {
        SetPath(file, ".phz");
        FileName = System.IO.Path.GetFileName(Path);
        FileExtension = System.IO.Path.GetExtension(Path);
        // PHZ layer data is stored as encoded, without the keystream.
        SetDataOffset(0u);
    }

    /// <summary>Start of the layer table (the header's FileEnd).</summary>
    public int LayerTableOffset => FileEnd;

    public float LayerHeight => LayerHeightMm;

    public int BottomExposureLayers => BottomLayerCount;

    public float ExposureTimeBottom => BottomExposureTime;

    public float ExposureTimeSeconds => ExposureTime;

    /// <summary>New records are numbered after the layers held; bottom layers get the bottom delay.</summary>
    public override void separatelayers(List<Layer> layers)
    {
        foreach (Layer layer in layers)
        {
            float offTime = Layers.Count < BottomLayerCount ? BottomLightOffDelay : LightOffDelay;
            BinaryDataBlock block = new BinaryDataBlock(Layers.Count, layer.PositionZMm, layer.ThicknessMm, layer.ExposureTimeSeconds, offTime);
            block.AssignItems(layer.GetItems());
            Layers.Add(block);
        }
    }

    /// <summary>Reads the record at the stream position (the table) and its data.</summary>
    protected override void WriteItem(Stream stream, int layerIndex)
    {
        BinaryDataBlock block = new BinaryDataBlock(layerIndex, 0.5f * LayerHeightMm + layerIndex * LayerHeightMm, LayerHeightMm, 0f, 0f);
        block.ReadRecord(stream, this);
        Layers.Add(block);
    }
}
