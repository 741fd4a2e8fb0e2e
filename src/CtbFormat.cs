using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// Chitu CTB job file (version 2, or 4 with the disclaimer and settings block): a 112-byte header,
/// two preview records (400 x 300 and 200 x 125, RGB555 run-length), a 60-byte parameter block, a
/// 76-byte extra block, the machine name, then a table of 36 bytes per layer (PackedRecord2) at
/// LayerTableOffset, followed by the layer data. The layout is the one ShapeDataContext writes for
/// the same format.
/// </summary>
internal class CtbFormat : ExporterBase
{
    public const int HeaderSize = 112;
    public const int LayerRecordSize = 36;

    public int MagicHeader;
    public int Version;
    public float BedSizeX;
    public float BedSizeY;
    public float BedSizeZ;
    public int HeaderReserved1;
    public int HeaderReserved2;
    public float TotalHeight;
    public float LayerHeight;
    public float ExposureTime;
    public float BottomExposureTime;
    public float OffTimeBetweenLayers;
    public int BottomLayerCount;
    public int ResolutionX;
    public int ResolutionY;
    public int PreviewOneOffset;
    /// <summary>Where the layer table starts (ShapeDataContext: FileEnd).</summary>
    public int LayerTableOffset;
    public int TotalLayers;
    public int PreviewTwoOffset;
    public int PrintTimeSeconds;
    public int ProjectType = 1;
    /// <summary>The 60-byte parameter block (ShapeDataContext: LayerDefinitionsOffset/Size).</summary>
    public int ParametersOffset;
    public int ParametersSize;
    public int AntiAliasingLevelUnused = 1;
    public short LightPwm = 255;
    public short BottomLightPwm = 255;
    private uint encryptionKey;
    public int ExtraOffset;
    public int ExtraSize;

    public float BottomLiftDistance = 5f;
    public float BottomLiftSpeed = 300f;
    public float LiftingDistance = 5f;
    public float LiftingSpeed = 300f;
    public float RetractSpeed = 300f;
    public float VolumeMl;
    public float WeightG;
    public float CostDollars;
    public float BottomLightOffDelay;
    public float LightOffDelay;
    private readonly int[] parameterPadding = new int[4];

    private readonly float[] extraFloats = new float[7];
    private int machineNameOffset;
    private int machineNameLength;
    private int extraInt1 = 15;
    private int extraInt2;
    public int AntiAliasLevel = 1;
    private int pixelModeFlags = 17367040;
    private float extraFloat8;
    private float extraFloat9;
    private uint extraUInt1;
    private uint settingsV4Offset;
    private int extraPadding1;
    private int extraPadding2;

    public float BottomRetractSpeed;
    public float BottomRetractSpeed2;
    public uint Padding1;
    public float Four1 = 4f;
    public uint Padding2;
    public float Four2 = 4f;
    public float RestTimeAfterRetract2;
    public float RestTimeAfterLift;
    public float RestTimeBeforeLift;
    public float BottomRetractHeight2;
    public float OtherUnknown1;
    public uint OtherUnknown2;
    public uint OtherUnknown3 = 5u;
    public uint LastLayerIndex;
    private readonly uint[] settingsPadding = new uint[4];
    public uint DisclaimerAddress;
    public uint DisclaimerLength = 320u;
    public byte[] Reserved = new byte[384];

    private int previewOneWidth;
    private int previewOneHeight;
    private int previewOneDataOffset;
    private byte[] previewOneData = new byte[0];
    private int previewTwoWidth;
    private int previewTwoHeight;
    private int previewTwoDataOffset;
    private byte[] previewTwoData = new byte[0];
    private char[] machineName = new char[0];

    public CtbFormat(string path) : base(path)
    {
        FileExtension = System.IO.Path.GetExtension(path);
    }

