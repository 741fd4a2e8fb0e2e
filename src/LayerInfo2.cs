using System;
using System.Collections.Generic;
using System.IO;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// Photon / cbddlp job (SliceFormat.Photon, Photon_V2, Cbddlp, Cbddlp_V2): a 108-byte header (112
/// for version 2), two preview records (400 x 300 and 200 x 150, RGB555 run-length), for version 2
/// a 60-byte block of lift and resin settings, then the layer table of 36 bytes per layer
/// (LayerData). With anti-aliasing (version 2 only) the table repeats once per extra level. The
/// layout is the one ResinPrintFile2 writes for the same format.
/// </summary>
internal sealed class LayerInfo2 : ExporterBase
{
    public int MagicNumber = 318570521;
    public int Version = 1;
    public float BedWidthMm;
    public float BedDepthMm;
    public float BedHeightMm;
    public int ReservedA;
    public int ReservedB;
    public int ReservedC;
    public float LayerHeightMm;
    public float ExposureTimeSeconds;
    public float BottomExposureTimeSeconds;
    public float OffTimeSeconds;
    public int BottomLayerCount;
    public int ResolutionX;
    public int ResolutionY;
    public int FirstPreviewOffset;
    public int LayerTableOffset;
    public int SecondPreviewOffset;
    public int PrintTimeSeconds;
    public int ProjectType = 1;
    public int ExtraHeaderOffset;
    public int ReservedD = 60;
    /// <summary>1 = no anti-aliasing; otherwise the number of grey levels (version 2 only).</summary>
    public int AntiAliasLevel = 1;
    public short LightPwm = 255;
    public short BottomLightPwm = 255;
    public int ReservedE;
    public int ReservedF;
    public int ReservedG;

    public int PreviewWidth = 400;
    public int PreviewHeight = 300;
    public int SecondPreviewWidth = 200;
    public int SecondPreviewHeight = 150;
    public byte[] FirstPreviewData = new byte[0];
    public byte[] SecondPreviewData = new byte[0];

    public float BottomLiftDistance;
    public float BottomLiftSpeed;
    public float LiftDistance;
    public float LiftSpeed;
    public float RetractSpeed;
    public float VolumeMl;
    public float WeightG;
    public float CostDollars;
    public float BottomLightOffDelay;
    public float LightOffDelay;
    public int BottomLayerCountExtended;
    public int ReservedH;
    public int ReservedI;
    public int ReservedJ;
    public int ReservedK;

    private FileStream output;

    public LayerInfo2(string path) : base(path)
    {
        FileExtension = System.IO.Path.GetExtension(path);
    }

