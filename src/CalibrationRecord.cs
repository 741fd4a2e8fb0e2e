/*
 * Reads and writes a printer job as one fixed binary header, the pages and an 11-byte trailer.
 * ReadContent reads the header field by field in exactly the order WriteContent writes it. It
 * decodes the 116- and 290-pixel previews into bitmaps and, last of all, passes the build size,
 * grid and layer count to UpdateMachineSize. ReadPage builds one CalibrationPage per index, and
 * ReadTrailer keeps the trailer for WriteFooter. For a new job, the second constructor fills only
 * the fields it knows and encodes both previews from one bitmap, and FillLayers turns slicer
 * layers into pages numbered after any it already holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

/// <summary>
/// Printer file with a fixed binary header, two preview images, per-layer pages and a short trailer
/// </summary>
internal sealed class CalibrationRecord : FileFormatBase
{
    /// <summary>
    /// magicSeq and versionX are kept as raw bytes, four and eight long, and a new job writes them
    /// as zeros.
    /// </summary>
    private byte[] magicSeq;
    private byte[] versionX;
    /// <summary>
    /// The char arrays are fixed-width text slots of 32, 24, 24, 32, 32 and 32 chars in
    /// ReadContent; their lengths, not their contents, keep every later header field at its offset.
    /// </summary>
    private char[] versionXEnd;
    private char[] machineName;
    private char[] laserPowerName;
    private char[] hardwareID;
    private char[] isotonicID;
    private char[] GCodeProgram;
    /// <summary>
    /// These three 16-bit words, like every multi-byte number in the header, go through
    /// BinaryHelper as little-endian.
    /// </summary>
    public UInt16 ColumnCount;
    public UInt16 machineType;
    public UInt16 unknown3;
    private byte[] smallPreviewData;
    /// <summary>
    /// unknown1N and unknown2N follow the small and the large preview; a new job fills each with CR
    /// LF, and the reader takes exactly two bytes for each.
    /// </summary>
    private byte[] unknown1N;
    private byte[] largePreviewData;
    private byte[] unknown2N;
    /// <summary>
    /// printDuration, normalExposureSec and scalePreview are the last three arguments to
    /// UpdateMachineSize after reading; the new-job constructor stores the layer count and the
    /// pixel width and height in them.
    /// </summary>
    public int printDuration;
    public ushort normalExposureSec;
    public ushort scalePreview;
    public Byte TiltFlag;
    public Byte isotonicTime;
    public float spaceX;
    public float spaceY;
    public float flyTime;
    public float layerHeight;
    public float speed;
    public byte ModeFlag;
    public float zLiftHeight;
    public float exportTimeMinutes;
    public float unknown11;
    public float unknown12;
    public float resinWeight;
    public float imaginarySphereCenterY;
    public float imaginarySphereCenterX;
    public float imaginarySphereCenterZ;
    public uint Checksum;
    public float LeftOffset;
    public float RightOffset;
    public float TopOffset;
    public float unknown18;
    public float unknown19;
    public float ColorG;
    public float unknown20;
    public float Gamma;
    public float Brightness;
    public float Contrast;
    public float Saturation;
    public float unknown21;
    public float EdgeWidth;
    public float modelCenterD;
    public float MaskRadius;
    public float MaskAngle;
    public ushort BoundsMinX;
    public ushort someInt2;
    public byte unknown22;
    public uint resinCurrentHeight;
    public float ScaleX;
    public float ScaleY;
    public float ScaleZ;
    public char[] Comment;
    public uint Version;
    public byte Revision;
    public ushort unknown17;
    /// <summary>
    /// Holds what ReadTrailer read; a new job holds 11 zero bytes here.
    /// </summary>
    public byte[] TrailerData;

    /// <summary>
    /// Leaves every field at its default; the header arrays get values only from ReadContent or the
    /// other constructor, and WriteContent needs them non-null.
    /// </summary>
    public CalibrationRecord(string file) : base(file)
    {
    }

    /// <summary>
    /// A new GOO / PRZ job (the other copy is GooFormat, with the same layout). The texts the code
    /// does not give stay zero-filled at their lengths; the grid, build size, layer height and
    /// layer count are the values the reader passes on to the job size.
    /// </summary>
    public CalibrationRecord(string file, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(machine, profile, file)
    {
        // The extension follows the machine's slice format: .prz for PRZ, .goo for anything else;
        // FileName and FileExtension are then taken from the path SetPath produced.
        SetPath(file, machine.SliceFormatId == SliceFormat.PRZ ? ".prz" : ".goo");
        FileName = System.IO.Path.GetFileName(Path);
        FileExtension = System.IO.Path.GetExtension(Path);
        // These lengths must equal the byte and char counts in ReadContent, or a written file
        // would not read back at the same offsets.
        magicSeq = new byte[4];
        versionX = new byte[8];
        versionXEnd = new char[32];
        machineName = new char[24];
        laserPowerName = new char[24];
        hardwareID = new char[32];
        isotonicID = new char[32];
        GCodeProgram = new char[32];
        // A null name leaves the slot all zeros.
        string name = machine.Name ?? string.Empty;
        // Copies at most 24 chars: a longer name is cut, and a shorter one is followed by zeros.
        for (int i = 0; i < machineName.Length && i < name.Length; i++)
        {
            // Chars at or above 128 become '_', so under BinaryWriter's default UTF-8 each char
            // stays one byte and the 24-char slot stays 24 bytes; "Ü1" is stored as "_1".
            machineName[i] = name[i] < 128 ? name[i] : '_';
        }

        unknown1N = GetNewLineBytes();
        unknown2N = GetNewLineBytes();
        // Both sizes match the fixed previews ReadContent expects: 116×116×2 = 26912 bytes and
        // 290×290×2 = 168200 bytes, both made from the same bitmap.
        smallPreviewData = EncodePreview(preview, 116);
        largePreviewData = EncodePreview(preview, 290);
        printDuration = layerCount;
        // The casts keep only the low 16 bits of each pixel count.
        normalExposureSec = (ushort)machine.PixelsX;
        scalePreview = (ushort)machine.PixelsY;
        spaceX = machine.SizeX;
        spaceY = machine.SizeY;
        // Divides by 1000: a LayerThickness of 50 gives 0.05, the step ReadPage uses for page
        // heights.
        layerHeight = profile.LayerThickness / 1000f;
        // Unit scale on all three axes; header numbers not set here are written as 0.
        ScaleX = 1f;
        ScaleY = 1f;
        ScaleZ = 1f;
        // Eight zero chars for the comment and eleven zero bytes for the trailer keep both at the
        // lengths the reader takes.
        Comment = new char[8];
        TrailerData = new byte[11];
    }

    /// <summary>
    /// One big-endian word per pixel, red in the top five bits, green from bit 6, blue in the low
    /// five bits: the form PixelRunCodec.DecodeRle16RgbaBe reads back.
    /// </summary>
    private static byte[] EncodePreview(SKBitmap preview, int size)
    {
        // Two bytes per pixel, row by row; a null preview returns this all-zero buffer, so the
        // header keeps its fixed size.
        byte[] data = new byte[size * size * 2];
        if (preview == null)
        {
            return data;
        }

        // The preview is first scaled to exactly size×size, so every (x, y) below exists; the
        // resized copy is disposed after encoding.
        using (SKBitmap bitmap = BitmapHelpers.ResizeBitmap(preview, size, size))
        {
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    SKColor color = bitmap.GetPixel(x, y);
                    // Each channel keeps its top five bits, alpha is dropped, and bit 5 stays 0;
                    // for (255, 128, 8) this gives 31<<11 | 16<<6 | 1 = 0xFC01.
                    int word = ((color.Red >> 3) << 11) | ((color.Green >> 3) << 6) | (color.Blue >> 3);
                    int index = (y * size + x) * 2;
                    // High byte first, so 0xFC01 is stored as 0xFC, then 0x01.
                    data[index] = (byte)(word >> 8);
                    data[index + 1] = (byte)word;
                }
            }
        }

        return data;
    }

    /// <summary>
    /// Returns a new CR LF pair on each call, so the two separator fields never share an array.
    /// </summary>
    public static byte[] GetNewLineBytes()
    {
        return new byte[] { 0x0D, 0x0A };
    }

    public override void FillLayers(List<Layer> layerOverlays)
    {
        foreach (Layer ilo in layerOverlays)
        {
            // Page indexes continue from Layers.Count, so pages already held keep their numbers;
            // exposure is truncated to whole milliseconds, and every page gets the same G-code
            // text from AppSettings.
            CalibrationPage t = new CalibrationPage(Layers.Count,
                ilo.PositionZMm, ilo.LayerHeight, (int)ilo.ExposureTimeMs, AppSettings.GetGcodeContent());
            t.SetContours(ilo.GetContours());
            Layers.Add(t);
        }
    }

    protected override void WriteContent(Stream fs)
    {
        // The header holds no offsets, so the field order below must stay the same as in
        // ReadContent; the writer is not disposed, which leaves the stream open.
        BinaryWriter bw = new BinaryWriter(fs);
        bw.Write(magicSeq);
        bw.Write(versionX);
        // Char arrays are encoded with the writer's default UTF-8, one byte per char only while
        // every char is below 128.
        bw.Write(versionXEnd);
        bw.Write(machineName);
        bw.Write(laserPowerName);
        bw.Write(hardwareID);
        bw.Write(isotonicID);
        bw.Write(GCodeProgram);
        BinaryHelper.WriteUInt16LE(bw, ColumnCount);
        BinaryHelper.WriteUInt16LE(bw, machineType);
        BinaryHelper.WriteUInt16LE(bw, unknown3);
        // Preview bytes are written as EncodePreview left them, in big-endian words, unlike the
        // little-endian numbers around them.
        bw.Write(smallPreviewData);
        bw.Write(unknown1N);
        bw.Write(largePreviewData);
        bw.Write(unknown2N);
        BinaryHelper.WriteInt32LE(bw, printDuration);
        BinaryHelper.WriteUInt16LE(bw, normalExposureSec);
        BinaryHelper.WriteUInt16LE(bw, scalePreview);
        bw.Write(TiltFlag);
        bw.Write(isotonicTime);
        BinaryHelper.WriteFloatLE(bw, spaceX);
        BinaryHelper.WriteFloatLE(bw, spaceY);
        BinaryHelper.WriteFloatLE(bw, flyTime);
        BinaryHelper.WriteFloatLE(bw, layerHeight);
        BinaryHelper.WriteFloatLE(bw, speed);
        bw.Write(ModeFlag);
        BinaryHelper.WriteFloatLE(bw, zLiftHeight);
        BinaryHelper.WriteFloatLE(bw, exportTimeMinutes);
        BinaryHelper.WriteFloatLE(bw, unknown11);
        BinaryHelper.WriteFloatLE(bw, unknown12);
        BinaryHelper.WriteFloatLE(bw, resinWeight);
        BinaryHelper.WriteFloatLE(bw, imaginarySphereCenterY);
        BinaryHelper.WriteFloatLE(bw, imaginarySphereCenterX);
        BinaryHelper.WriteFloatLE(bw, imaginarySphereCenterZ);
        BinaryHelper.WriteUInt32LE(bw, Checksum);
        BinaryHelper.WriteFloatLE(bw, LeftOffset);
        BinaryHelper.WriteFloatLE(bw, RightOffset);
        BinaryHelper.WriteFloatLE(bw, TopOffset);
        BinaryHelper.WriteFloatLE(bw, unknown18);
        BinaryHelper.WriteFloatLE(bw, unknown19);
        BinaryHelper.WriteFloatLE(bw, ColorG);
        BinaryHelper.WriteFloatLE(bw, unknown20);
        BinaryHelper.WriteFloatLE(bw, Gamma);
        BinaryHelper.WriteFloatLE(bw, Brightness);
        BinaryHelper.WriteFloatLE(bw, Contrast);
        BinaryHelper.WriteFloatLE(bw, Saturation);
        BinaryHelper.WriteFloatLE(bw, unknown21);
        BinaryHelper.WriteFloatLE(bw, EdgeWidth);
        BinaryHelper.WriteFloatLE(bw, modelCenterD);
        BinaryHelper.WriteFloatLE(bw, MaskRadius);
        BinaryHelper.WriteFloatLE(bw, MaskAngle);
        BinaryHelper.WriteUInt16LE(bw, BoundsMinX);
        BinaryHelper.WriteUInt16LE(bw, someInt2);
        bw.Write(unknown22);
        BinaryHelper.WriteUInt32LE(bw, resinCurrentHeight);
        BinaryHelper.WriteFloatLE(bw, ScaleX);
        BinaryHelper.WriteFloatLE(bw, ScaleY);
        BinaryHelper.WriteFloatLE(bw, ScaleZ);
        bw.Write(Comment);
        BinaryHelper.WriteUInt32LE(bw, Version);
        bw.Write(Revision);
        BinaryHelper.WriteUInt16LE(bw, unknown17);
    }

    /// <summary>
    /// Writes the stored trailer bytes and nothing else.
    /// </summary>
    protected override void WriteFooter(Stream str){
        BinaryWriter bw = new BinaryWriter(str);
        bw.Write(TrailerData);
    }

    protected override void ReadContent(Stream input)
    {
        // Default UTF-8 decoding: each ReadChars takes as many bytes as its char count needs,
        // which equals the slot length for ASCII text.
        BinaryReader br = new BinaryReader(input);
        this.magicSeq = br.ReadBytes(4);
        this.versionX = br.ReadBytes(8);
        this.versionXEnd = br.ReadChars(32);
        this.machineName = br.ReadChars(24);
        this.laserPowerName = br.ReadChars(24);
        this.hardwareID = br.ReadChars(32);
        this.isotonicID = br.ReadChars(32);
        this.GCodeProgram = br.ReadChars(32);
        this.ColumnCount = BinaryHelper.ReadUInt16LE(br);
        this.machineType = BinaryHelper.ReadUInt16LE(br);
        this.unknown3 = BinaryHelper.ReadUInt16LE(br);
        // Fixed sizes: 26912 bytes for 116×116 and 168200 for 290×290, two per pixel.
        this.smallPreviewData = br.ReadBytes(116 * 116 * 2);
        this.unknown1N = br.ReadBytes(2);
        this.largePreviewData = br.ReadBytes(290 * 290 * 2);
        this.unknown2N = br.ReadBytes(2);

        // Each preview is decoded as soon as its bytes are read; the small one is added first,
        // then the large one.
        var lowResBitmap = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRle16RgbaBe(116, 116, smallPreviewData), 116, 116, SKColorType.Bgra8888);
        GetPreviews().Add(lowResBitmap);

        var topBitmap = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRle16RgbaBe(290, 290, largePreviewData), 290, 290, SKColorType.Bgra8888);
        GetPreviews().Add(topBitmap);

        this.printDuration = BinaryHelper.ReadInt32LE(br);
        this.normalExposureSec = BinaryHelper.ReadUInt16LE(br);
        this.scalePreview = BinaryHelper.ReadUInt16LE(br);
        this.TiltFlag = br.ReadByte();
        this.isotonicTime = br.ReadByte();
        this.spaceX = BinaryHelper.ReadFloatLE(br);
        this.spaceY = BinaryHelper.ReadFloatLE(br);
        this.flyTime = BinaryHelper.ReadFloatLE(br);
        this.layerHeight = BinaryHelper.ReadFloatLE(br);
        this.speed = BinaryHelper.ReadFloatLE(br);
        this.ModeFlag = br.ReadByte();
        this.zLiftHeight = BinaryHelper.ReadFloatLE(br);
        this.exportTimeMinutes = BinaryHelper.ReadFloatLE(br);
        this.unknown11 = BinaryHelper.ReadFloatLE(br);
        this.unknown12 = BinaryHelper.ReadFloatLE(br);
        this.resinWeight = BinaryHelper.ReadFloatLE(br);
        this.imaginarySphereCenterY = BinaryHelper.ReadFloatLE(br);
        this.imaginarySphereCenterX = BinaryHelper.ReadFloatLE(br);
        this.imaginarySphereCenterZ = BinaryHelper.ReadFloatLE(br);
        this.Checksum = BinaryHelper.ReadUInt32LE(br);
        this.LeftOffset = BinaryHelper.ReadFloatLE(br);
        this.RightOffset = BinaryHelper.ReadFloatLE(br);
        this.TopOffset = BinaryHelper.ReadFloatLE(br);
        this.unknown18 = BinaryHelper.ReadFloatLE(br);
        this.unknown19 = BinaryHelper.ReadFloatLE(br);
        this.ColorG = BinaryHelper.ReadFloatLE(br);
        this.unknown20 = BinaryHelper.ReadFloatLE(br);
        this.Gamma = BinaryHelper.ReadFloatLE(br);
        this.Brightness = BinaryHelper.ReadFloatLE(br);
        this.Contrast = BinaryHelper.ReadFloatLE(br);
        this.Saturation = BinaryHelper.ReadFloatLE(br);
        this.unknown21 = BinaryHelper.ReadFloatLE(br);
        this.EdgeWidth = BinaryHelper.ReadFloatLE(br);
        this.modelCenterD = BinaryHelper.ReadFloatLE(br);
        this.MaskRadius = BinaryHelper.ReadFloatLE(br);
        this.MaskAngle = BinaryHelper.ReadFloatLE(br);
        this.BoundsMinX = BinaryHelper.ReadUInt16LE(br);
        this.someInt2 = BinaryHelper.ReadUInt16LE(br);
        this.unknown22 = br.ReadByte();
        this.resinCurrentHeight = BinaryHelper.ReadUInt32LE(br);
        this.ScaleX = BinaryHelper.ReadFloatLE(br);
        this.ScaleY = BinaryHelper.ReadFloatLE(br);
        this.ScaleZ = BinaryHelper.ReadFloatLE(br);
        this.Comment = br.ReadChars(8);
        this.Version = BinaryHelper.ReadUInt32LE(br);
        this.Revision = br.ReadByte();
        this.unknown17 = BinaryHelper.ReadUInt16LE(br);

        // Runs only after the whole header is read: it takes the build width and height, the two
        // pixel counts held in normalExposureSec and scalePreview, and the layer count in
        // printDuration.
        UpdateMachineSize(spaceX, spaceY, normalExposureSec, scalePreview, printDuration);
    }

    protected override void ReadPage(Stream input, int idx)
    {
        // A page's Z is the centre of its slab, 0.5·h + idx·h; with h = 0.05 and idx = 2 that is
        // 0.125.
        var layer = new CalibrationPage(idx, 0.5f * layerHeight + idx * layerHeight, layerHeight);
        // The page reads its own bytes, is handed this record, and is added to Layers only after
        // reading.
        layer.Serialize(input, this);
        Layers.Add(layer);
    }

    protected override void ReadTrailer(Stream ms)
    {
        BinaryReader br = new BinaryReader(ms);

        // The trailer is a fixed 11 bytes, and WriteFooter writes them back unchanged.
        this.TrailerData = br.ReadBytes(11);
    }
}
