using System;
using System.Collections.Generic;
using System.IO;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// OSF job (SliceFormat.OSF), big-endian: header length, version, four previews (each an Int32
/// length and RGB555 data), the machine and print values (times in units of 10 ms, distances in
/// µm, speeds as Int16), then the layer blocks (OsfLayer). The layout is the one SliceFile writes
/// for the same format.
/// </summary>
internal sealed class OsfFormat : ExporterBase
{
    /// <summary>Preview sizes in file order.</summary>
    private static readonly int[][] PreviewSizes =
    {
        new[] { 148, 80 },
        new[] { 300, 140 },
        new[] { 208, 116 },
        new[] { 404, 240 }
    };

    public uint HeaderLength;
    public ushort Version = 4;
    public byte ImageLogaritm = 2;
    public int[] PreviewLengths = new int[4];
    private List<byte[]> previewData = new List<byte[]>();
    public ushort ResolutionX = 1920;
    public ushort ResolutionY = 1080;
    /// <summary>Pixel size in µm times 100.</summary>
    public ushort PixelAccuracy = 10000;
    /// <summary>Bit 0: flip X, bit 1: flip Y.</summary>
    public byte Mirroring;
    public byte BottomLightPWM = 255;
    public byte LightPWM = 255;
    public byte Grayscale;
    public byte Distortion;
    public byte SupportDelayedExposure;
    public int TotalLayers;
    public ushort NumberOfParameters = 1;
    public int EndLayerNumber;
    /// <summary>Layer thickness in µm times 100.</summary>
    public int LayerThickness = 10000;
    public byte NumberOfBottomLayers;
    // Times in ms; stored divided by 10.
    public int ExposureTime = 3000;
    public int ExposureTimeBottom = 10000;
    public int SupportDelayTime = 3000;
    public int SupportDelayTimeBottom = 3000;
    public byte NumberOfTransitionLayers;
    public byte TransitionType;
    public int TransitionLayerIntervalTimeDifference = 3000;
    public int TimeBeforeLift = 3000;
    public int TimeAfterLift = 3000;
    public int TimeAfterReturn = 3000;
    // Distances in mm; stored in µm.
    public float ZLiftDistanceBottom = 5f;
    public float ZLiftDistanceBottomTotal = 5f;
    public float ZLiftDistance = 5f;
    public float ZLiftDistanceTotal = 5f;
    public float ZLiftRetractDistanceBottom = 5f;
    public float ZLiftRetractDistanceBottomTotal = 5f;
    public float ZLiftRetractDistance = 5f;
    public float ZLiftRetractDistanceTotal = 5f;
    public byte CurvatureType;
    public float BottomLiftSpeedStart = 7f;
    public float BottomLiftSpeedSlow = 10f;
    public float BottomLiftSpeedFast = 10f;
    public byte BottomLiftSpeedCurvature = 5;
    public float LiftSpeedStart = 7f;
    public float LiftSpeedSlow = 10f;
    public float LiftSpeedFast = 10f;
    public byte LiftSpeedCurvature = 5;
    public float BottomRetractionLiftSpeedStart = 7f;
    public float BottomRetractionLiftSpeedSlow = 10f;
    public float BottomRetractionLiftSpeedFast = 10f;
    public byte BottomRetractionLiftSpeedCurvature = 5;
    public float RetractionLiftSpeedStart = 7f;
    public float RetractionLiftSpeedSlow = 10f;
    public float RetractionLiftSpeedFast = 10f;
    public byte RetractionLiftSpeedCurvature = 5;
    public float BottomLiftSpeedEnd = 7f;
    public byte BottomLiftCurvatureEnd = 5;
    public float LiftSpeedEnd = 7f;
    public byte LiftCurvatureEnd = 5;
    public float RetractLiftSpeedEnd = 7f;
    public byte RetractLiftCurvatureEnd = 5;
    public float BottomRetractLiftSpeedEnd = 7f;
    public byte BottomRetractLiftCurvatureEnd = 5;
    public int BottomTimeBeforeLift = 3000;
    public int BottomTimeAfterLift = 3000;
    public int BottomTimeAfterReturn = 3000;
    public ushort NumberOfReserved = 2;
    public byte ProtocolType;

    private FileStream output;

    public OsfFormat(string path) : base(path)
    {
        FileExtension = System.IO.Path.GetExtension(path);
    }

