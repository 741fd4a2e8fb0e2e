using System.Collections.Generic;
using System.IO;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// Photon S job (SliceFormat.PhotonS). Everything is big-endian: version, a short, eleven doubles
/// and a count of exposure and lift settings, the preview size (224 x 168, RGB555 run-length
/// without a length prefix), the slice count, then each layer (RunLengthImage) one after the
/// other. The layout is the one LayerFileFormat writes for the same format.
/// </summary>
internal sealed class PhotonSFormat : ExporterBase
{
    public int Version = 2;
    public short UnknownValue = 49;
    private uint previewWidth = 224u;
    private uint previewReserved1 = 42u;
    private uint previewHeight = 168u;
    private uint previewReserved2 = 10u;
    /// <summary>Pixel size in mm.</summary>
    public double XyResolution;
    public double LayerThickness;
    public double ExposureTime;
    public double OffTimeBetweenLayers;
    public double ExposureTimeBottom;
    public uint BottomLayerCount;
    public double ZLiftDistance;
    public double ZLiftSpeed;
    public double ZLiftRetractSpeed;
    public double Volume;
    public uint SliceCount;
    private byte[] previewData = new byte[0];

    private FileStream output;

    public PhotonSFormat(string path) : base(path)
    {
        FileExtension = System.IO.Path.GetExtension(path);
    }

