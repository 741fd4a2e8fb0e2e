using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// GOO / PRZ job (SliceFormat.GOO, PRZ): a header of fixed-length texts, three 16-bit values, a
/// 116 x 116 and a 290 x 290 preview (one 16-bit 5-5-5 word per pixel, each followed by a 2-byte
/// separator), the print values, then the layers one after the other (RleLayer) and an 11-byte
/// trailer. The layout is the one CalibrationRecord reads and writes for the same format.
/// </summary>
internal sealed class GooFormat : ExporterBase
{
    private const int SmallPreviewSize = 116;
    private const int LargePreviewSize = 290;
    private const int TrailerLength = 11;

    private byte[] magicSeq = new byte[4];
    private byte[] versionX = new byte[8];
    private char[] versionXEnd = new char[32];
    private char[] machineName = new char[24];
    private char[] laserPowerName = new char[24];
    private char[] hardwareID = new char[32];
    private char[] isotonicID = new char[32];
    private char[] gCodeProgram = new char[32];
    public ushort ColumnCount;
    public ushort MachineType;
    public ushort Unknown3;
    private byte[] smallPreviewData = new byte[SmallPreviewSize * SmallPreviewSize * 2];
    private byte[] separator1 = LineEnd();
    private byte[] largePreviewData = new byte[LargePreviewSize * LargePreviewSize * 2];
    private byte[] separator2 = LineEnd();
    /// <summary>Number of layers (the last value given to the job size on reading).</summary>
    public int LayerTotal;
    /// <summary>Pixels across (ResolutionX) and down (ResolutionY).</summary>
    public ushort ResolutionX;
    public ushort ResolutionY;
    public byte TiltFlag;
    public byte IsotonicTime;
    /// <summary>Build area in mm.</summary>
    public float SizeX;
    public float SizeY;
    public float FlyTime;
    public float LayerHeight;
    public float Speed;
    public byte ModeFlag;
    public float ZLiftHeight;
    public float ExportTimeMinutes;
    private readonly float[] values1 = new float[2];
    public float ResinWeight;
    private readonly float[] sphereCenter = new float[3];
    public uint Checksum;
    private readonly float[] values2 = new float[16];
    public ushort BoundsMinX;
    public ushort SomeInt2;
    public byte Unknown22;
    public uint ResinCurrentHeight;
    public float ScaleX = 1f;
    public float ScaleY = 1f;
    public float ScaleZ = 1f;
    private char[] comment = new char[8];
    public uint Version;
    public byte Revision;
    public ushort Unknown17;
    public byte[] TrailerData = new byte[TrailerLength];

    private PrintProfile printProfile;
    private FileStream output;

    /// <summary>The two-byte line end (CR LF) that frames the previews and each layer's data.</summary>
    public static byte[] LineEnd()
    {
        return new byte[] { 0x0D, 0x0A };
    }

    public GooFormat(string path) : base(path)
    {
        FileExtension = System.IO.Path.GetExtension(path);
    }

    public GooFormat(string path, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(machine, profile, path)
    {
        printProfile = profile;
        SetExported(false);
        SetPathWithExtension(path, EncodedStringTable.LookupString(machine.SliceFormatId == SliceFormat.PRZ ? -2032528830 : -2032528709));
        FileExtension = System.IO.Path.GetExtension(Path);
        SetText(machineName, machine.Name);
        SizeX = machine.SizeX;
        SizeY = machine.SizeY;
        ResolutionX = (ushort)machine.PixelsX;
        ResolutionY = (ushort)machine.PixelsY;
        LayerHeight = profile.LayerThickness / 1000f;
        LayerTotal = layerCount;
        LayerCount = layerCount;
        smallPreviewData = EncodePreview(preview, SmallPreviewSize);
        largePreviewData = EncodePreview(preview, LargePreviewSize);
    }

    private static void SetText(char[] field, string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        for (int i = 0; i < field.Length && i < text.Length; i++)
        {
            field[i] = text[i] < 128 ? text[i] : '_';
        }
    }

    /// <summary>
    /// One big-endian word per pixel with red in the top five bits, then green from bit 6 and
    /// blue in the low five bits: the form PixelRunCodec.DecodeRle16RgbaBe reads back.
    /// </summary>
    private byte[] EncodePreview(SKBitmap preview, int size)
    {
        SKBitmap bitmap = DrawingHelpers.ResizeBitmap(preview, size, size);
        GetPreviewBitmaps().Add(bitmap);
        byte[] data = new byte[size * size * 2];
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                SKColor color = bitmap.GetPixel(x, y);
                int word = ((color.Red >> 3) << 11) | ((color.Green >> 3) << 6) | (color.Blue >> 3);
                int index = (y * size + x) * 2;
                data[index] = (byte)(word >> 8);
                data[index + 1] = (byte)word;
            }
        }