    public OsfFormat(string path, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float height)
        : base(machine, profile, path)
    {
        SetExported(false);
        SetPathWithExtension(path, EncodedStringTable.LookupString(-2032528576));
        FileExtension = System.IO.Path.GetExtension(Path);
        ResolutionX = (ushort)machine.PixelsX;
        ResolutionY = (ushort)machine.PixelsY;
        // Pixel size in µm, times 100.
        float pixelSizeMicrons = machine.PixelsX > 0 ? machine.SizeX / machine.PixelsX * 1000f : 100f;
        PixelAccuracy = (ushort)(pixelSizeMicrons * 100f);
        Mirroring = Convert.ToByte((machine.FlipX ? 1 : 0) | ((machine.FlipY ? 1 : 0) << 1));
        TotalLayers = layerCount;
        LayerCount = layerCount;
        EndLayerNumber = TotalLayers - 1;
        LayerThickness = (int)(profile.LayerThickness * 100f);
        NumberOfBottomLayers = (byte)profile.ExposureNrOfBottomLayers;
        ExposureTime = profile.ExposureTime;
        ExposureTimeBottom = profile.ExposureTimeBottom;
        NumberOfTransitionLayers = (byte)profile.TransitionLayers;
        TimeBeforeLift = profile.RestTimeBeforeLift;
        TimeAfterLift = profile.RestTimeAfterLift;
        TimeAfterReturn = profile.ExposureOffTimeBetweenLayers;
        ZLiftDistanceBottom = profile.ZLiftDistanceBottom;
        ZLiftDistanceBottomTotal = profile.ZLiftDistanceFastBottom + profile.ZLiftDistanceBottom;
        ZLiftDistance = profile.ZLiftDistance;
        ZLiftDistanceTotal = profile.ZLiftDistance + profile.ZLiftDistanceFast;
        ZLiftRetractDistanceBottom = profile.ZLiftDistanceRetractSlowBottom;
        ZLiftRetractDistanceBottomTotal = profile.ZLiftDistanceRetractSlowBottom + profile.ZLiftDistanceRetractFastBottom;
        ZLiftRetractDistance = profile.ZLiftDistanceRetractSlow;
        ZLiftRetractDistanceTotal = profile.ZLiftDistanceRetractSlow + profile.ZLiftDistanceRetractFast;
        // Start, slow and end speeds take the profile's slow speed; only the fast one differs.
        BottomLiftSpeedStart = profile.ZLiftSpeedBottom;
        BottomLiftSpeedSlow = profile.ZLiftSpeedBottom;
        BottomLiftSpeedFast = profile.ZLiftSpeedFastBottom;
        BottomLiftSpeedEnd = profile.ZLiftSpeedBottom;
        LiftSpeedStart = profile.ZLiftSpeed;
        LiftSpeedSlow = profile.ZLiftSpeed;
        LiftSpeedFast = profile.ZLiftSpeedFast;
        LiftSpeedEnd = profile.ZLiftSpeed;
        BottomRetractionLiftSpeedStart = profile.ZLiftSpeedRetractBottom;
        BottomRetractionLiftSpeedSlow = profile.ZLiftSpeedRetractBottom;
        BottomRetractionLiftSpeedFast = profile.ZLiftSpeedRetractFastBottom;
        RetractLiftSpeedEnd = profile.ZLiftSpeedRetractBottom;
        RetractionLiftSpeedStart = profile.ZLiftSpeedRetract;
        RetractionLiftSpeedSlow = profile.ZLiftSpeedRetract;
        RetractionLiftSpeedFast = profile.ZLiftSpeedRetractFast;
        BottomRetractLiftSpeedEnd = profile.ZLiftSpeedRetract;
        BottomTimeBeforeLift = profile.RestTimeBeforeLiftBottom;
        BottomTimeAfterLift = profile.RestTimeAfterLiftBottom;
        BottomTimeAfterReturn = profile.ExposureOffTimeBetweenLayersBottom;
        // 145 bytes of fixed fields plus every encoded preview.
        HeaderLength = 145u;
        for (int i = 0; i < PreviewSizes.Length; i++)
        {
            SKBitmap bitmap = DrawingHelpers.ResizeBitmap(preview, PreviewSizes[i][0], PreviewSizes[i][1]);
            byte[] data = PixelRunCodec.EncodeRgb555Rle(DrawingHelpers.GetPixelBytes(bitmap, false), false, true);
            GetPreviewBitmaps().Add(bitmap);
            previewData.Add(data);
            PreviewLengths[i] = data.Length;
            HeaderLength += (uint)data.Length;
        }
    }

