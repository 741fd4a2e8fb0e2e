/*
 * Builds, writes and parses a binary layered print file made of these parts in order: a fixed
 * 112-byte header, two run-length encoded preview images, a 60-byte layer-definition block, a
 * 76-byte extra block, a machine name and, for version 4, a disclaimer plus a 464-byte settings
 * block, followed by a table of 36-byte layer entries. The first constructor works out every
 * section offset from the encoded preview sizes. WriteHeader then writes the sections back to back
 * without seeking, so each lands exactly where the header says it is. BeginWrite goes the other
 * way: it reads the header, then seeks to each stored offset, checking ranges before it reads the
 * previews and the layer table. separatelayers and WriteItem fill the inherited Layers list, and
 * WriteItem uses the random data offset set in the constructor as its keystream seed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SkiaSharp;
using System.IO;

/// <summary>
/// Holds one print job's header and settings and maps them to and from the binary layout.
/// </summary>
internal class ShapeDataContext : FileFormatBase
{
    /// <summary>
    /// Two header ints that the constructor zeroes; they are read and written back unchanged.
    /// </summary>
    public int HeaderReserved1;
    public int HeaderReserved2;
    /// <summary>
    /// Start of the first preview's 32-byte header; 112 is the exact byte count WriteHeader emits
    /// for the main header before it.
    /// </summary>
    public int PreviewOneOffset;
    /// <summary>
    /// Holds the start of the layer table, not the end of the file: WriteHeader writes 36 bytes per
    /// layer here, and BeginWrite seeks here before ReadLayers.
    /// </summary>
    public int FileEnd;
    public int PreviewTwoOffset;
    public int LayerDefinitionsOffset;
    /// <summary>
    /// Byte length of the layer-definition block: ten floats and five ints, 60 bytes.
    /// </summary>
    public int LayerDefinitionsSize;
    public int ExtraOffset;
    /// <summary>
    /// Byte length of the extra block: 19 four-byte fields, 76 bytes, matching the run of writes
    /// from extraFloat1 through extraPadding2.
    /// </summary>
    public int ExtraSize;

    /// <summary>
    /// Seed passed to the keystream in WriteItem; it is stored in the header, and zero means
    /// WriteItem leaves image data as it is.
    /// </summary>
    private uint dataOffset;

    /// <summary>
    /// Trailing ints of the layer-definition block; a fresh object writes zeros, and a parsed one
    /// keeps what it read.
    /// </summary>
    private int paramPadding1;
    private int paramPadding2;
    private int paramPadding3;
    private int paramPadding4;

    /// <summary>
    /// Fields of the extra block that the constructor never sets, so a new file writes them as
    /// zero.
    /// </summary>
    private float extraFloat1;
    private float extraFloat2;
    private float extraFloat3;
    private float extraFloat4;
    private float extraFloat5;
    private float extraFloat6;
    private float extraFloat7;
    private int machineNameOffset;
    private int machineNameLength;
    private int extraInt1;
    private int extraInt2;
    private int pixelModeFlags;
    private float extraFloat8;
    private float extraFloat9;
    private uint extraUInt1;
    /// <summary>
    /// Position of the version-4 settings block; zero for version 2, and BeginWrite reads that
    /// block only when this is nonzero.
    /// </summary>
    private uint settingsV4Offset;
    private int extraPadding1;
    private int extraPadding2;

    /// <summary>
    /// Preview size and data fields; each DataOffset points just past its 32-byte preview header.
    /// </summary>
    private int previewOneWidth;
    private int previewOneHeight;
    private int previewOneDataOffset;
    private int previewOneDataSize;
    private byte[] previewOneData;
    private int previewTwoWidth;
    private int previewTwoHeight;
    private int previewTwoDataOffset;
    private int previewTwoDataSize;
    private byte[] previewTwoData;
    /// <summary>
    /// Machine name written as chars; the offsets after it assume one byte per char.
    /// </summary>
    private char[] machineName;

    /// <summary>
    /// Builds a new file from machine and profile values; every offset is fixed here, so
    /// WriteHeader needs no further layout work.
    /// </summary>
    public ShapeDataContext(int version, string file, FCore.pelleria.Machine g, FCore.pelleria.PrintProfile s, SKBitmap preview, int layers_total, float volumeMm3) : base(g, s, file)
    {
        SetDirtyFlag(false);
        SetPath(file, ResourceStrings.GetString(1582535268));

        // The large preview is scaled to 400x300 and encoded; its encoded length, not the pixel
        // count, decides every later offset.
        SKBitmap layer = BitmapHelpers.ResizeBitmap(preview, 400, 300);
        previewOneData = PixelRunCodec.EncodeRgb555Rle(BitmapHelpers.GetPixelBytes(layer, false), false, true);
        previewOneWidth = 400;
        previewOneHeight = 300;
        previewOneDataSize = previewOneData.Length;
        SKBitmap signature = BitmapHelpers.ResizeBitmap(preview, 200, 125);
        previewTwoData = PixelRunCodec.EncodeRgb555Rle(BitmapHelpers.GetPixelBytes(signature, false), false, true);
        previewTwoWidth = 200;
        previewTwoHeight = 125;
        previewTwoDataSize = previewTwoData.Length;

        // Only an exact 4 selects version 4; any other value, for example 3, produces a version 2
        // header.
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

        machineName = ResourceStrings.GetString(1582402505).ToCharArray();

        // Worked layout with encoded previews of 1000 and 400 bytes and a 10-char name: previews
        // at 112 and 1144, data at 144 and 1176, layer definitions at 1576, extra at 1636, name at
        // 1712.
        PreviewOneOffset = 112;
        previewOneDataOffset = PreviewOneOffset + 32;
        PreviewTwoOffset = PreviewOneOffset + 32 + previewOneDataSize;
        previewTwoDataOffset = PreviewTwoOffset + 32;
        LayerDefinitionsOffset = PreviewTwoOffset + 32 + previewTwoDataSize;
        LayerDefinitionsSize = 60;
        ExtraOffset = LayerDefinitionsOffset + 60;
        ExtraSize = 76;
        machineNameOffset = ExtraOffset + ExtraSize;
        machineNameLength = machineName.Length;

        // Continuing the example: version 4 puts the disclaimer at 1722, the settings at 2042 and
        // the layer table at 2506; version 2 puts the layer table at 1722.
        if (Version >= 4)
        {
            // The disclaimer follows the machine name directly, and the settings offset assumes
            // the disclaimer's UTF-8 bytes are exactly 320.
            DisclaimerAddress = (uint)(ExtraOffset + ExtraSize + machineName.Length);
            DisclaimerLength = 320u;
            settingsV4Offset = (uint)(ExtraOffset + ExtraSize + machineName.Length + 320);
            FileEnd = (int)settingsV4Offset + 464;
        }
        else
        {
            settingsV4Offset = 0u;
            FileEnd = machineNameOffset + machineNameLength;
        }

        BedSizeX = g.SizeX;
        BedSizeY = g.SizeY;
        BedSizeZ = g.SizeZ;
        HeaderReserved1 = 0;
        HeaderReserved2 = 0;

        // Profile thickness is divided by 1000, so 200 layers at 50 give a total height of 10.0.
        TotalHeight = layers_total * (s.LayerThickness / 1000.0f);
        LayerHeightMm = (float)s.LayerThickness / 1000.0f;
        // Profile times are divided by 1000, so 8000 becomes 8.0 seconds.
        ExposureTime = s.ExposureTime / 1000.0f;
        BottomExposureTime = s.ExposureTimeBottom / 1000.0f;
        OffTimeBetweenLayers = s.ExposureOffTimeBetweenLayers / 1000.0f;
        BottomLayerCount = s.ExposureNrOfBottomLayers;
        ResolutionX = g.PixelsX;
        ResolutionY = g.PixelsY;
        LayerCount = layers_total;

        PrintTimeSeconds = s.CalculatePrintTimeSeconds(g, layers_total);
        ProjectType = 1;

        AntiAliasingLevelUnused = 1;
        LightPwm = 255;
        BottomLightPwm = 255;
        // Draws a seed in the range 100 to 10,000,000, so a newly built file takes the keystream
        // branch in WriteItem.
        SetDataOffset((uint)ArrayUtil2.RandomInt(100, 10000000));

        BottomLiftDistance = s.ZLiftDistanceBottom;
        BottomLiftSpeed = s.ZLiftSpeedBottom;
        LiftingDistance = s.ZLiftDistance;
        LiftingSpeed = s.ZLiftSpeed;
        RetractSpeed = s.ZLiftSpeedRetract;

        // Volume arrives in cubic millimetres and is stored in millilitres, so 12000 becomes 12.0.
        VolumeMl = volumeMm3 / 1000.0f;
        WeightG = (s.Density * VolumeMl);
        // Cost is scaled per 1000 ml: a profile cost of 30 and 12 ml give 0.36.
        CostDollars = s.Cost / 1000.0f * VolumeMl;
        BottomLightOffDelay = (s.ExposureOffTimeBetweenLayersBottom / 1000.0f);
        LightOffDelay = (s.ExposureOffTimeBetweenLayers / 1000.0f);

        extraInt1 = 15;
        extraInt2 = 0;
        AntiAliasLevel = FCore.pelleria.PrintProfile.GetAntiAliasingLevel(s.AntiAliasing);
        pixelModeFlags = 17367040;
        extraFloat8 = 0.0f;
        extraFloat9 = 0.0f;
        extraUInt1 = 0u;

        BottomRetractSpeed = s.ZLiftSpeedRetractBottom;
        BottomRetractSpeed2 = 0.0f;
        RestTimeAfterRetract2 = 0.0f;
        RestTimeAfterLift = 0.0f;
        RestTimeBeforeLift = 0.0f;
        BottomRetractHeight2 = 0.0f;
        // With zero layers, LayerCount - 1 is -1, and the cast to uint turns it into
        // uint.MaxValue.
        LastLayerIndex = (uint)(LayerCount - 1);
    }

    /// <summary>
    /// Path-only constructor; fields keep their defaults until BeginWrite parses a stream.
    /// </summary>
    public ShapeDataContext(string filePath) : base(filePath)
    {
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("header1", null, null)]
    public int MagicHeader { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("version", null, null)]
    public int Version { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("bedXmm", null, null)]
    public float BedSizeX { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("bedYmm", null, null)]
    public float BedSizeY { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("bedZmm", null, null)]
    public float BedSizeZ { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("heightTotal", null, null)]
    public float TotalHeight { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("layerHeightMilimeter", null, null)]
    public float LayerHeightMm { get; set; }

    [LocalizedCategory("Exposure")]
    [PropertyInfoAttribute("exposureTimeSeconds", null, null)]
    public float ExposureTime { get; set; }

    [LocalizedCategory("Exposure")]
    [PropertyInfoAttribute("ExposureBottomTimeSeconds", null, null)]
    public float BottomExposureTime { get; set; }

    [LocalizedCategory("Exposure")]
    [PropertyInfoAttribute("offTimeSeconds", null, null)]
    public float OffTimeBetweenLayers { get; set; }

    [LocalizedCategory("Movement")]
    [PropertyInfoAttribute("bottomLayers", null, null)]
    public int BottomLayerCount { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("resolutionX", null, null)]
    public int ResolutionX { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("resolutionY", null, null)]
    public int ResolutionY { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("numberOfLayers", null, null)]
    public int LayerCount { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("printTimeSeconds", null, null)]
    public int PrintTimeSeconds { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("projectType", null, null)]
    public int ProjectType { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("antiAliasingLevel_Unused", null, null)]
    public int AntiAliasingLevelUnused { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("lightPWM", null, null)]
    public short LightPwm { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("bottomLightPWM", null, null)]
    public short BottomLightPwm { get; set; }

    /// <summary>
    /// Accessors for the keystream seed, which is also stored in the header.
    /// </summary>
    public uint GetDataOffset()
    {
        return dataOffset;
    }

    public void SetDataOffset(uint value)
    {
        this.dataOffset = value;
    }

    [LocalizedCategory("Movement")]
    [PropertyInfoAttribute("bottomLiftDistance", null, null)]
    public float BottomLiftDistance { get; set; } = 5f;

    [LocalizedCategory("Movement")]
    [PropertyInfoAttribute("bottomLiftSpeed", null, null)]
    public float BottomLiftSpeed { get; set; } = 300f;

    [LocalizedCategory("Movement")]
    [PropertyInfoAttribute("liftingDistance", null, null)]
    public float LiftingDistance { get; set; } = 5f;

    [LocalizedCategory("Movement")]
    [PropertyInfoAttribute("liftingSpeed", null, null)]
    public float LiftingSpeed { get; set; } = 300f;

    [LocalizedCategory("Movement")]
    [PropertyInfoAttribute("retractSpeed", null, null)]
    public float RetractSpeed { get; set; } = 300f;

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("volumeMl", null, null)]
    public float VolumeMl { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("weightG", null, null)]
    public float WeightG { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("costDollars", null, null)]
    public float CostDollars { get; set; }

    [LocalizedCategory("Exposure")]
    [PropertyInfoAttribute("bottomLightOffDelay", null, null)]
    public float BottomLightOffDelay { get; set; }

    [LocalizedCategory("Exposure")]
    [PropertyInfoAttribute("lightOffDelay", null, null)]
    public float LightOffDelay { get; set; }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [PropertyInfoAttribute("antialias_level", null, null)]
    private int AntiAliasLevel { get; set; }

    [PropertyInfoAttribute("BottomRetractSpeed", null, null)]
    public float BottomRetractSpeed { get; set; }

    [PropertyInfoAttribute("BottomRetractSpeed2", null, null)]
    public float BottomRetractSpeed2 { get; set; }

    [PropertyInfoAttribute("Padding1", null, null)]
    public uint Padding1 { get; set; }

    [PropertyInfoAttribute("Four1", null, null)]
    public float Four1 { get; set; } = 4f;

    [PropertyInfoAttribute("Padding2", null, null)]
    public uint Padding2 { get; set; }

    [PropertyInfoAttribute("Four2", null, null)]
    public float Four2 { get; set; } = 4f;

    [PropertyInfoAttribute("RestTimeAfterRetract2", null, null)]
    public float RestTimeAfterRetract2 { get; set; }

    [PropertyInfoAttribute("RestTimeAfterLift", null, null)]
    public float RestTimeAfterLift { get; set; }

    [PropertyInfoAttribute("RestTimeBeforeLift", null, null)]
    public float RestTimeBeforeLift { get; set; }

    [PropertyInfoAttribute("BottomRetractHeight2", null, null)]
    public float BottomRetractHeight2 { get; set; }

    [PropertyInfoAttribute("OtherUnknown1", null, null)]
    public float OtherUnknown1 { get; set; }

    [PropertyInfoAttribute("OtherUnknown2", null, null)]
    public uint OtherUnknown2 { get; set; }

    [PropertyInfoAttribute("OtherUnknown3", null, null)]
    public uint OtherUnknown3 { get; set; } = 5u;

    [PropertyInfoAttribute("LastLayerIndex", null, null)]
    public uint LastLayerIndex { get; set; }

    [PropertyInfoAttribute("Padding3", null, null)]
    public uint Padding3 { get; set; }

    [PropertyInfoAttribute("Padding4", null, null)]
    public uint Padding4 { get; set; }

    [PropertyInfoAttribute("Padding5", null, null)]
    public uint Padding5 { get; set; }

    [PropertyInfoAttribute("Padding6", null, null)]
    public uint Padding6 { get; set; }

    [PropertyInfoAttribute("DisclaimerAddress", null, null)]
    public uint DisclaimerAddress { get; set; }

    [PropertyInfoAttribute("DisclaimerLength", null, null)]
    public uint DisclaimerLength { get; set; } = 320u;

    [PropertyInfoAttribute("Reserved", null, null)]
    public byte[] Reserved { get; set; } = new byte[384];


    /// <summary>
    /// Turns incoming layers into GeometryRecords. Each record's index is the current Layers.Count,
    /// so records already in the list shift both the numbering and the bottom-layer cutoff.
    /// </summary>
    public override void separatelayers(List<Layer> ctb_lines)
    {
        foreach (Layer line_parse in ctb_lines)
        {
            float off_time;
            // With BottomLayerCount 3 and an empty list, the first three layers get
            // BottomLightOffDelay and the fourth onward get LightOffDelay.
            if (Layers.Count < BottomLayerCount)
            {
                off_time = BottomLightOffDelay;
            }
            else
            {
                off_time = LightOffDelay;
            }

            GeometryRecord nl = new GeometryRecord(Layers.Count, line_parse.PositionZMm, line_parse.ThicknessMm,
                line_parse.ExposureTimeSeconds, off_time);
            // Copies the source layer's items into the new record.
            nl.AssignItems(line_parse.GetItems());
            Layers.Add(nl);
        }
    }


    /// <summary>
    /// Writes every section in sequence; each write's byte count must match the constants used in
    /// the constructor, or all stored offsets point to the wrong place.
    /// </summary>
    protected override void WriteHeader(System.IO.Stream stream)
    {
        // The writer is not disposed, so the caller's stream stays open.
        BinaryWriter binaryWriter = new BinaryWriter(stream);

        binaryWriter.Write(MagicHeader);
        binaryWriter.Write(Version);
        binaryWriter.Write(BedSizeX);
        binaryWriter.Write(BedSizeY);
        binaryWriter.Write(BedSizeZ);
        binaryWriter.Write(HeaderReserved1);
        binaryWriter.Write(HeaderReserved2);
        binaryWriter.Write(TotalHeight);
        binaryWriter.Write(LayerHeightMm);
        binaryWriter.Write(ExposureTime);
        binaryWriter.Write(BottomExposureTime);
        binaryWriter.Write(OffTimeBetweenLayers);
        binaryWriter.Write(BottomLayerCount);
        binaryWriter.Write(ResolutionX);
        binaryWriter.Write(ResolutionY);
        binaryWriter.Write(PreviewOneOffset);
        binaryWriter.Write(FileEnd);
        binaryWriter.Write(LayerCount);
        binaryWriter.Write(PreviewTwoOffset);
        binaryWriter.Write(PrintTimeSeconds);
        binaryWriter.Write(ProjectType);
        binaryWriter.Write(LayerDefinitionsOffset);
        binaryWriter.Write(LayerDefinitionsSize);
        binaryWriter.Write(AntiAliasingLevelUnused);
        binaryWriter.Write(LightPwm);
        binaryWriter.Write(BottomLightPwm);
        // Header bytes 104 to 107; with the two fields after it, the header ends at byte 112,
        // where PreviewOneOffset points.
        binaryWriter.Write(GetDataOffset());
        binaryWriter.Write(ExtraOffset);
        binaryWriter.Write(ExtraSize);

        binaryWriter.Write(previewOneWidth);
        binaryWriter.Write(previewOneHeight);
        binaryWriter.Write(previewOneDataOffset);
        binaryWriter.Write(previewOneDataSize);
        // Sixteen zero bytes end each preview header, making it 32 bytes long.
        byte[] empty_16 = new byte[16];
        binaryWriter.Write(empty_16);
        binaryWriter.Write(previewOneData);

        binaryWriter.Write(previewTwoWidth);
        binaryWriter.Write(previewTwoHeight);
        binaryWriter.Write(previewTwoDataOffset);
        binaryWriter.Write(previewTwoDataSize);
        binaryWriter.Write(empty_16);

        binaryWriter.Write(previewTwoData);

        binaryWriter.Write(BottomLiftDistance);
        binaryWriter.Write(BottomLiftSpeed);
        binaryWriter.Write(LiftingDistance);
        binaryWriter.Write(LiftingSpeed);
        binaryWriter.Write(RetractSpeed);
        binaryWriter.Write(VolumeMl);
        binaryWriter.Write(WeightG);
        binaryWriter.Write(CostDollars);
        binaryWriter.Write(BottomLightOffDelay);
        binaryWriter.Write(LightOffDelay);
        // BottomLayerCount is written a second time here, inside the layer-definition block.
        binaryWriter.Write(BottomLayerCount);
        binaryWriter.Write(paramPadding1);
        binaryWriter.Write(paramPadding2);
        binaryWriter.Write(paramPadding3);
        binaryWriter.Write(paramPadding4);
        binaryWriter.Write(extraFloat1);
        binaryWriter.Write(extraFloat2);
        binaryWriter.Write(extraFloat3);
        binaryWriter.Write(extraFloat4);
        binaryWriter.Write(extraFloat5);
        binaryWriter.Write(extraFloat6);
        binaryWriter.Write(extraFloat7);
        binaryWriter.Write(machineNameOffset);
        binaryWriter.Write(machineNameLength);
        binaryWriter.Write(extraInt1);
        binaryWriter.Write(extraInt2);
        binaryWriter.Write(AntiAliasLevel);
        binaryWriter.Write(pixelModeFlags);
        binaryWriter.Write(extraFloat8);
        binaryWriter.Write(extraFloat9);
        binaryWriter.Write(extraUInt1);
        binaryWriter.Write(settingsV4Offset);
        binaryWriter.Write(extraPadding1);
        binaryWriter.Write(extraPadding2);
        // The name ends the extra section; in version 2 the layer table follows right after it.
        binaryWriter.Write(machineName);

        byte[] disclaimer;
        if (Version >= 4)
        {
            // The disclaimer comes from a resource string; its UTF-8 length must stay at 320 bytes
            // to keep the settings offset true.
            disclaimer = Encoding.UTF8.GetBytes(ResourceStrings.GetString(1582402550));
            binaryWriter.Write(disclaimer);
            binaryWriter.Write(BottomRetractSpeed);
            binaryWriter.Write(BottomRetractSpeed2);
            binaryWriter.Write(Padding1);
            binaryWriter.Write(Four1);
            binaryWriter.Write(Padding2);
            binaryWriter.Write(Four2);
            binaryWriter.Write(RestTimeAfterRetract2);
            binaryWriter.Write(RestTimeAfterLift);
            binaryWriter.Write(RestTimeBeforeLift);
            binaryWriter.Write(BottomRetractHeight2);
            binaryWriter.Write(OtherUnknown1);
            binaryWriter.Write(OtherUnknown2);
            binaryWriter.Write(OtherUnknown3);
            binaryWriter.Write(LastLayerIndex);
            binaryWriter.Write(Padding3);
            binaryWriter.Write(Padding4);
            binaryWriter.Write(Padding5);
            binaryWriter.Write(Padding6);
            binaryWriter.Write(DisclaimerAddress);
            binaryWriter.Write(DisclaimerLength);
            binaryWriter.Write(Reserved);
        }

        // Reserves 36 zero bytes per layer at FileEnd, making room for the layer table.
        byte[] layerheaders = new byte[36 * LayerCount];
        stream.Write(layerheaders, 0, layerheaders.Length);
    }


    /// <summary>
    /// Despite its name, this reads the file. It parses the 112-byte header in order, then seeks to
    /// each section by its stored offset, so it does not depend on sections being back to back.
    /// </summary>
    protected override void BeginWrite(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        MagicHeader = binaryReader.ReadInt32();
        Version = binaryReader.ReadInt32();
        BedSizeX = binaryReader.ReadSingle();
        BedSizeY = binaryReader.ReadSingle();
        BedSizeZ = binaryReader.ReadSingle();
        HeaderReserved1 = binaryReader.ReadInt32();
        HeaderReserved2 = binaryReader.ReadInt32();
        TotalHeight = binaryReader.ReadSingle();
        LayerHeightMm = binaryReader.ReadSingle();
        ExposureTime = binaryReader.ReadSingle();
        BottomExposureTime = binaryReader.ReadSingle();
        OffTimeBetweenLayers = binaryReader.ReadSingle();
        BottomLayerCount = binaryReader.ReadInt32();
        ResolutionX = binaryReader.ReadInt32();
        ResolutionY = binaryReader.ReadInt32();
        PreviewOneOffset = binaryReader.ReadInt32();
        FileEnd = binaryReader.ReadInt32();
        LayerCount = binaryReader.ReadInt32();
        PreviewTwoOffset = binaryReader.ReadInt32();
        PrintTimeSeconds = binaryReader.ReadInt32();
        ProjectType = binaryReader.ReadInt32();
        LayerDefinitionsOffset = binaryReader.ReadInt32();
        LayerDefinitionsSize = binaryReader.ReadInt32();
        AntiAliasingLevelUnused = binaryReader.ReadInt32();
        LightPwm = binaryReader.ReadInt16();
        BottomLightPwm = binaryReader.ReadInt16();
        SetDataOffset(binaryReader.ReadUInt32());
        ExtraOffset = binaryReader.ReadInt32();
        ExtraSize = binaryReader.ReadInt32();

        // Skips the layer-definition block when its size is zero, leaving the property defaults
        // such as a 5 lift distance and a 300 speed.
        if (LayerDefinitionsSize > 0)
        {
            stream.Position = LayerDefinitionsOffset;
            BottomLiftDistance = binaryReader.ReadSingle();
            BottomLiftSpeed = binaryReader.ReadSingle();
            LiftingDistance = binaryReader.ReadSingle();
            LiftingSpeed = binaryReader.ReadSingle();
            RetractSpeed = binaryReader.ReadSingle();
            VolumeMl = binaryReader.ReadSingle();
            WeightG = binaryReader.ReadSingle();
            CostDollars = binaryReader.ReadSingle();
            BottomLightOffDelay = binaryReader.ReadSingle();
            LightOffDelay = binaryReader.ReadSingle();
            BottomLayerCount = binaryReader.ReadInt32();
            paramPadding1 = binaryReader.ReadInt32();
            paramPadding2 = binaryReader.ReadInt32();
            paramPadding3 = binaryReader.ReadInt32();
            paramPadding4 = binaryReader.ReadInt32();
        }

        if (ExtraSize > 0)
        {
            stream.Position = ExtraOffset;
            extraFloat1 = binaryReader.ReadSingle();
            extraFloat2 = binaryReader.ReadSingle();
            extraFloat3 = binaryReader.ReadSingle();
            extraFloat4 = binaryReader.ReadSingle();
            extraFloat5 = binaryReader.ReadSingle();
            extraFloat6 = binaryReader.ReadSingle();
            extraFloat7 = binaryReader.ReadSingle();
            machineNameOffset = binaryReader.ReadInt32();
            machineNameLength = binaryReader.ReadInt32();
            extraInt1 = binaryReader.ReadInt32();
            extraInt2 = binaryReader.ReadInt32();
            AntiAliasLevel = binaryReader.ReadInt32();
            pixelModeFlags = binaryReader.ReadInt32();
            extraFloat8 = binaryReader.ReadSingle();
            extraFloat9 = binaryReader.ReadSingle();
            extraUInt1 = binaryReader.ReadUInt32();
            settingsV4Offset = binaryReader.ReadUInt32();
            binaryReader.ReadBytes(2);

            // Checks the name's range against the stream before seeking, so a bad offset throws
            // InvalidDataException instead of reading past the end.
            if (machineNameLength > 0)
            {
                CheckRange(stream, machineNameOffset, machineNameLength);
                binaryReader.BaseStream.Seek(machineNameOffset, SeekOrigin.Begin);
                machineName = binaryReader.ReadChars(machineNameLength);
            }

            // Reads the settings block only for version 4 and above with a nonzero offset;
            // Reserved is not read.
            if (Version >= 4 && settingsV4Offset > 0u)
            {
                binaryReader.BaseStream.Seek(settingsV4Offset, SeekOrigin.Begin);
                BottomRetractSpeed = binaryReader.ReadSingle();
                BottomRetractSpeed2 = binaryReader.ReadSingle();
                Padding1 = binaryReader.ReadUInt32();
                Four1 = binaryReader.ReadSingle();
                Padding2 = binaryReader.ReadUInt32();
                Four2 = binaryReader.ReadSingle();
                RestTimeAfterRetract2 = binaryReader.ReadSingle();
                RestTimeAfterLift = binaryReader.ReadSingle();
                RestTimeBeforeLift = binaryReader.ReadSingle();
                BottomRetractHeight2 = binaryReader.ReadSingle();
                OtherUnknown1 = binaryReader.ReadSingle();
                OtherUnknown2 = binaryReader.ReadUInt32();
                OtherUnknown3 = binaryReader.ReadUInt32();
                LastLayerIndex = binaryReader.ReadUInt32();
                Padding3 = binaryReader.ReadUInt32();
                Padding4 = binaryReader.ReadUInt32();
                Padding5 = binaryReader.ReadUInt32();
                Padding6 = binaryReader.ReadUInt32();
                DisclaimerAddress = binaryReader.ReadUInt32();
                DisclaimerLength = binaryReader.ReadUInt32();
            }
        }

        binaryReader.BaseStream.Seek(PreviewOneOffset, SeekOrigin.Begin);
        previewOneWidth = binaryReader.ReadInt32();
        previewOneHeight = binaryReader.ReadInt32();
        previewOneDataOffset = binaryReader.ReadInt32();
        previewOneDataSize = binaryReader.ReadInt32();
        binaryReader.ReadBytes(16);

        // Checks both the data range and the decoded size before allocating, so a corrupt header
        // fails early.
        CheckRange(stream, previewOneDataOffset, previewOneDataSize);
        CheckPreviewSize(previewOneWidth, previewOneHeight);
        binaryReader.BaseStream.Seek(previewOneDataOffset, SeekOrigin.Begin);
        previewOneData = binaryReader.ReadBytes(previewOneDataSize);

        binaryReader.BaseStream.Seek(PreviewTwoOffset, SeekOrigin.Begin);
        previewTwoWidth = binaryReader.ReadInt32();
        previewTwoHeight = binaryReader.ReadInt32();
        previewTwoDataOffset = binaryReader.ReadInt32();
        previewTwoDataSize = binaryReader.ReadInt32();
        binaryReader.ReadBytes(16);

        CheckRange(stream, previewTwoDataOffset, previewTwoDataSize);
        CheckPreviewSize(previewTwoWidth, previewTwoHeight);
        binaryReader.BaseStream.Seek(previewTwoDataOffset, SeekOrigin.Begin);
        previewTwoData = binaryReader.ReadBytes(previewTwoDataSize);

        // The 16-bit run-length data is decoded into 4-byte BGRA pixels, which is why
        // CheckPreviewSize multiplies by 4.
        SKBitmap s1 = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRle16BgraLe(previewOneWidth, previewOneHeight, previewOneData), previewOneWidth, previewOneHeight, SKColorType.Bgra8888);
        // Previews are added in file order: the large one first, then the small one.
        GetPreviews().Add(s1);

        SKBitmap s2 = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRle16BgraLe(previewTwoWidth, previewTwoHeight, previewTwoData), previewTwoWidth, previewTwoHeight, SKColorType.Bgra8888);
        GetPreviews().Add(s2);

        // Rejects a negative count before 36L * LayerCount, which would otherwise give a negative
        // size.
        if (LayerCount < 0)
        {
            throw new InvalidDataException();
        }
        CheckRange(stream, FileEnd, 36L * LayerCount);
        stream.Position = FileEnd;
        // ReadLayers starts at FileEnd, the start of the layer table.
        ReadLayers(BedSizeX, BedSizeY, ResolutionX, ResolutionY, LayerCount);
    }

    /// <summary>
    /// Throws unless offset..offset+size fits in the stream. Comparing size with Length - offset
    /// avoids overflowing offset + size; for length 1000, offset 900 and size 200, 200 &gt; 100
    /// throws.
    /// </summary>
    private static void CheckRange(Stream stream, long offset, long size)
    {
        if (offset < 0 || size < 0 || offset > stream.Length || size > stream.Length - offset)
        {
            throw new InvalidDataException();
        }
    }

    /// <summary>
    /// The product is computed in long so large sizes cannot overflow int; 400x300 gives 480000
    /// bytes, far below Array.MaxLength.
    /// </summary>
    private static void CheckPreviewSize(int width, int height)
    {
        if (width < 0 || height < 0 || (long)width * height * 4 > Array.MaxLength)
        {
            throw new InvalidDataException();
        }
    }


    /// <summary>
    /// Builds the record for one layer index at its mid-layer height, serializes it against the
    /// stream, optionally applies the keystream, then appends it to Layers.
    /// </summary>
    protected override void WriteItem(Stream stream, int layer_index)
    {
        // Z is (index + 0.5) * LayerHeightMm: a layer height of 0.05 at index 2 gives 0.125.
        GeometryRecord line = new GeometryRecord(layer_index, 0.5f * LayerHeightMm + layer_index * LayerHeightMm, LayerHeightMm, 0.0f, 0.0f);
        line.Serialize(stream, this);
        if (GetDataOffset() > 0u)
        {
            // The keystream is keyed by both the seed and the layer index, so each layer gets a
            // different stream.
            line.SetImageData(KeystreamGenerator.ApplyKeystream(GetDataOffset(), (uint)layer_index, line.GetImageData()));
        }

        Layers.Add(line);
    }
}
