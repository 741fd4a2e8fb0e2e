/*
 * Reads and writes a binary resin-printer slice file: a fixed header, two run-length-encoded
 * preview images, an extra settings block that exists only in version 2, and a layer table of 36
 * bytes per layer. The slicing constructor fills every header field from a machine and print
 * profile and encodes both previews from a layer bitmap. WriteContent computes all section offsets
 * first, because the header stores them, and then writes the sections in file order. ReadContent
 * reads the header in the same order, checks each offset and length against the stream before
 * seeking, and then hands layer reading to the base class, which calls back into ReadLayer.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.IO;
using FCore.pelleria;
using SkiaSharp;


internal sealed class ResinPrintFile2 : FileFormatBase
{
    private int magicNumber;
    private int version;

    private float bedWidthMm;
    private float bedDepthMm;
    private float bedHeightMm;

    /// <summary>
    /// Reserved values are copied through unchanged on read and write; the slicing constructor sets
    /// ReservedA to ReservedC and ReservedE to zero and ReservedD to 60.
    /// </summary>
    public int ReservedA;
    public int ReservedB;
    public int ReservedC;

    private float layerHeightMm;
    private float exposureTimeSeconds;
    private float bottomExposureTimeSeconds;
    private float offTimeSeconds;
    private int bottomLayerCount;

    private int resolutionX;
    private int resolutionY;

    /// <summary>
    /// Absolute stream offsets of the first preview header, the layer table and (below) the second
    /// preview header; WriteContent recomputes them from the preview lengths before each write.
    /// </summary>
    public int FirstPreviewOffset;
    public int LayerTableOffset;

    private int layerCount;
    public int SecondPreviewOffset;
    private int printTimeSeconds;
    private int projectType;

    /// <summary>
    /// Absolute offset of the version 2 extra block; WriteContent assigns it only when Version &gt;
    /// 1 and otherwise writes whatever value it already holds.
    /// </summary>
    public int ExtraHeaderOffset;
    public int ReservedD;

    private int antiAliasingLevel;
    private short lightPwm;
    private short bottomLightPwm;

    public int ReservedE;
    public int ReservedF;
    public int ReservedG;

    /// <summary>
    /// Offset and byte length of each preview's encoded pixels, as stored in that preview's 32-byte
    /// header; on write the length must equal the matching data array's length.
    /// </summary>
    public int FirstPreviewDataOffset;
    public int FirstPreviewLength;
    public byte[] FirstPreviewData;

    public int SecondPreviewDataOffset;
    public int SecondPreviewLength;
    public byte[] SecondPreviewData;

    private float bottomLiftDistance;
    private float bottomLiftSpeed;
    private float liftDistance;
    private float liftSpeed;
    private float retractSpeed;
    private float volumeMl;
    private float weightG;
    private float costDollars;
    private float bottomLightOffDelay;
    private float lightOffDelay;
    private int bottomLayerCountExtended;

    public int ReservedH;
    public int ReservedI;
    public int ReservedJ;
    public int ReservedK;

    /// <summary>
    /// Preview sizes used when encoding in the slicing constructor; ReadContent overwrites them
    /// with the sizes stored in the file.
    /// </summary>
    public int PreviewWidth = 400;
    public int PreviewHeight = 300;
    public int SecondPreviewWidth = 200;
    public int SecondPreviewHeight = 150;

    /// <summary>
    /// Starts from a file name only, with previews cleared and all header fields at their defaults
    /// unless ReadContent later fills them.
    /// </summary>
    public ResinPrintFile2(string FileName) : base(FileName)
    {
        ClearAllPreviews(false);
    }

    public ResinPrintFile2(string FileName,
                           Machine _machine,
                           PrintProfile _printProf,
                           SKBitmap sragLayer0Bitmap,
                           int _numberOfLayers,
                           float _volumeMl) : base(_machine, _printProf, FileName)
    {
        ClearAllPreviews(false);
        // The slice-file resource string differs only for the two Cbddlp formats; every other
        // format keeps the first one.
        string sliceFile = ResourceStrings.GetString(1582403709);

        if ((_machine.SliceFormatId == SliceFormat.Cbddlp) ||
            (_machine.SliceFormatId == SliceFormat.Cbddlp_V2))
            sliceFile = ResourceStrings.GetString(1582535193);

        AddLargePreview(FileName, sliceFile);

        MagicNumber = 318570521;
        Version = 1;
        // Only the Photon_V2 and Cbddlp_V2 formats produce version 2, which adds four header bytes
        // and the 60-byte extra block on write.
        if ( _machine.SliceFormatId == SliceFormat.Photon_V2 ||
            _machine.SliceFormatId == SliceFormat.Cbddlp_V2)
            Version = 2;

        BedWidthMm = _machine.SizeX;
        BedDepthMm = _machine.SizeY;
        BedHeightMm = _machine.SizeZ;

        ReservedA = 0;
        ReservedB = 0;
        ReservedC = 0;

        // Profile values are divided by 1000, so a LayerThickness of 50 becomes 0.05 and an
        // ExposureTime of 8000 becomes 8.0 seconds.
        LayerHeightMm = ((float)_printProf.LayerThickness) / 1000.0f;
        ExposureTimeSeconds = _printProf.ExposureTime / 1000.0f;
        BottomExposureTimeSeconds = _printProf.ExposureTimeBottom / 1000.0f;
        OffTimeSeconds = _printProf.ExposureOffTimeBetweenLayers / 1000.0f;
        BottomLayerCount = _printProf.ExposureNrOfBottomLayers;

        ResolutionX = _machine.PixelsX;
        ResolutionY = _machine.PixelsY;

        // Offsets are placeholders here; WriteContent replaces them once the preview sizes are
        // known.
        FirstPreviewOffset = 0;
        LayerTableOffset = 0;

        LayerCount = _numberOfLayers;
        SecondPreviewOffset = 0;
        ReservedE = 0;
        ProjectType = 1;

        LightPwm = 255;
        BottomLightPwm = 255;

        // Level 1 means no anti-aliasing; only a version 2 file with anti-aliasing switched on
        // gets the sample count from the profile, and HasAntiAliasing depends on that count being
        // above 1.
        AntiAliasingLevel = 1;

        if (Version == 2)
        {
            if (_printProf.AntiAliasing != AntiAliasing.off)
            {
                AntiAliasingLevel = PrintProfile.GetAntiAliasingSamples(_printProf.AntiAliasing);
            }
        }
        ReservedD = 60;

        PrintTimeSeconds = _printProf.GetEstimatedPrintTimeSeconds(_machine, _numberOfLayers);

        // Each preview is resized from the layer bitmap, turned into pixel bytes and run-length
        // encoded; only the encoded bytes are kept, so the temporary bitmap is disposed right
        // after encoding.
        SKBitmap bmp = BitmapHelpers.ResizeBitmap(sragLayer0Bitmap, PreviewWidth, PreviewHeight);
        byte[] pixels_rgb555 = BitmapHelpers.GetPixelBytes(bmp, false);

        FirstPreviewData = PixelRunCodec.EncodeRgb555Rle(pixels_rgb555, false, true);
        FirstPreviewLength = FirstPreviewData.Length;

        bmp.Dispose();

        SKBitmap bmp2 = BitmapHelpers.ResizeBitmap(sragLayer0Bitmap, SecondPreviewWidth, SecondPreviewHeight);
        byte[] pixels_rgb555_2 = BitmapHelpers.GetPixelBytes(bmp2, false);

        SecondPreviewData = PixelRunCodec.EncodeRgb555Rle(pixels_rgb555_2, false, true);
        SecondPreviewLength = SecondPreviewData.Length;

        bmp2.Dispose();

        BottomLayerCountExtended = _printProf.ExposureNrOfBottomLayers;
        BottomLiftDistance = _printProf.ZLiftDistanceBottom;
        BottomLiftSpeed = _printProf.ZLiftSpeedBottom;
        LiftDistance = _printProf.ZLiftDistance;
        RetractSpeed = _printProf.ZLiftSpeedRetract;
        LiftSpeed = _printProf.ZLiftSpeed;

        // Weight and cost both scale with the already divided volume: _volumeMl 25000 gives
        // VolumeMl 25, and a Cost of 30 gives 30 / 1000 * 25 = 0.75.
        VolumeMl = _volumeMl / 1000.0f;

        WeightG = _printProf.Density * VolumeMl;
        CostDollars = _printProf.Cost / 1000.0f * VolumeMl;

        BottomLightOffDelay = _printProf.ExposureOffTimeBetweenLayersBottom / 1000.0f;
        LightOffDelay = _printProf.ExposureOffTimeBetweenLayers / 1000.0f;

        BottomLayerCountExtended = _printProf.ExposureNrOfBottomLayers;
    }

    /// <summary>
    /// ReadOnly(true) makes a property grid show a value without letting it be edited; the Exposure
    /// and Movement properties lack it and stay editable.
    /// </summary>
    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("header1", null, null)]
    public int MagicNumber  // Fixed Value = 318570521
    {
        get { return magicNumber; }
        set { magicNumber = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("version", null, null)]
    public int Version
    {
        get { return version; }
        set { version = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("bedXmm", null, null)]
    public float BedWidthMm
    {
        get { return bedWidthMm; }
        set { bedWidthMm = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("bedYmm", null, null)]
    public float BedDepthMm
    {
        get { return bedDepthMm; }
        set { bedDepthMm = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("bedZmm", null, null)]
    public float BedHeightMm
    {
        get { return bedHeightMm; }
        set { bedHeightMm = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("layerHeightMilimeter", null, null)]
    public float LayerHeightMm
    {
        get { return layerHeightMm; }
        set { layerHeightMm = value; }
    }

    [LocalizedCategory("Exposure"),
     PropertyInfo("exposureTimeSeconds", null, null)]
    public float ExposureTimeSeconds
    {
        get { return exposureTimeSeconds; }
        set { exposureTimeSeconds = value; }
    }

    [LocalizedCategory("Exposure"),
     PropertyInfo("exposureBottomTimeSeconds", null, null)]
    public float BottomExposureTimeSeconds
    {
        get { return bottomExposureTimeSeconds; }
        set { bottomExposureTimeSeconds = value; }
    }

    [LocalizedCategory("Exposure"),
     PropertyInfo("offTimeSeconds", null, null)]
    public float OffTimeSeconds
    {
        get { return offTimeSeconds; }
        set { offTimeSeconds = value; }
    }

    [LocalizedCategory("Exposure"),
     PropertyInfo("bottomLayers", null, null)]
    public int BottomLayerCount
    {
        get { return bottomLayerCount; }
        set { bottomLayerCount = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("resolutionX", null, null)]
    public int ResolutionX
    {
        get { return resolutionX; }
        set { resolutionX = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("resolutionY", null, null)]
    public int ResolutionY
    {
        get { return resolutionY; }
        set { resolutionY = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("numberOfLayers", null, null)]
    public int LayerCount
    {
        get { return layerCount; }
        set { layerCount = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("printTimeSeconds", null, null)]
    public int PrintTimeSeconds
    {
        get { return printTimeSeconds; }
        set { printTimeSeconds = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("projectType", null, null)]
    public int ProjectType
    {
        get { return projectType; }
        set { projectType = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("antiAliasingLevel", null, null)]
    public int AntiAliasingLevel
    {
        get { return antiAliasingLevel; }
        set { antiAliasingLevel = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("lightPWM", null, null)]
    public short LightPwm
    {
        get { return lightPwm; }
        set { lightPwm = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("bottomLightPWM", null, null)]
    public short BottomLightPwm
    {
        get { return bottomLightPwm; }
        set { bottomLightPwm = value; }
    }

    [LocalizedCategory("Movement"),
     PropertyInfo("bottomLiftDistance", null, null)]
    public float BottomLiftDistance
    {
        get { return bottomLiftDistance; }
        set { bottomLiftDistance = value; }
    }

    [LocalizedCategory("Movement"),
     PropertyInfo("bottomLiftSpeed", null, null)]
    public float BottomLiftSpeed
    {
        get { return bottomLiftSpeed; }
        set { bottomLiftSpeed = value; }
    }

    [LocalizedCategory("Movement"),
     PropertyInfo("liftingDistance", null, null)]
    public float LiftDistance
    {
        get { return liftDistance; }
        set { liftDistance = value; }
    }

    [LocalizedCategory("Movement"),
     PropertyInfo("liftingSpeed", null, null)]
    public float LiftSpeed
    {
        get { return liftSpeed; }
        set { liftSpeed = value; }
    }

    [LocalizedCategory("Movement"),
     PropertyInfo("retractSpeed", null, null)]
    public float RetractSpeed
    {
        get { return retractSpeed; }
        set { retractSpeed = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("volumeMl", null, null)]
    public float VolumeMl
    {
        get { return volumeMl; }
        set { volumeMl = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("        public float weightG { get; set; }\n", null, null)]
    public float WeightG
    {
        get { return weightG; }
        set { weightG = value; }
    }

    [ReadOnly(true),
     LocalizedCategory("OtherFileProperties"),
     PropertyInfo("costDollars", null, null)]
    public float CostDollars
    {
        get { return costDollars; }
        set { costDollars = value; }
    }

    [LocalizedCategory("Exposure"),
     PropertyInfo("bottomLightOffDelay", null, null)]
    public float BottomLightOffDelay
    {
        get { return bottomLightOffDelay; }
        set { bottomLightOffDelay = value; }
    }

    [LocalizedCategory("Exposure"),
     PropertyInfo("lightOffDelay", null, null)]
    public float LightOffDelay
    {
        get { return lightOffDelay; }
        set { lightOffDelay = value; }
    }

    [LocalizedCategory("Exposure"),
     PropertyInfo("bottomLayerCount", null, null)]
    public int BottomLayerCountExtended
    {
        get { return bottomLayerCountExtended; }
        set { bottomLayerCountExtended = value; }
    }

    /// <summary>
    /// True only for version 2 or later with more than one sample; WriteContent uses it to decide
    /// whether to write extra copies of the layer table.
    /// </summary>
    public bool HasAntiAliasing()
    {
        if (Version >= 2 &&
            AntiAliasingLevel > 1)
            return true;

        return false;
    }

    /// <summary>
    /// Counts the header bytes WriteContent writes before the first preview: 4+4, three floats
    /// (12), three reserved ints (12), five exposure fields (20), resolution (8), two offsets (8),
    /// four ints (16), two more ints (8), anti-aliasing (4), two shorts (4) and two reserved ints
    /// (8) make 108, and version 2 adds ReservedG for 112.
    /// </summary>
    public int GetHeaderSize()
    {
        int offset = 108;

        if (Version > 1)
            offset += 4;

        return offset;
    }

    /// <summary>
    /// Copies each incoming layer into a new ImageLayer indexed by the current Layers count, so new
    /// layers continue after any layers already held.
    /// </summary>
    public override void UpdateLayers(List<Layer> layers)
    {
        Layer l = null;
        float exposureTime = 0;


        foreach (Layer ll in layers)
        {
            l = ll;

            // The index being compared is the one the new layer will get; layers below
            // BottomLayerCount receive BottomLightOffDelay as the last constructor argument, and
            // later layers receive LightOffDelay.
            if (Layers.Count < BottomLayerCount)
                exposureTime = BottomLightOffDelay;
            else
                exposureTime = LightOffDelay;

            ImageLayer l2 = new ImageLayer(Layers.Count, l.ZPosition, l.Thickness, l.ExposureTimeSeconds, exposureTime);
            l2.AssignItems(l.GetItems());
            Layers.Add(l2);
        }
    }

    /// <summary>
    /// Every offset is computed before anything is written, because the header holds them;
    /// FirstPreviewData and SecondPreviewData must be set, since reading Length on a null array
    /// throws.
    /// </summary>
    protected override void WriteContent(Stream strmWrite)
    {
        int previewOffset = this.GetHeaderSize();
        // Each preview takes a 32-byte header plus its data. With version 2, a 1000-byte first
        // preview and a 500-byte second: first header at 112, second at 112+32+1000 = 1144, extra
        // block at 1144+32+500 = 1676, layer table at 1676+60 = 1736.
        int previewDataOffset = previewOffset + (32 + FirstPreviewData.Length);
        int layerDataOffset = previewDataOffset + (32 + SecondPreviewData.Length);
        int extraOffset = 0;

        if (Version > 1)
        {
            extraOffset = layerDataOffset;
            // The extra block is 60 bytes: ten floats, the extended bottom layer count and four
            // reserved ints, 15 values of four bytes each.
            layerDataOffset = extraOffset + 60;
        }

        LayerTableOffset = layerDataOffset;
        FirstPreviewOffset = previewOffset;
        SecondPreviewOffset = previewDataOffset;

        if (Version > 1)
            ExtraHeaderOffset = extraOffset;

        // The BinaryWriter is not disposed, so the caller's stream stays open; it writes
        // little-endian values, one float or int as four bytes and one short as two.
        BinaryWriter writer = new BinaryWriter(strmWrite);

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

        writer.Write(AntiAliasingLevel);

        // These two fields are shorts, which keeps the header total at 108 bytes rather than 112
        // for version 1.
        writer.Write(LightPwm);
        writer.Write(BottomLightPwm);
        writer.Write(ReservedE);
        writer.Write(ReservedF);

        if (Version > 1)
            writer.Write(ReservedG);

        // The position is taken before the 32-byte preview header is written, so adding 32 gives
        // the offset where the encoded pixels start, right after that header.
        int headerSkipOffset = (int)writer.BaseStream.Position + 32;

        writer.Write(PreviewWidth);
        writer.Write(PreviewHeight);
        writer.Write(headerSkipOffset);
        writer.Write(FirstPreviewLength);

        // Sixteen zero bytes fill each preview header out to 32 bytes after its four ints; the
        // same array is reused for both previews.
        byte[] padData = new byte[16];

        writer.Write(padData);

        writer.Write(FirstPreviewData);

        int secondSkipOffset = (int)writer.BaseStream.Position + 32;

        writer.Write(SecondPreviewWidth);
        writer.Write(SecondPreviewHeight);
        writer.Write(secondSkipOffset);
        writer.Write(SecondPreviewLength);

        writer.Write(padData);

        writer.Write(SecondPreviewData);

        // Written directly after the second preview data, which is the offset WriteContent
        // computed for ExtraHeaderOffset.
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

        // The layer table is written as zero bytes, 36 per layer; when anti-aliasing is on,
        // AntiAliasingLevel - 1 further copies follow, so a level of 4 writes the table four
        // times.
        byte[] layerData = new byte[36 * LayerCount];

        strmWrite.Write(layerData, 0, layerData.Length);

        if (HasAntiAliasing())
        {
            for (int i = 0; i < AntiAliasingLevel - 1; i++)
                strmWrite.Write(layerData, 0, layerData.Length);
        }
    }

    /// <summary>
    /// Rejects negative values, an offset past the end, and a range that runs past the end. The
    /// last test subtracts rather than adds, so offset + length cannot overflow; with a 1000-byte
    /// stream, offset 990 and length 32 fail because 32 &gt; 10.
    /// </summary>
    private static void EnsureWithinStream(Stream stream, long offset, long length)
    {
        if (offset < 0 || length < 0 || offset > stream.Length || length > stream.Length - offset)
            throw new InvalidDataException();
    }

    /// <summary>
    /// Width times height is computed as a long and capped at int.MaxValue / 4, so four bytes per
    /// pixel still fit in an int; 30000 by 30000 is 900,000,000 and throws. Zero sizes pass.
    /// </summary>
    private static void EnsurePreviewSize(int width, int height)
    {
        if (width < 0 || height < 0 || (long)width * height > int.MaxValue / 4)
            throw new InvalidDataException();
    }

    /// <summary>
    /// Fields are read in the same order WriteContent writes them, so the two methods must change
    /// together; the version read here decides whether ReservedG and the extra block are present.
    /// </summary>
    protected override void ReadContent(Stream strmRead)
    {
        BinaryReader reader = new BinaryReader(strmRead, System.Text.Encoding.ASCII);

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

        LayerCount = reader.ReadInt32();
        SecondPreviewOffset = reader.ReadInt32();
        PrintTimeSeconds = reader.ReadInt32();
        ProjectType = reader.ReadInt32();

        ExtraHeaderOffset = reader.ReadInt32();
        ReservedD = reader.ReadInt32();

        AntiAliasingLevel = reader.ReadInt32();

        LightPwm = reader.ReadInt16();
        BottomLightPwm = reader.ReadInt16();
        ReservedE = reader.ReadInt32();
        ReservedF = reader.ReadInt32();

        if (Version > 1)
            ReservedG = reader.ReadInt32();

        // Both the preview header and its data range are checked before each seek, so a corrupt
        // offset throws InvalidDataException instead of reading garbage.
        EnsureWithinStream(strmRead, FirstPreviewOffset, 32);
        strmRead.Position = FirstPreviewOffset;

        PreviewWidth = reader.ReadInt32();
        PreviewHeight = reader.ReadInt32();
        FirstPreviewDataOffset = reader.ReadInt32();
        FirstPreviewLength = reader.ReadInt32();

        reader.ReadBytes(16);

        EnsurePreviewSize(PreviewWidth, PreviewHeight);
        EnsureWithinStream(strmRead, FirstPreviewDataOffset, FirstPreviewLength);
        strmRead.Position = FirstPreviewDataOffset;

        FirstPreviewData = reader.ReadBytes(FirstPreviewLength);
        // Preview pixels are decoded to four-byte BGRA at the size stored in the file, and each
        // bitmap is appended to the preview list in file order, first then second.
        SKBitmap bmp = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRle16Bgra(FirstPreviewData, PreviewWidth, PreviewHeight), PreviewWidth, PreviewHeight, SKColorType.Bgra8888);
        GetPreviewImages().Add(bmp);

        EnsureWithinStream(strmRead, SecondPreviewOffset, 32);
        strmRead.Position = SecondPreviewOffset;

        SecondPreviewWidth = reader.ReadInt32();
        SecondPreviewHeight = reader.ReadInt32();
        SecondPreviewDataOffset = reader.ReadInt32();
        SecondPreviewLength = reader.ReadInt32();

        reader.ReadBytes(16);

        EnsurePreviewSize(SecondPreviewWidth, SecondPreviewHeight);
        EnsureWithinStream(strmRead, SecondPreviewDataOffset, SecondPreviewLength);
        strmRead.Position = SecondPreviewDataOffset;

        SecondPreviewData = reader.ReadBytes(SecondPreviewLength);
        SKBitmap bmp2 = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRle16Bgra(SecondPreviewData, SecondPreviewWidth, SecondPreviewHeight), SecondPreviewWidth, SecondPreviewHeight, SKColorType.Bgra8888);
        GetPreviewImages().Add(bmp2);

        // The extra block is read from where the second preview data ended, not from
        // ExtraHeaderOffset, so this relies on the layout WriteContent produces.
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

        // The table length is computed as a long so a large layer count cannot overflow; a
        // negative LayerCount gives a negative length and is rejected.
        EnsureWithinStream(strmRead, LayerTableOffset, 36L * LayerCount);
        strmRead.Position = LayerTableOffset;

        ReadLayerRangeFromFileLW(BedWidthMm, BedDepthMm, ResolutionX, ResolutionY, LayerCount);
    }

    /// <summary>
    /// Places a layer at the middle of its slice: with LayerHeightMm 0.05 and index 2, Z = 0.025 +
    /// 0.1 = 0.125; both exposure values start at zero.
    /// </summary>
    protected override void ReadLayer(Stream stream, int startLayerIndex)
    {
        ImageLayer nl = new ImageLayer(startLayerIndex, 0.5f * LayerHeightMm + startLayerIndex * LayerHeightMm, LayerHeightMm, 0f, 0f);

        nl.ReadLayerFromFileLW(stream, this);
        Layers.Add(nl);
    }
}