    /// <summary>
    /// New layers are numbered after the slices held. Their blocks start with the 13-10 marker
    /// (the other copy uses 13-11 for layers of merged contours, which the sliced chunks do not
    /// mark).
    /// </summary>
    public override void ApplySlices(List<BuildLayer> layers)
    {
        foreach (BuildLayer layer in layers)
        {
            OsfLayer block = new OsfLayer(Slices.Count, layer.ZPositionMm, layer.ThicknessMm, true);
            block.AssignItems(layer.GetItems());
            Slices.Add(block);
        }

        TotalLayers = Slices.Count;
        EndLayerNumber = TotalLayers - 1;
    }

    protected override void WriteHeader(Stream stream)
    {
        output = stream as FileStream;
        BinaryWriter writer = new BinaryWriter(stream);
        BinaryHelper.WriteUInt32(writer, HeaderLength);
        BinaryHelper.WriteUInt16(writer, Version);
        writer.Write(ImageLogaritm);
        for (int i = 0; i < PreviewSizes.Length; i++)
        {
            byte[] data = i < previewData.Count ? previewData[i] : new byte[0];
            BinaryHelper.WriteInt32(writer, data.Length);
            writer.Write(data);
        }

        BinaryHelper.WriteUInt16(writer, ResolutionX);
        BinaryHelper.WriteUInt16(writer, ResolutionY);
        BinaryHelper.WriteUInt16(writer, PixelAccuracy);
        writer.Write(Mirroring);
        writer.Write(BottomLightPWM);
        writer.Write(LightPWM);
        writer.Write(Grayscale);
        writer.Write(Distortion);
        writer.Write(SupportDelayedExposure);
        BinaryHelper.WriteLayerNumber(writer, TotalLayers);
        BinaryHelper.WriteUInt16(writer, NumberOfParameters);
        BinaryHelper.WriteLayerNumber(writer, Math.Max(0, EndLayerNumber));
        BinaryHelper.WriteInt32(writer, LayerThickness);
        writer.Write(NumberOfBottomLayers);
        BinaryHelper.WriteInt32(writer, ExposureTime / 10);
        BinaryHelper.WriteInt32(writer, ExposureTimeBottom / 10);
        BinaryHelper.WriteInt32(writer, SupportDelayTime / 10);
        BinaryHelper.WriteInt32(writer, SupportDelayTimeBottom / 10);
        writer.Write(NumberOfTransitionLayers);
        writer.Write(TransitionType);
        BinaryHelper.WriteInt32(writer, TransitionLayerIntervalTimeDifference / 10);
        BinaryHelper.WriteInt32(writer, TimeBeforeLift / 10);
        BinaryHelper.WriteInt32(writer, TimeAfterLift / 10);
        BinaryHelper.WriteInt32(writer, TimeAfterReturn / 10);
        BinaryHelper.WriteInt32(writer, (int)(ZLiftDistanceBottom * 1000f));
        BinaryHelper.WriteInt32(writer, (int)(ZLiftDistanceBottomTotal * 1000f));
        BinaryHelper.WriteInt32(writer, (int)(ZLiftDistance * 1000f));
        BinaryHelper.WriteInt32(writer, (int)(ZLiftDistanceTotal * 1000f));
        BinaryHelper.WriteInt32(writer, (int)(ZLiftRetractDistanceBottom * 1000f));
        BinaryHelper.WriteInt32(writer, (int)(ZLiftRetractDistanceBottomTotal * 1000f));
        BinaryHelper.WriteInt32(writer, (int)(ZLiftRetractDistance * 1000f));
        BinaryHelper.WriteInt32(writer, (int)(ZLiftRetractDistanceTotal * 1000f));
        writer.Write(CurvatureType);
        BinaryHelper.WriteInt16(writer, (short)BottomLiftSpeedStart);
        BinaryHelper.WriteInt16(writer, (short)BottomLiftSpeedSlow);
        BinaryHelper.WriteInt16(writer, (short)BottomLiftSpeedFast);
        writer.Write(BottomLiftSpeedCurvature);
        BinaryHelper.WriteInt16(writer, (short)LiftSpeedStart);
        BinaryHelper.WriteInt16(writer, (short)LiftSpeedSlow);
        BinaryHelper.WriteInt16(writer, (short)LiftSpeedFast);
        writer.Write(LiftSpeedCurvature);
        BinaryHelper.WriteInt16(writer, (short)BottomRetractionLiftSpeedStart);
        BinaryHelper.WriteInt16(writer, (short)BottomRetractionLiftSpeedSlow);
        BinaryHelper.WriteInt16(writer, (short)BottomRetractionLiftSpeedFast);
        writer.Write(BottomRetractionLiftSpeedCurvature);
        BinaryHelper.WriteInt16(writer, (short)RetractionLiftSpeedStart);
        BinaryHelper.WriteInt16(writer, (short)RetractionLiftSpeedSlow);
        BinaryHelper.WriteInt16(writer, (short)RetractionLiftSpeedFast);
        writer.Write(RetractionLiftSpeedCurvature);
        BinaryHelper.WriteInt16(writer, (short)BottomLiftSpeedEnd);
        writer.Write(BottomLiftCurvatureEnd);
        BinaryHelper.WriteInt16(writer, (short)LiftSpeedEnd);
        writer.Write(LiftCurvatureEnd);
        BinaryHelper.WriteInt16(writer, (short)RetractLiftSpeedEnd);
        writer.Write(RetractLiftCurvatureEnd);
        BinaryHelper.WriteInt16(writer, (short)BottomRetractLiftSpeedEnd);
        writer.Write(BottomRetractLiftCurvatureEnd);
        BinaryHelper.WriteInt16(writer, (short)(BottomTimeBeforeLift / 10));
        BinaryHelper.WriteInt16(writer, (short)(BottomTimeAfterLift / 10));
        BinaryHelper.WriteInt16(writer, (short)(BottomTimeAfterReturn / 10));
        writer.Write(new byte[NumberOfReserved]);
        writer.Write(ProtocolType);
        writer.Flush();
    }