    /// <summary>The last value is the model volume in mm3.</summary>
    public LayerInfo2(string path, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(machine, profile, path)
    {
        SetExported(false);
        bool cbddlp = machine.SliceFormatId == SliceFormat.Cbddlp || machine.SliceFormatId == SliceFormat.Cbddlp_V2;
        SetPathWithExtension(path, EncodedStringTable.LookupString(cbddlp ? -2032528172 : -2032527761));
        FileExtension = System.IO.Path.GetExtension(Path);
        // Only the two V2 format ids write version 2 (extra settings block, anti-aliasing).
        if (machine.SliceFormatId == SliceFormat.Photon_V2 || machine.SliceFormatId == SliceFormat.Cbddlp_V2)
        {
            Version = 2;
        }

        BedWidthMm = machine.SizeX;
        BedDepthMm = machine.SizeY;
        BedHeightMm = machine.SizeZ;
        LayerHeightMm = profile.LayerThickness / 1000.0f;
        ExposureTimeSeconds = profile.ExposureTime / 1000.0f;
        BottomExposureTimeSeconds = profile.ExposureTimeBottom / 1000.0f;
        OffTimeSeconds = profile.ExposureOffTimeBetweenLayers / 1000.0f;
        BottomLayerCount = profile.ExposureNrOfBottomLayers;
        ResolutionX = machine.PixelsX;
        ResolutionY = machine.PixelsY;
        LayerCount = layerCount;
        if (Version == 2)
        {
            AntiAliasLevel = Math.Max(1, PrintProfile.GetAntiAliasingLevel(profile.AntiAliasing));
        }

        PrintTimeSeconds = profile.CalculatePrintTimeSeconds(machine, layerCount);

        SKBitmap large = DrawingHelpers.ResizeBitmap(preview, PreviewWidth, PreviewHeight);
        FirstPreviewData = PixelRunCodec.EncodeRgb555Rle(DrawingHelpers.GetPixelBytes(large, false), false, true);
        SKBitmap small = DrawingHelpers.ResizeBitmap(preview, SecondPreviewWidth, SecondPreviewHeight);
        SecondPreviewData = PixelRunCodec.EncodeRgb555Rle(DrawingHelpers.GetPixelBytes(small, false), false, true);
        GetPreviewBitmaps().Add(large);
        GetPreviewBitmaps().Add(small);

        BottomLayerCountExtended = profile.ExposureNrOfBottomLayers;
        BottomLiftDistance = profile.ZLiftDistanceBottom;
        BottomLiftSpeed = profile.ZLiftSpeedBottom;
        LiftDistance = profile.ZLiftDistance;
        LiftSpeed = profile.ZLiftSpeed;
        RetractSpeed = profile.ZLiftSpeedRetract;
        VolumeMl = volumeMm3 / 1000.0f;
        WeightG = profile.Density * VolumeMl;
        CostDollars = profile.Cost / 1000.0f * VolumeMl;
        BottomLightOffDelay = profile.ExposureOffTimeBetweenLayersBottom / 1000.0f;
        LightOffDelay = profile.ExposureOffTimeBetweenLayers / 1000.0f;
    }

    /// <summary>True for version 2 and later with more than one level.</summary>
    public bool IsAntiAliased()
    {
        return Version >= 2 && AntiAliasLevel > 1;
    }

    /// <summary>108 bytes of header fields; version 2 adds ReservedG.</summary>
    public int GetHeaderSize()
    {
        return Version > 1 ? 112 : 108;
    }

    /// <summary>New layers are numbered after the slices held; bottom layers get the bottom delay.</summary>
    public override void ApplySlices(List<BuildLayer> layers)
    {
        foreach (BuildLayer layer in layers)
        {
            float offTime = Slices.Count < BottomLayerCount ? BottomLightOffDelay : LightOffDelay;
            LayerData record = new LayerData(Slices.Count, layer.ZPositionMm, layer.ThicknessMm, layer.ExposureTimeSeconds, offTime);
            record.AssignItems(layer.GetItems());
            Slices.Add(record);
        }

        LayerCount = Slices.Count;
    }

    /// <summary>
    /// The offsets are worked out first because the header holds them: previews after the header,
    /// the settings block (version 2) after the second preview, then the layer table.
    /// </summary>
    protected override void WriteHeader(Stream stream)
    {
        output = stream as FileStream;
        LayerCount = Slices.Count;
        FirstPreviewOffset = GetHeaderSize();
        SecondPreviewOffset = FirstPreviewOffset + 32 + FirstPreviewData.Length;
        LayerTableOffset = SecondPreviewOffset + 32 + SecondPreviewData.Length;
        if (Version > 1)
        {
            ExtraHeaderOffset = LayerTableOffset;
            LayerTableOffset += 60;
        }

        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(MagicNumber);
        writer.Write(Version);
        writer.Write(BedWidthMm);
        writer.Write(BedDepthMm);
        writer.Write(BedHeightMm);
        writer.Write(ReservedA);
        writer.Write(ReservedB);
        writer.Write(ReservedC);
        writer.Write(LayerHeightMm);
        writer.Write(ExposureTimeSeconds);
        writer.Write(BottomExposureTimeSeconds);
        writer.Write(OffTimeSeconds);
        writer.Write(BottomLayerCount);
        writer.Write(ResolutionX);
        writer.Write(ResolutionY);
        writer.Write(FirstPreviewOffset);
        writer.Write(LayerTableOffset);
        writer.Write(LayerCount);
        writer.Write(SecondPreviewOffset);
        writer.Write(PrintTimeSeconds);
        writer.Write(ProjectType);
        writer.Write(ExtraHeaderOffset);
        writer.Write(ReservedD);
        writer.Write(AntiAliasLevel);
        writer.Write(LightPwm);
        writer.Write(BottomLightPwm);
        writer.Write(ReservedE);
        writer.Write(ReservedF);
        if (Version > 1)
        {
            writer.Write(ReservedG);
        }

        byte[] padding = new byte[16];
        writer.Write(PreviewWidth);
        writer.Write(PreviewHeight);
        writer.Write(FirstPreviewOffset + 32);
        writer.Write(FirstPreviewData.Length);
        writer.Write(padding);
        writer.Write(FirstPreviewData);
        writer.Write(SecondPreviewWidth);
        writer.Write(SecondPreviewHeight);
        writer.Write(SecondPreviewOffset + 32);
        writer.Write(SecondPreviewData.Length);
        writer.Write(padding);
        writer.Write(SecondPreviewData);

        if (Version > 1)
        {
            writer.Write(BottomLiftDistance);
            writer.Write(BottomLiftSpeed);
            writer.Write(LiftDistance);
            writer.Write(LiftSpeed);
            writer.Write(RetractSpeed);
            writer.Write(VolumeMl);
            writer.Write(WeightG);
            writer.Write(CostDollars);
            writer.Write(BottomLightOffDelay);
            writer.Write(LightOffDelay);
            writer.Write(BottomLayerCountExtended);
            writer.Write(ReservedH);
            writer.Write(ReservedI);
            writer.Write(ReservedJ);
            writer.Write(ReservedK);
        }

        // One zeroed table, plus one more per extra anti-aliasing level.
        byte[] table = new byte[LayerData.HeaderSize * LayerCount];
        int tables = IsAntiAliased() ? AntiAliasLevel : 1;
        for (int i = 0; i < tables; i++)
        {
            writer.Write(table);
        }

        writer.Flush();
    }

    /// <summary>Layer data goes at the end of the file; its records go into the table(s).</summary>
    protected override void WriteSlice(int index)
    {
        if (output == null || index < 0 || index >= Slices.Count)
        {
            return;
        }

        output.Seek(0, SeekOrigin.End);
        ((LayerData)Slices[index]).WriteBody(output, this);
    }

    protected override void WriteFooter(Stream stream)
    {
        stream.Flush();
        output = null;
    }

    protected override void WritePreamble(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.ASCII);
        MagicNumber = reader.ReadInt32();
        Version = reader.ReadInt32();
        BedWidthMm = reader.ReadSingle();
        BedDepthMm = reader.ReadSingle();
        BedHeightMm = reader.ReadSingle();
        ReservedA = reader.ReadInt32();
        ReservedB = reader.ReadInt32();
        ReservedC = reader.ReadInt32();
        LayerHeightMm = reader.ReadSingle();
        ExposureTimeSeconds = reader.ReadSingle();
        BottomExposureTimeSeconds = reader.ReadSingle();
        OffTimeSeconds = reader.ReadSingle();
        BottomLayerCount = reader.ReadInt32();
        ResolutionX = reader.ReadInt32();
        ResolutionY = reader.ReadInt32();
        FirstPreviewOffset = reader.ReadInt32();
        LayerTableOffset = reader.ReadInt32();
        int layerCount = reader.ReadInt32();
        SecondPreviewOffset = reader.ReadInt32();
        PrintTimeSeconds = reader.ReadInt32();
        ProjectType = reader.ReadInt32();
        ExtraHeaderOffset = reader.ReadInt32();
        ReservedD = reader.ReadInt32();
        AntiAliasLevel = reader.ReadInt32();
        LightPwm = reader.ReadInt16();
        BottomLightPwm = reader.ReadInt16();
        ReservedE = reader.ReadInt32();
        ReservedF = reader.ReadInt32();
        if (Version > 1)
        {
            ReservedG = reader.ReadInt32();
        }

        FirstPreviewData = ReadPreview(reader, FirstPreviewOffset, out PreviewWidth, out PreviewHeight);
        SecondPreviewData = ReadPreview(reader, SecondPreviewOffset, out SecondPreviewWidth, out SecondPreviewHeight);

        // The settings block follows the second preview data directly.
        if (Version > 1)
        {
            BottomLiftDistance = reader.ReadSingle();
            BottomLiftSpeed = reader.ReadSingle();
            LiftDistance = reader.ReadSingle();
            LiftSpeed = reader.ReadSingle();
            RetractSpeed = reader.ReadSingle();
            VolumeMl = reader.ReadSingle();
            WeightG = reader.ReadSingle();
            CostDollars = reader.ReadSingle();
            BottomLightOffDelay = reader.ReadSingle();
            LightOffDelay = reader.ReadSingle();
            BottomLayerCountExtended = reader.ReadInt32();
            ReservedH = reader.ReadInt32();
            ReservedI = reader.ReadInt32();
            ReservedJ = reader.ReadInt32();
            ReservedK = reader.ReadInt32();
        }

        if (layerCount < 0)
        {
            throw new InvalidDataException();
        }

        CheckRange(stream, LayerTableOffset, (long)LayerData.HeaderSize * layerCount);
        stream.Position = LayerTableOffset;
        InitializeSize(BedWidthMm, BedDepthMm, ResolutionX, ResolutionY, layerCount);
        LayerCount = layerCount;
    }