    /// <summary>The last value is the model volume in mm3.</summary>
    public PhotonSFormat(string path, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(machine, profile, path)
    {
        SetExported(false);
        SetPathWithExtension(path, EncodedStringTable.LookupString(-2032527807));
        FileExtension = System.IO.Path.GetExtension(Path);
        SetImageSize(new IntPair(machine.PixelsX, machine.PixelsY));
        XyResolution = machine.PixelsX > 0 ? machine.SizeX / (double)machine.PixelsX : 0.0;
        LayerThickness = profile.LayerThickness / 1000f;
        ExposureTime = profile.ExposureTime / 1000.0;
        OffTimeBetweenLayers = profile.ExposureOffTimeBetweenLayers / 1000.0;
        ExposureTimeBottom = profile.ExposureTimeBottom / 1000.0;
        BottomLayerCount = (uint)profile.ExposureNrOfBottomLayers;
        ZLiftDistance = profile.ZLiftDistance;
        ZLiftSpeed = profile.ZLiftSpeed;
        ZLiftRetractSpeed = profile.ZLiftSpeedRetract;
        Volume = volumeMm3 / 1000f;
        // The preview is scaled to the size written in the header, which is what a reader decodes.
        SKBitmap small = DrawingHelpers.ResizeBitmap(preview, (int)previewWidth, (int)previewHeight);
        previewData = PixelRunCodec.EncodeRgb555Rle(DrawingHelpers.GetPixelBytes(small, false), false, false);
        GetPreviewBitmaps().Add(small);
        SliceCount = (uint)layerCount;
        LayerCount = layerCount;
    }

    /// <summary>New layers are numbered after the slices held.</summary>
    public override void ApplySlices(List<BuildLayer> layers)
    {
        foreach (BuildLayer layer in layers)
        {
            RunLengthImage image = new RunLengthImage(Slices.Count, layer.ZPositionMm, layer.ThicknessMm);
            image.AssignItems(layer.GetItems());
            Slices.Add(image);
        }

        SliceCount = (uint)Slices.Count;
    }

    protected override void WriteHeader(Stream stream)
    {
        output = stream as FileStream;
        SliceCount = (uint)Slices.Count;
        BinaryWriter writer = new BinaryWriter(stream);
        BinaryHelper.WriteInt32(writer, Version);
        BinaryHelper.WriteInt16(writer, UnknownValue);
        BinaryHelper.WriteDouble(writer, XyResolution);
        BinaryHelper.WriteDouble(writer, LayerThickness);
        BinaryHelper.WriteDouble(writer, ExposureTime);
        BinaryHelper.WriteDouble(writer, OffTimeBetweenLayers);
        BinaryHelper.WriteDouble(writer, ExposureTimeBottom);
        BinaryHelper.WriteUInt32(writer, BottomLayerCount);
        BinaryHelper.WriteDouble(writer, ZLiftDistance);
        BinaryHelper.WriteDouble(writer, ZLiftSpeed);
        BinaryHelper.WriteDouble(writer, ZLiftRetractSpeed);
        BinaryHelper.WriteDouble(writer, Volume);
        BinaryHelper.WriteUInt32(writer, previewWidth);
        BinaryHelper.WriteUInt32(writer, previewReserved1);
        BinaryHelper.WriteUInt32(writer, previewHeight);
        BinaryHelper.WriteUInt32(writer, previewReserved2);
        writer.Write(previewData);
        BinaryHelper.WriteUInt32(writer, SliceCount);
        writer.Flush();
    }

    /// <summary>Layers follow each other in index order.</summary>
    protected override void WriteSlice(int index)
    {
        if (output == null || index < 0 || index >= Slices.Count)
        {
            return;
        }

        output.Seek(0, SeekOrigin.End);
        ((RunLengthImage)Slices[index]).WriteContent(output, this);
    }

    protected override void WriteFooter(Stream stream)
    {
        stream.Flush();
        output = null;
    }

    protected override void WritePreamble(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        Version = BinaryHelper.ReadInt32(reader);
        UnknownValue = BinaryHelper.ReadInt16(reader);
        XyResolution = BinaryHelper.ReadDouble(reader);
        LayerThickness = BinaryHelper.ReadDouble(reader);
        ExposureTime = BinaryHelper.ReadDouble(reader);
        OffTimeBetweenLayers = BinaryHelper.ReadDouble(reader);
        ExposureTimeBottom = BinaryHelper.ReadDouble(reader);
        BottomLayerCount = BinaryHelper.ReadUInt32(reader);
        ZLiftDistance = BinaryHelper.ReadDouble(reader);
        ZLiftSpeed = BinaryHelper.ReadDouble(reader);
        ZLiftRetractSpeed = BinaryHelper.ReadDouble(reader);
        Volume = BinaryHelper.ReadDouble(reader);
        previewWidth = BinaryHelper.ReadUInt32(reader);
        previewReserved1 = BinaryHelper.ReadUInt32(reader);
        previewHeight = BinaryHelper.ReadUInt32(reader);
        previewReserved2 = BinaryHelper.ReadUInt32(reader);
        // Two bytes per pixel; the size comes from the file, so it is checked before reading.
        long count = (long)previewWidth * previewHeight * 2;
        if (count > int.MaxValue || count > stream.Length - stream.Position)
        {
            throw new InvalidDataException();
        }

        previewData = reader.ReadBytes((int)count);
        GetPreviewBitmaps().Add(DrawingHelpers.CreateBitmapFromPixels(PixelRunCodec.DecodeRle16RgbaLe((int)previewWidth, (int)previewHeight, previewData), (int)previewWidth, (int)previewHeight, SKColorType.Bgra8888));
        SliceCount = BinaryHelper.ReadUInt32(reader);
        if (SliceCount > int.MaxValue)
        {
            throw new InvalidDataException();
        }

        LayerCount = (int)SliceCount;
    }

    protected override void WriteLayer(Stream stream, int index)
    {
        RunLengthImage image = new RunLengthImage(index, (float)(0.5 * LayerThickness + index * LayerThickness), (float)LayerThickness);
        image.ReadContent(stream, this);
        // The first layer gives the pixel grid; its size times the pixel size is the build area.
        if (index == 0)
        {
            InitializeSize((float)(image.Width * XyResolution), (float)(image.Height * XyResolution), (int)image.Width, (int)image.Height, (int)SliceCount);
        }

        Slices.Add(image);
    }
}