    /// <summary>Blocks follow each other in index order.</summary>
    protected override void WriteSlice(int index)
    {
        if (output == null || index < 0 || index >= Slices.Count)
        {
            return;
        }

        output.Seek(0, SeekOrigin.End);
        ((OsfLayer)Slices[index]).WriteData(output, this);
    }

    protected override void WriteFooter(Stream stream)
    {
        stream.Flush();
        output = null;
    }

    protected override void WritePreamble(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        HeaderLength = BinaryHelper.ReadUInt32(reader);
        Version = BinaryHelper.ReadUInt16(reader);
        ImageLogaritm = reader.ReadByte();
        PreviewLengths = new int[PreviewSizes.Length];
        previewData = new List<byte[]>();
        for (int i = 0; i < PreviewSizes.Length; i++)
        {
            PreviewLengths[i] = BinaryHelper.ReadInt32(reader);
            if (PreviewLengths[i] < 0 || PreviewLengths[i] > stream.Length - stream.Position)
            {
                throw new InvalidDataException();
            }

            byte[] data = reader.ReadBytes(PreviewLengths[i]);
            previewData.Add(data);
            int width = PreviewSizes[i][0];
            int height = PreviewSizes[i][1];
            GetPreviewBitmaps().Add(DrawingHelpers.CreateBitmapFromPixels(PixelRunCodec.DecodeRle16RgbaBe(width, height, data), width, height, SKColorType.Bgra8888));
        }

        ResolutionX = BinaryHelper.ReadUInt16(reader);
        ResolutionY = BinaryHelper.ReadUInt16(reader);
        PixelAccuracy = BinaryHelper.ReadUInt16(reader);
        Mirroring = reader.ReadByte();
        BottomLightPWM = reader.ReadByte();
        LightPWM = reader.ReadByte();
        Grayscale = reader.ReadByte();
        Distortion = reader.ReadByte();
        SupportDelayedExposure = reader.ReadByte();
        TotalLayers = BinaryHelper.ReadLayerNumber(reader);
        NumberOfParameters = BinaryHelper.ReadUInt16(reader);
        EndLayerNumber = BinaryHelper.ReadLayerNumber(reader);
        LayerThickness = BinaryHelper.ReadInt32(reader);
        NumberOfBottomLayers = reader.ReadByte();
        ExposureTime = 10 * BinaryHelper.ReadInt32(reader);
        ExposureTimeBottom = 10 * BinaryHelper.ReadInt32(reader);
        SupportDelayTime = 10 * BinaryHelper.ReadInt32(reader);
        SupportDelayTimeBottom = 10 * BinaryHelper.ReadInt32(reader);
        NumberOfTransitionLayers = reader.ReadByte();
        TransitionType = reader.ReadByte();
        TransitionLayerIntervalTimeDifference = 10 * BinaryHelper.ReadInt32(reader);
        TimeBeforeLift = 10 * BinaryHelper.ReadInt32(reader);
        TimeAfterLift = 10 * BinaryHelper.ReadInt32(reader);
        TimeAfterReturn = 10 * BinaryHelper.ReadInt32(reader);
        ZLiftDistanceBottom = BinaryHelper.ReadInt32(reader) / 1000f;
        ZLiftDistanceBottomTotal = BinaryHelper.ReadInt32(reader) / 1000f;
        ZLiftDistance = BinaryHelper.ReadInt32(reader) / 1000f;
        ZLiftDistanceTotal = BinaryHelper.ReadInt32(reader) / 1000f;
        ZLiftRetractDistanceBottom = BinaryHelper.ReadInt32(reader) / 1000f;
        ZLiftRetractDistanceBottomTotal = BinaryHelper.ReadInt32(reader) / 1000f;
        ZLiftRetractDistance = BinaryHelper.ReadInt32(reader) / 1000f;
        ZLiftRetractDistanceTotal = BinaryHelper.ReadInt32(reader) / 1000f;
        CurvatureType = reader.ReadByte();
        BottomLiftSpeedStart = BinaryHelper.ReadInt16(reader);
        BottomLiftSpeedSlow = BinaryHelper.ReadInt16(reader);
        BottomLiftSpeedFast = BinaryHelper.ReadInt16(reader);
        BottomLiftSpeedCurvature = reader.ReadByte();
        LiftSpeedStart = BinaryHelper.ReadInt16(reader);
        LiftSpeedSlow = BinaryHelper.ReadInt16(reader);
        LiftSpeedFast = BinaryHelper.ReadInt16(reader);
        LiftSpeedCurvature = reader.ReadByte();
        BottomRetractionLiftSpeedStart = BinaryHelper.ReadInt16(reader);
        BottomRetractionLiftSpeedSlow = BinaryHelper.ReadInt16(reader);
        BottomRetractionLiftSpeedFast = BinaryHelper.ReadInt16(reader);
        BottomRetractionLiftSpeedCurvature = reader.ReadByte();
        RetractionLiftSpeedStart = BinaryHelper.ReadInt16(reader);
        RetractionLiftSpeedSlow = BinaryHelper.ReadInt16(reader);
        RetractionLiftSpeedFast = BinaryHelper.ReadInt16(reader);
        RetractionLiftSpeedCurvature = reader.ReadByte();
        BottomLiftSpeedEnd = BinaryHelper.ReadInt16(reader);
        BottomLiftCurvatureEnd = reader.ReadByte();
        LiftSpeedEnd = BinaryHelper.ReadInt16(reader);
        LiftCurvatureEnd = reader.ReadByte();
        RetractLiftSpeedEnd = BinaryHelper.ReadInt16(reader);
        RetractLiftCurvatureEnd = reader.ReadByte();
        BottomRetractLiftSpeedEnd = BinaryHelper.ReadInt16(reader);
        BottomRetractLiftCurvatureEnd = reader.ReadByte();
        BottomTimeBeforeLift = 10 * BinaryHelper.ReadInt16(reader);
        BottomTimeAfterLift = 10 * BinaryHelper.ReadInt16(reader);
        BottomTimeAfterReturn = 10 * BinaryHelper.ReadInt16(reader);
        reader.ReadBytes(NumberOfReserved);
        ProtocolType = reader.ReadByte();
        // PixelAccuracy / 100 is the pixel size in µm.
        float pixelSize = PixelAccuracy / 100f / 1000f;
        InitializeSize(ResolutionX * pixelSize, ResolutionY * pixelSize, ResolutionX, ResolutionY, TotalLayers);
        LayerCount = TotalLayers;
    }

    protected override void WriteLayer(Stream stream, int index)
    {
        // LayerThickness is µm times 100.
        float thickness = LayerThickness / 100000f;
        OsfLayer block = new OsfLayer(index, 0.5f * thickness + index * thickness, thickness, false);
        block.ReadData(stream, this);
        Slices.Add(block);
    }
}