        return data;
    }

    /// <summary>New layers are numbered after the slices held; each takes its values from the profile.</summary>
    public override void ApplySlices(List<BuildLayer> layers)
    {
        PrintProfile profile = printProfile ?? GetPrintProfile();
        foreach (BuildLayer layer in layers)
        {
            RleLayer record = new RleLayer(Slices.Count, layer.ZPositionMm, layer.ThicknessMm, (int)Math.Round(layer.ExposureTimeSeconds * 1000f), profile);
            record.AssignItems(layer.GetItems());
            Slices.Add(record);
        }

        LayerTotal = Slices.Count;
    }

    protected override void WriteHeader(Stream stream)
    {
        output = stream as FileStream;
        LayerTotal = Slices.Count;
        BinaryWriter writer = new BinaryWriter(stream, Encoding.ASCII);
        writer.Write(magicSeq);
        writer.Write(versionX);
        writer.Write(versionXEnd);
        writer.Write(machineName);
        writer.Write(laserPowerName);
        writer.Write(hardwareID);
        writer.Write(isotonicID);
        writer.Write(gCodeProgram);
        BinaryHelper.WriteUInt16LE(writer, ColumnCount);
        BinaryHelper.WriteUInt16LE(writer, MachineType);
        BinaryHelper.WriteUInt16LE(writer, Unknown3);
        writer.Write(smallPreviewData);
        writer.Write(separator1);
        writer.Write(largePreviewData);
        writer.Write(separator2);
        BinaryHelper.WriteInt32LE(writer, LayerTotal);
        BinaryHelper.WriteUInt16LE(writer, ResolutionX);
        BinaryHelper.WriteUInt16LE(writer, ResolutionY);
        writer.Write(TiltFlag);
        writer.Write(IsotonicTime);
        BinaryHelper.WriteFloatLE(writer, SizeX);
        BinaryHelper.WriteFloatLE(writer, SizeY);
        BinaryHelper.WriteFloatLE(writer, FlyTime);
        BinaryHelper.WriteFloatLE(writer, LayerHeight);
        BinaryHelper.WriteFloatLE(writer, Speed);
        writer.Write(ModeFlag);
        BinaryHelper.WriteFloatLE(writer, ZLiftHeight);
        BinaryHelper.WriteFloatLE(writer, ExportTimeMinutes);
        foreach (float value in values1)
        {
            BinaryHelper.WriteFloatLE(writer, value);
        }

        BinaryHelper.WriteFloatLE(writer, ResinWeight);
        foreach (float value in sphereCenter)
        {
            BinaryHelper.WriteFloatLE(writer, value);
        }

        BinaryHelper.WriteUInt32LE(writer, Checksum);
        foreach (float value in values2)
        {
            BinaryHelper.WriteFloatLE(writer, value);
        }

        BinaryHelper.WriteUInt16LE(writer, BoundsMinX);
        BinaryHelper.WriteUInt16LE(writer, SomeInt2);
        writer.Write(Unknown22);
        BinaryHelper.WriteUInt32LE(writer, ResinCurrentHeight);
        BinaryHelper.WriteFloatLE(writer, ScaleX);
        BinaryHelper.WriteFloatLE(writer, ScaleY);
        BinaryHelper.WriteFloatLE(writer, ScaleZ);
        writer.Write(comment);
        BinaryHelper.WriteUInt32LE(writer, Version);
        writer.Write(Revision);
        BinaryHelper.WriteUInt16LE(writer, Unknown17);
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
        ((RleLayer)Slices[index]).Serialize(output, this);
    }

    protected override void WriteFooter(Stream stream)
    {
        stream.Seek(0, SeekOrigin.End);
        stream.Write(TrailerData, 0, TrailerData.Length);
        stream.Flush();
        output = null;
    }

    protected override void WritePreamble(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream, Encoding.ASCII);
        magicSeq = reader.ReadBytes(4);
        versionX = reader.ReadBytes(8);
        versionXEnd = reader.ReadChars(32);
        machineName = reader.ReadChars(24);
        laserPowerName = reader.ReadChars(24);
        hardwareID = reader.ReadChars(32);
        isotonicID = reader.ReadChars(32);
        gCodeProgram = reader.ReadChars(32);
        ColumnCount = BinaryHelper.ReadUInt16LE(reader);
        MachineType = BinaryHelper.ReadUInt16LE(reader);
        Unknown3 = BinaryHelper.ReadUInt16LE(reader);
        smallPreviewData = reader.ReadBytes(SmallPreviewSize * SmallPreviewSize * 2);
        separator1 = reader.ReadBytes(2);
        largePreviewData = reader.ReadBytes(LargePreviewSize * LargePreviewSize * 2);
        separator2 = reader.ReadBytes(2);
        GetPreviewBitmaps().Add(DrawingHelpers.CreateBitmapFromPixels(PixelRunCodec.DecodeRle16RgbaBe(SmallPreviewSize, SmallPreviewSize, smallPreviewData), SmallPreviewSize, SmallPreviewSize, SKColorType.Bgra8888));
        GetPreviewBitmaps().Add(DrawingHelpers.CreateBitmapFromPixels(PixelRunCodec.DecodeRle16RgbaBe(LargePreviewSize, LargePreviewSize, largePreviewData), LargePreviewSize, LargePreviewSize, SKColorType.Bgra8888));

        LayerTotal = BinaryHelper.ReadInt32LE(reader);
        ResolutionX = BinaryHelper.ReadUInt16LE(reader);
        ResolutionY = BinaryHelper.ReadUInt16LE(reader);
        TiltFlag = reader.ReadByte();
        IsotonicTime = reader.ReadByte();
        SizeX = BinaryHelper.ReadFloatLE(reader);
        SizeY = BinaryHelper.ReadFloatLE(reader);
        FlyTime = BinaryHelper.ReadFloatLE(reader);
        LayerHeight = BinaryHelper.ReadFloatLE(reader);
        Speed = BinaryHelper.ReadFloatLE(reader);
        ModeFlag = reader.ReadByte();
        ZLiftHeight = BinaryHelper.ReadFloatLE(reader);
        ExportTimeMinutes = BinaryHelper.ReadFloatLE(reader);
        for (int i = 0; i < values1.Length; i++)
        {
            values1[i] = BinaryHelper.ReadFloatLE(reader);
        }

        ResinWeight = BinaryHelper.ReadFloatLE(reader);
        for (int i = 0; i < sphereCenter.Length; i++)
        {
            sphereCenter[i] = BinaryHelper.ReadFloatLE(reader);
        }

        Checksum = BinaryHelper.ReadUInt32LE(reader);
        for (int i = 0; i < values2.Length; i++)
        {
            values2[i] = BinaryHelper.ReadFloatLE(reader);
        }

        BoundsMinX = BinaryHelper.ReadUInt16LE(reader);
        SomeInt2 = BinaryHelper.ReadUInt16LE(reader);
        Unknown22 = reader.ReadByte();
        ResinCurrentHeight = BinaryHelper.ReadUInt32LE(reader);
        ScaleX = BinaryHelper.ReadFloatLE(reader);
        ScaleY = BinaryHelper.ReadFloatLE(reader);
        ScaleZ = BinaryHelper.ReadFloatLE(reader);
        comment = reader.ReadChars(8);
        Version = BinaryHelper.ReadUInt32LE(reader);
        Revision = reader.ReadByte();
        Unknown17 = BinaryHelper.ReadUInt16LE(reader);

        if (LayerTotal < 0)
        {
            throw new InvalidDataException();
        }

        InitializeSize(SizeX, SizeY, ResolutionX, ResolutionY, LayerTotal);
        LayerCount = LayerTotal;
    }

    protected override void WriteLayer(Stream stream, int index)
    {
        RleLayer layer = new RleLayer(index, 0.5f * LayerHeight + index * LayerHeight, LayerHeight);
        layer.Deserialize(stream, this);
        Slices.Add(layer);
    }

    protected override void WriteEpilogue(Stream stream)
    {
        TrailerData = new BinaryReader(stream).ReadBytes(TrailerLength);
    }
}
