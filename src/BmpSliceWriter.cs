using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Writes each layer as a 1-bit BMP file (BmpLayer) into the job's folder: SliceFormat.Bmp1, and
/// Bmp1_Reversed with the pixels inverted (white background, black exposure), as the TIFF job
/// (TiffSliceWriter) does for its _Reversed formats.
/// </summary>
internal sealed class BmpSliceWriter : SliceBase
{
    private bool reversedOrder;

    public BmpSliceWriter(string path, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SkiaSharp.SKBitmap preview, int layerCount, float layerHeight) : base(machine, profile, path)
    {
        SetExported(true);
        LayerCount = layerCount;
        SetReversedOrder(machine.SliceFormatId == FCore.pelleria.SliceFormat.Bmp1_Reversed);
        // One bit a pixel: no grey levels to anti-alias into.
        SetAntiAliasSamples(AntiAliasSamples.None);
    }

    public bool IsReversedOrder()
    {
        return reversedOrder;
    }

    public void SetReversedOrder(bool value)
    {
        reversedOrder = value;
    }

    public override string GetFileExtension()
    {
        return Path;
    }

    public override void ApplySlices(List<BuildLayer> inputLayers)
    {
        foreach (var layer in inputLayers)
        {
            BmpLayer bmpLayer = new BmpLayer(Slices.Count, layer.ZPositionMm, layer.ThicknessMm, null);
            bmpLayer.AssignItems(layer.GetItems());
            Slices.Add(bmpLayer);
        }
    }

    protected override void WriteSlice(int index)
    {
        BmpLayer layer = Slices.Where(b => b.LayerIndex == index).FirstOrDefault() as BmpLayer;
        if (layer == null)
        {
            return;
        }
        if (layer.Filename == null)
        {
            layer.Filename = layer.AppendSuffix(GetSliceFileName(), this);
        }
        using (FileStream fs = new FileStream(Path + FileSystemHelper.GetSeparator() + layer.Filename, FileMode.Create))
        {
            layer.WriteData(fs, this);
        }
    }
}