    /// <summary>
    /// A new job. Only version 4 writes the extended layout; any other value writes version 2.
    /// The last value is the model volume in mm3 (volume, weight and cost of the header).
    /// </summary>
    public CtbFormat(int version, string path, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(machine, profile, path)
    {
        SetExported(false);
        SetPathWithExtension(path, GetExtensionFor(machine));
        FileExtension = System.IO.Path.GetExtension(Path);
        if (version == 4)
        {
            MagicHeader = 318570758;
            Version = 4;
        }
        else
        {
            MagicHeader = 318570630;
            Version = 2;
        }

        SetPreviews(preview);
        machineName = ResourceStrings.GetString(1582402505).ToCharArray();

        BedSizeX = machine.SizeX;
        BedSizeY = machine.SizeY;
        BedSizeZ = machine.SizeZ;
        // Thickness and times are stored in the profile in µm and ms.
        LayerHeight = profile.LayerThickness / 1000.0f;
        TotalHeight = layerCount * LayerHeight;
        ExposureTime = profile.ExposureTime / 1000.0f;
        BottomExposureTime = profile.ExposureTimeBottom / 1000.0f;
        OffTimeBetweenLayers = profile.ExposureOffTimeBetweenLayers / 1000.0f;
        BottomLayerCount = profile.ExposureNrOfBottomLayers;
        ResolutionX = machine.PixelsX;
        ResolutionY = machine.PixelsY;
        TotalLayers = layerCount;
        LayerCount = layerCount;
        PrintTimeSeconds = profile.CalculatePrintTimeSeconds(machine, layerCount);

        // A key of 0 would mean unscrambled layers; the writer always asks for one.
        SetEncryptionKey((uint)ArrayUtil2.RandomInt(100, 10000000));

        BottomLiftDistance = profile.ZLiftDistanceBottom;
        BottomLiftSpeed = profile.ZLiftSpeedBottom;
        LiftingDistance = profile.ZLiftDistance;
        LiftingSpeed = profile.ZLiftSpeed;
        RetractSpeed = profile.ZLiftSpeedRetract;
        VolumeMl = volumeMm3 / 1000.0f;
        WeightG = profile.Density * VolumeMl;
        CostDollars = profile.Cost / 1000.0f * VolumeMl;
        BottomLightOffDelay = profile.ExposureOffTimeBetweenLayersBottom / 1000.0f;
        LightOffDelay = profile.ExposureOffTimeBetweenLayers / 1000.0f;
        AntiAliasLevel = PrintProfile.GetAntiAliasingLevel(profile.AntiAliasing);
        BottomRetractSpeed = profile.ZLiftSpeedRetractBottom;
        LastLayerIndex = (uint)Math.Max(0, layerCount - 1);
        ComputeOffsets();
    }

    /// <summary>Extension of the job file (CTB; PHZ overrides it).</summary>
    protected virtual string GetExtensionFor(Machine machine)
    {
        return EncodedStringTable.LookupString(-2032526287);
    }

    public uint GetEncryptionKey()
    {
        return encryptionKey;
    }

    public void SetEncryptionKey(uint value)
    {
        encryptionKey = value;
    }

    public int GetBottomLayerCount()
    {
        return BottomLayerCount;
    }

    /// <summary>The previews are resized to 400 x 300 and 200 x 125 and run-length encoded.</summary>
    private void SetPreviews(SKBitmap preview)
    {
        SKBitmap large = DrawingHelpers.ResizeBitmap(preview, 400, 300);
        previewOneData = PixelRunCodec.EncodeRgb555Rle(DrawingHelpers.GetPixelBytes(large, false), false, true);
        previewOneWidth = 400;
        previewOneHeight = 300;
        SKBitmap small = DrawingHelpers.ResizeBitmap(preview, 200, 125);
        previewTwoData = PixelRunCodec.EncodeRgb555Rle(DrawingHelpers.GetPixelBytes(small, false), false, true);
        previewTwoWidth = 200;
        previewTwoHeight = 125;
        GetPreviewBitmaps().Add(large);
        GetPreviewBitmaps().Add(small);
    }

    /// <summary>
    /// Header (112) - preview one (32 + data) - preview two (32 + data) - parameters (60) - extra
    /// (76) - machine name - [v4: disclaimer (320) + settings (464)] - layer table.
    /// </summary>
    private void ComputeOffsets()
    {
        PreviewOneOffset = HeaderSize;
        previewOneDataOffset = PreviewOneOffset + 32;
        PreviewTwoOffset = previewOneDataOffset + previewOneData.Length;
        previewTwoDataOffset = PreviewTwoOffset + 32;
        ParametersOffset = previewTwoDataOffset + previewTwoData.Length;
        ParametersSize = 60;
        ExtraOffset = ParametersOffset + ParametersSize;
        ExtraSize = 76;
        machineNameOffset = ExtraOffset + ExtraSize;
        machineNameLength = machineName.Length;
        if (Version >= 4)
        {
            DisclaimerAddress = (uint)(machineNameOffset + machineNameLength);
            DisclaimerLength = 320u;
            settingsV4Offset = DisclaimerAddress + DisclaimerLength;
            LayerTableOffset = (int)settingsV4Offset + 464;
        }
        else
        {
            settingsV4Offset = 0u;
            LayerTableOffset = machineNameOffset + machineNameLength;
        }
    }

    /// <summary>New layers are numbered after the slices already held.</summary>
    public override void ApplySlices(List<BuildLayer> layers)
    {
        foreach (BuildLayer layer in layers)
        {
            float offTime = Slices.Count < BottomLayerCount ? BottomLightOffDelay : LightOffDelay;
            LayerWriter record = CreateLayer(Slices.Count, layer.ZPositionMm, layer.ThicknessMm, layer.ExposureTimeSeconds, offTime);
            record.AssignItems(layer.GetItems());
            Slices.Add(record);
        }

        TotalLayers = Slices.Count;
        LastLayerIndex = (uint)Math.Max(0, TotalLayers - 1);
        TotalHeight = TotalLayers * LayerHeight;
        ComputeOffsets();
    }

    /// <summary>The layer record of this format.</summary>
    protected virtual LayerWriter CreateLayer(int index, float z, float thickness, float exposure, float offTime)
    {
        return new PackedRecord2(index, z, thickness, exposure, offTime);
    }

    /// <summary>Writes one layer: its table record and its data at the end of the file.</summary>
    protected virtual void SaveLayer(LayerWriter layer, Stream stream)
    {
        ((PackedRecord2)layer).Save(stream, this);
    }

    /// <summary>Reads the table record at the stream position and fetches its data.</summary>
    protected virtual LayerWriter LoadLayer(Stream stream, int index)
    {
        PackedRecord2 layer = new PackedRecord2(index, 0.5f * LayerHeight + index * LayerHeight, LayerHeight, 0f, 0f);
        layer.Load(stream, this);
        // The key scrambles each layer with its own index; 0 leaves the data as stored.
        if (GetEncryptionKey() > 0u)
        {
            layer.SetRawData(LayerCipher.Encrypt(GetEncryptionKey(), (uint)index, layer.GetRawData()));
        }

        return layer;
    }

    private FileStream output;

    public override void PrepareExport()
    {
        base.PrepareExport();
        ComputeOffsets();
    }

    protected override void WriteHeader(Stream stream)
    {
        output = stream as FileStream;
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(MagicHeader);
        writer.Write(Version);
        writer.Write(BedSizeX);
        writer.Write(BedSizeY);
        writer.Write(BedSizeZ);
        writer.Write(HeaderReserved1);
        writer.Write(HeaderReserved2);
        writer.Write(TotalHeight);
        writer.Write(LayerHeight);
        writer.Write(ExposureTime);
        writer.Write(BottomExposureTime);
        writer.Write(OffTimeBetweenLayers);
        writer.Write(BottomLayerCount);
        writer.Write(ResolutionX);
        writer.Write(ResolutionY);
        writer.Write(PreviewOneOffset);
        writer.Write(LayerTableOffset);
        writer.Write(TotalLayers);
        writer.Write(PreviewTwoOffset);
        writer.Write(PrintTimeSeconds);
        writer.Write(ProjectType);
        writer.Write(ParametersOffset);
        writer.Write(ParametersSize);
        writer.Write(AntiAliasingLevelUnused);
        writer.Write(LightPwm);
        writer.Write(BottomLightPwm);
        writer.Write(GetEncryptionKey());
        writer.Write(ExtraOffset);
        writer.Write(ExtraSize);

        byte[] empty16 = new byte[16];
        writer.Write(previewOneWidth);
        writer.Write(previewOneHeight);
        writer.Write(previewOneDataOffset);
        writer.Write(previewOneData.Length);
        writer.Write(empty16);
        writer.Write(previewOneData);
        writer.Write(previewTwoWidth);
        writer.Write(previewTwoHeight);
        writer.Write(previewTwoDataOffset);
        writer.Write(previewTwoData.Length);
        writer.Write(empty16);
        writer.Write(previewTwoData);

        writer.Write(BottomLiftDistance);
        writer.Write(BottomLiftSpeed);
        writer.Write(LiftingDistance);
        writer.Write(LiftingSpeed);
        writer.Write(RetractSpeed);
        writer.Write(VolumeMl);
        writer.Write(WeightG);
        writer.Write(CostDollars);
        writer.Write(BottomLightOffDelay);
        writer.Write(LightOffDelay);
        // The bottom layer count is kept twice: in the header and in the parameter block.
        writer.Write(BottomLayerCount);
        foreach (int padding in parameterPadding)
        {
            writer.Write(padding);
        }

        foreach (float value in extraFloats)
        {
            writer.Write(value);
        }

        writer.Write(machineNameOffset);
        writer.Write(machineNameLength);
        writer.Write(extraInt1);
        writer.Write(extraInt2);
        writer.Write(AntiAliasLevel);
        writer.Write(pixelModeFlags);
        writer.Write(extraFloat8);
        writer.Write(extraFloat9);
        writer.Write(extraUInt1);
        writer.Write(settingsV4Offset);
        writer.Write(extraPadding1);
        writer.Write(extraPadding2);
        writer.Write(Encoding.ASCII.GetBytes(machineName));

        if (Version >= 4)
        {
            // The disclaimer field is DisclaimerLength bytes, padded or cut to that length so the
            // settings block stays at settingsV4Offset.
            byte[] disclaimer = new byte[DisclaimerLength];
            byte[] text = Encoding.UTF8.GetBytes(ResourceStrings.GetString(1582402550));
            Array.Copy(text, disclaimer, Math.Min(text.Length, disclaimer.Length));
            writer.Write(disclaimer);
            writer.Write(BottomRetractSpeed);
            writer.Write(BottomRetractSpeed2);
            writer.Write(Padding1);
            writer.Write(Four1);
            writer.Write(Padding2);
            writer.Write(Four2);
            writer.Write(RestTimeAfterRetract2);
            writer.Write(RestTimeAfterLift);
            writer.Write(RestTimeBeforeLift);
            writer.Write(BottomRetractHeight2);
            writer.Write(OtherUnknown1);
            writer.Write(OtherUnknown2);
            writer.Write(OtherUnknown3);
            writer.Write(LastLayerIndex);
            foreach (uint padding in settingsPadding)
            {
                writer.Write(padding);
            }

            writer.Write(DisclaimerAddress);
            writer.Write(DisclaimerLength);
            writer.Write(Reserved);
        }

        // The table is reserved with zeros; each layer fills its record when it is written.
        writer.Write(new byte[LayerRecordSize * TotalLayers]);
        writer.Flush();
    }

    /// <summary>Layer index of the file: its record goes into the table, its data at the end.</summary>
    protected override void WriteSlice(int index)
    {
        if (output == null || index < 0 || index >= Slices.Count)
        {
            return;
        }

        output.Seek(0, SeekOrigin.End);
        SaveLayer((LayerWriter)Slices[index], output);
    }

    protected override void WriteFooter(Stream stream)
    {
        stream.Flush();
        output = null;
    }

    protected override void WritePreamble(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        MagicHeader = reader.ReadInt32();
        Version = reader.ReadInt32();
        BedSizeX = reader.ReadSingle();
        BedSizeY = reader.ReadSingle();
        BedSizeZ = reader.ReadSingle();
        HeaderReserved1 = reader.ReadInt32();
        HeaderReserved2 = reader.ReadInt32();
        TotalHeight = reader.ReadSingle();
        LayerHeight = reader.ReadSingle();
        ExposureTime = reader.ReadSingle();
        BottomExposureTime = reader.ReadSingle();
        OffTimeBetweenLayers = reader.ReadSingle();
        BottomLayerCount = reader.ReadInt32();
        ResolutionX = reader.ReadInt32();
        ResolutionY = reader.ReadInt32();
        PreviewOneOffset = reader.ReadInt32();
        LayerTableOffset = reader.ReadInt32();
        TotalLayers = reader.ReadInt32();
        PreviewTwoOffset = reader.ReadInt32();
        PrintTimeSeconds = reader.ReadInt32();
        ProjectType = reader.ReadInt32();
        ParametersOffset = reader.ReadInt32();
        ParametersSize = reader.ReadInt32();
        AntiAliasingLevelUnused = reader.ReadInt32();
        LightPwm = reader.ReadInt16();
        BottomLightPwm = reader.ReadInt16();
        SetEncryptionKey(reader.ReadUInt32());
        ExtraOffset = reader.ReadInt32();
        ExtraSize = reader.ReadInt32();

        if (ParametersSize > 0)
        {
            CheckRange(stream, ParametersOffset, 60);
            stream.Position = ParametersOffset;
            BottomLiftDistance = reader.ReadSingle();
            BottomLiftSpeed = reader.ReadSingle();
            LiftingDistance = reader.ReadSingle();
            LiftingSpeed = reader.ReadSingle();
            RetractSpeed = reader.ReadSingle();
            VolumeMl = reader.ReadSingle();
            WeightG = reader.ReadSingle();
            CostDollars = reader.ReadSingle();
            BottomLightOffDelay = reader.ReadSingle();
            LightOffDelay = reader.ReadSingle();
            BottomLayerCount = reader.ReadInt32();
            for (int i = 0; i < parameterPadding.Length; i++)
            {
                parameterPadding[i] = reader.ReadInt32();
            }
        }

        if (ExtraSize > 0)
        {
            CheckRange(stream, ExtraOffset, 76);
            stream.Position = ExtraOffset;
            for (int i = 0; i < extraFloats.Length; i++)
            {
                extraFloats[i] = reader.ReadSingle();
            }

            machineNameOffset = reader.ReadInt32();
            machineNameLength = reader.ReadInt32();
            extraInt1 = reader.ReadInt32();
            extraInt2 = reader.ReadInt32();
            AntiAliasLevel = reader.ReadInt32();
            pixelModeFlags = reader.ReadInt32();
            extraFloat8 = reader.ReadSingle();
            extraFloat9 = reader.ReadSingle();
            extraUInt1 = reader.ReadUInt32();
            settingsV4Offset = reader.ReadUInt32();
            if (machineNameLength > 0)
            {
                CheckRange(stream, machineNameOffset, machineNameLength);
                stream.Position = machineNameOffset;
                machineName = Encoding.ASCII.GetChars(reader.ReadBytes(machineNameLength));
            }

            if (Version >= 4 && settingsV4Offset > 0u)
            {
                CheckRange(stream, settingsV4Offset, 80);
                stream.Position = settingsV4Offset;
                BottomRetractSpeed = reader.ReadSingle();
                BottomRetractSpeed2 = reader.ReadSingle();
                Padding1 = reader.ReadUInt32();
                Four1 = reader.ReadSingle();
                Padding2 = reader.ReadUInt32();
                Four2 = reader.ReadSingle();
                RestTimeAfterRetract2 = reader.ReadSingle();
                RestTimeAfterLift = reader.ReadSingle();
                RestTimeBeforeLift = reader.ReadSingle();
                BottomRetractHeight2 = reader.ReadSingle();
                OtherUnknown1 = reader.ReadSingle();
                OtherUnknown2 = reader.ReadUInt32();
                OtherUnknown3 = reader.ReadUInt32();
                LastLayerIndex = reader.ReadUInt32();
                for (int i = 0; i < settingsPadding.Length; i++)
                {
                    settingsPadding[i] = reader.ReadUInt32();
                }

                DisclaimerAddress = reader.ReadUInt32();
                DisclaimerLength = reader.ReadUInt32();
            }
        }

        previewOneData = ReadPreview(reader, PreviewOneOffset, out previewOneWidth, out previewOneHeight, out previewOneDataOffset);
        previewTwoData = ReadPreview(reader, PreviewTwoOffset, out previewTwoWidth, out previewTwoHeight, out previewTwoDataOffset);

        if (TotalLayers < 0)
        {
            throw new InvalidDataException();
        }

        CheckRange(stream, LayerTableOffset, (long)LayerRecordSize * TotalLayers);
        // The layers are read one record after the other from the start of the table.
        stream.Position = LayerTableOffset;
        InitializeSize(BedSizeX, BedSizeY, ResolutionX, ResolutionY, TotalLayers);
        LayerCount = TotalLayers;
    }

    private byte[] ReadPreview(BinaryReader reader, int offset, out int width, out int height, out int dataOffset)
    {
        CheckRange(reader.BaseStream, offset, 32);
        reader.BaseStream.Position = offset;
        width = reader.ReadInt32();
        height = reader.ReadInt32();
        dataOffset = reader.ReadInt32();
        int size = reader.ReadInt32();
        reader.ReadBytes(16);
        CheckRange(reader.BaseStream, dataOffset, size);
        if (width < 0 || height < 0 || (long)width * height * 4 > int.MaxValue)
        {
            throw new InvalidDataException();
        }

        reader.BaseStream.Position = dataOffset;
        byte[] data = reader.ReadBytes(size);
        GetPreviewBitmaps().Add(DrawingHelpers.CreateBitmapFromPixels(PixelRunCodec.DecodeRle16BgraLe(width, height, data), width, height, SKColorType.Bgra8888));
        return data;
    }

    protected override void WriteLayer(Stream stream, int index)
    {
        Slices.Add(LoadLayer(stream, index));
    }

    protected static void CheckRange(Stream stream, long offset, long size)
    {
        // Size is compared with what is left after offset, so large values cannot overflow.
        if (offset < 0 || size < 0 || offset > stream.Length || size > stream.Length - offset)
        {
            throw new InvalidDataException();
        }
    }
}
