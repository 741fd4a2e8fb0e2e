using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SkiaSharp;

/// <summary>
/// CXDLP job of versions 2 and 3 in the DataOptions copy (the other copy is CxdlpFormat, with the
/// same layout): header size, header text, version and printer model as the CXDLP prefix
/// (big-endian), the pixel grid, layer height, bottom layer count and layer count, then the layers
/// one after the other (LayerModel: a value, the record count, 6-byte run records, CR LF), and the
/// header size and text again at the end.
/// </summary>
internal sealed class ResinPrintFile : FileFormatBase
{
    private const int HeaderTextLength = 9;
    private const int PrinterModelLength = 7;

    public uint HeaderSize = HeaderTextLength;
    public byte[] HeaderValue = CxdlpFormat.FixedText(EncodedStringTable.LookupString(-2032628392), HeaderTextLength);
    public ushort Version = 2;
    public uint PrinterModelSize = PrinterModelLength;
    public byte[] PrinterModel = CxdlpFormat.FixedText(EncodedStringTable.LookupString(-2032628305), PrinterModelLength);
    public ushort ResolutionX;
    public ushort ResolutionY;
    public float LayerHeight;
    public uint BottomLayerCount;
    public uint LayerCount2;

    public ResinPrintFile(string filePath) : base(filePath)
    {
    }

    public ResinPrintFile(string file, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(machine, profile, file)
    {
        SetPath(file, ResourceStrings.GetString(1582517280));
        FileName = System.IO.Path.GetFileName(Path);
        FileExtension = System.IO.Path.GetExtension(Path);
        Version = machine.SliceFormatId == SliceFormat.CXDLP_V3 ? (ushort)3 : (ushort)2;
        ResolutionX = (ushort)machine.PixelsX;
        ResolutionY = (ushort)machine.PixelsY;
        LayerHeight = profile.LayerThickness / 1000f;
        BottomLayerCount = (uint)profile.ExposureNrOfBottomLayers;
        LayerCount2 = (uint)layerCount;
    }

    /// <summary>New layers are numbered after the layers held.</summary>
    public override void separatelayers(List<Layer> layers)
    {
        foreach (Layer layer in layers)
        {
            LayerModel model = new LayerModel(Layers.Count, layer.PositionZMm, layer.ThicknessMm, 0u);
            model.AssignItems(layer.GetItems());
            Layers.Add(model);
        }

        LayerCount2 = (uint)Layers.Count;
    }

    protected override void WriteHeader(Stream stream)
    {
        LayerCount2 = (uint)Layers.Count;
        BinaryWriter writer = new BinaryWriter(stream);
        BinaryExtensions.WriteUInt32BigEndian(writer, HeaderSize);
        writer.Write(HeaderValue);
        BinaryExtensions.WriteUInt16BigEndian(writer, Version);
        BinaryExtensions.WriteUInt32BigEndian(writer, PrinterModelSize);
        writer.Write(PrinterModel);
        BinaryExtensions.WriteUInt16BigEndian(writer, ResolutionX);
        BinaryExtensions.WriteUInt16BigEndian(writer, ResolutionY);
        BinaryExtensions.WriteSingleBigEndian(writer, LayerHeight);
        BinaryExtensions.WriteUInt32BigEndian(writer, BottomLayerCount);
        BinaryExtensions.WriteUInt32BigEndian(writer, LayerCount2);
        writer.Flush();
    }

    /// <summary>The header size and text close the file.</summary>
    protected override void WriteFooter(Stream stream)
    {
        BinaryWriter writer = new BinaryWriter(stream);
        BinaryExtensions.WriteUInt32BigEndian(writer, HeaderSize);
        writer.Write(HeaderValue);
        writer.Flush();
    }

    protected override void BeginWrite(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        HeaderSize = BinaryExtensions.ReadUInt32BigEndian(reader);
        HeaderValue = reader.ReadBytes(CxdlpFormat.CheckedLength(stream, HeaderSize));
        Version = BinaryExtensions.ReadUInt16BigEndian(reader);
        PrinterModelSize = BinaryExtensions.ReadUInt32BigEndian(reader);
        PrinterModel = reader.ReadBytes(CxdlpFormat.CheckedLength(stream, PrinterModelSize));
        ResolutionX = BinaryExtensions.ReadUInt16BigEndian(reader);
        ResolutionY = BinaryExtensions.ReadUInt16BigEndian(reader);
        LayerHeight = BinaryExtensions.ReadSingleBigEndian(reader);
        BottomLayerCount = BinaryExtensions.ReadUInt32BigEndian(reader);
        LayerCount2 = BinaryExtensions.ReadUInt32BigEndian(reader);
        if (LayerCount2 > int.MaxValue)
        {
            throw new InvalidDataException();
        }

        // The file holds no build size: it is the selected machine's. The layers follow at the
        // current position.
        var machine = AppSettings.GetSelectedMachine();
        ReadLayers(machine != null ? machine.SizeX : 0f, machine != null ? machine.SizeY : 0f, ResolutionX, ResolutionY, (int)LayerCount2);
    }

    protected override void WriteItem(Stream stream, int layerIndex)
    {
        LayerModel model = new LayerModel(layerIndex, 0.5f * LayerHeight + layerIndex * LayerHeight, LayerHeight, 0u);
        model.ReadRecord(stream, this);
        Layers.Add(model);
    }
}
