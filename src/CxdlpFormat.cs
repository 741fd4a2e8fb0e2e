using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// CXDLP job of versions 2 and 3 (SliceFormat.CXDLP, CXDLP_V3). It starts like the version 4 file
/// CtbFile writes: header size (big-endian), header text, version (big-endian), printer model size
/// (big-endian) and model text. Then come the pixel grid (ResolutionX x ResolutionY), layer height, bottom layer
/// count and layer count (big-endian, as the layer records are), and the layers one after the
/// other, each a PackedLayerData block (section size, record count, 6-byte run records, CR LF).
/// The file ends with the header size and text again.
/// </summary>
internal sealed class CxdlpFormat : ExporterBase
{
    private const int HeaderTextLength = 9;
    private const int PrinterModelLength = 7;

    public uint HeaderSize = HeaderTextLength;
    public byte[] HeaderValue = FixedText(EncodedStringTable.LookupString(-2032628392), HeaderTextLength);
    public ushort Version = 2;
    public uint PrinterModelSize = PrinterModelLength;
    public byte[] PrinterModel = FixedText(EncodedStringTable.LookupString(-2032628305), PrinterModelLength);
    /// <summary>Pixels across.</summary>
    public ushort ResolutionX;
    /// <summary>Pixels down.</summary>
    public ushort ResolutionY;
    public float LayerHeight;
    public uint BottomLayerCount;
    public uint LayerCount2;

    private FileStream output;

    public CxdlpFormat(string path) : base(path)
    {
        FileExtension = System.IO.Path.GetExtension(path);
    }

    public CxdlpFormat(string path, Machine machine, PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(machine, profile, path)
    {
        SetExported(false);
        SetPathWithExtension(path, EncodedStringTable.LookupString(-2032528536));
        FileExtension = System.IO.Path.GetExtension(Path);
        Version = machine.SliceFormatId == SliceFormat.CXDLP_V3 ? (ushort)3 : (ushort)2;
        ResolutionX = (ushort)machine.PixelsX;
        ResolutionY = (ushort)machine.PixelsY;
        LayerHeight = profile.LayerThickness / 1000f;
        BottomLayerCount = (uint)profile.ExposureNrOfBottomLayers;
        LayerCount2 = (uint)layerCount;
        LayerCount = layerCount;
        if (preview != null)
        {
            GetPreviewBitmaps().Add(DrawingHelpers.ResizeBitmap(preview, 300, 300));
        }
    }

    /// <summary>A text as a fixed number of ASCII bytes, cut or padded with zeros.</summary>
    internal static byte[] FixedText(string text, int length)
    {
        byte[] bytes = new byte[length];
        byte[] source = Encoding.ASCII.GetBytes(text ?? string.Empty);
        Array.Copy(source, bytes, Math.Min(source.Length, length));
        return bytes;
    }

    /// <summary>New layers are numbered after the slices held.</summary>
    public override void ApplySlices(List<BuildLayer> layers)
    {
        foreach (BuildLayer layer in layers)
        {
            PackedLayerData data = new PackedLayerData(Slices.Count, layer.ZPositionMm, layer.ThicknessMm, 0u);
            data.AssignItems(layer.GetItems());
            Slices.Add(data);
        }

        LayerCount2 = (uint)Slices.Count;
    }

    protected override void WriteHeader(Stream stream)
    {
        output = stream as FileStream;
        LayerCount2 = (uint)Slices.Count;
        BinaryWriter writer = new BinaryWriter(stream);
        WritePrefix(writer);
        BinaryExtensions.WriteUInt32BigEndian(writer, PrinterModelSize);
        writer.Write(PrinterModel);
        BinaryExtensions.WriteUInt16BigEndian(writer, ResolutionX);
        BinaryExtensions.WriteUInt16BigEndian(writer, ResolutionY);
        BinaryExtensions.WriteSingleBigEndian(writer, LayerHeight);
        BinaryExtensions.WriteUInt32BigEndian(writer, BottomLayerCount);
        BinaryExtensions.WriteUInt32BigEndian(writer, LayerCount2);
        writer.Flush();
    }

    private void WritePrefix(BinaryWriter writer)
    {
        BinaryExtensions.WriteUInt32BigEndian(writer, HeaderSize);
        writer.Write(HeaderValue);
        BinaryExtensions.WriteUInt16BigEndian(writer, Version);
    }

    /// <summary>Layers follow each other in index order; each block is written as it stands.</summary>
    protected override void WriteSlice(int index)
    {
        if (output == null || index < 0 || index >= Slices.Count)
        {
            return;
        }

        output.Seek(0, SeekOrigin.End);
        ((PackedLayerData)Slices[index]).WriteData(output, this);
    }

    /// <summary>The header size and text close the file.</summary>
    protected override void WriteFooter(Stream stream)
    {
        stream.Seek(0, SeekOrigin.End);
        BinaryWriter writer = new BinaryWriter(stream);
        BinaryExtensions.WriteUInt32BigEndian(writer, HeaderSize);
        writer.Write(HeaderValue);
        writer.Flush();
        output = null;
    }

    protected override void WritePreamble(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        HeaderSize = BinaryExtensions.ReadUInt32BigEndian(reader);
        HeaderValue = reader.ReadBytes(CheckedLength(stream, HeaderSize));
        Version = BinaryExtensions.ReadUInt16BigEndian(reader);
        PrinterModelSize = BinaryExtensions.ReadUInt32BigEndian(reader);
        PrinterModel = reader.ReadBytes(CheckedLength(stream, PrinterModelSize));
        ResolutionX = BinaryExtensions.ReadUInt16BigEndian(reader);
        ResolutionY = BinaryExtensions.ReadUInt16BigEndian(reader);
        LayerHeight = BinaryExtensions.ReadSingleBigEndian(reader);
        BottomLayerCount = BinaryExtensions.ReadUInt32BigEndian(reader);
        LayerCount2 = BinaryExtensions.ReadUInt32BigEndian(reader);
        if (LayerCount2 > int.MaxValue)
        {
            throw new InvalidDataException();
        }

        // The file holds no build size: it is the current machine's.
        Machine machine = SceneState.GetMachine();
        InitializeSize(machine != null ? machine.SizeX : 0f, machine != null ? machine.SizeY : 0f, ResolutionX, ResolutionY, (int)LayerCount2);
        LayerCount = (int)LayerCount2;
    }

    internal static int CheckedLength(Stream stream, long count)
    {
        if (count < 0 || count > stream.Length - stream.Position)
        {
            throw new InvalidDataException();
        }

        return (int)count;
    }

    protected override void WriteLayer(Stream stream, int index)
    {
        PackedLayerData layer = new PackedLayerData(index, 0.5f * LayerHeight + index * LayerHeight, LayerHeight, 0u);
        layer.ReadData(stream, this);
        Slices.Add(layer);
    }
}