    private byte[] ReadPreview(BinaryReader reader, int offset, out int width, out int height)
    {
        CheckRange(reader.BaseStream, offset, 32);
        reader.BaseStream.Position = offset;
        width = reader.ReadInt32();
        height = reader.ReadInt32();
        int dataOffset = reader.ReadInt32();
        int length = reader.ReadInt32();
        reader.ReadBytes(16);
        if (width < 0 || height < 0 || (long)width * height > int.MaxValue / 4)
        {
            throw new InvalidDataException();
        }

        CheckRange(reader.BaseStream, dataOffset, length);
        reader.BaseStream.Position = dataOffset;
        byte[] data = reader.ReadBytes(length);
        GetPreviewBitmaps().Add(DrawingHelpers.CreateBitmapFromPixels(PixelRunCodec.DecodeRle16Bgra(data, width, height), width, height, SKColorType.Bgra8888));
        return data;
    }

    protected override void WriteLayer(Stream stream, int index)
    {
        LayerData layer = new LayerData(index, 0.5f * LayerHeightMm + index * LayerHeightMm, LayerHeightMm, 0f, 0f);
        layer.ReadBody(stream, this);
        Slices.Add(layer);
    }

    private static void CheckRange(Stream stream, long offset, long length)
    {
        if (offset < 0 || length < 0 || offset > stream.Length || length > stream.Length - offset)
        {
            throw new InvalidDataException();
        }
    }
}
