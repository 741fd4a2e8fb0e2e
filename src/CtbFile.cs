/*
 * Reads and writes a binary print-job container. Its layout is a header of sized byte fields and
 * fixed numbers, two run-length-encoded preview images, a block of parameters, a zero-filled table
 * of 40 bytes per layer, the layers, and a trailing big-endian checksum. The job constructor fills
 * the header from a machine and profile and works out where the layer table starts, so WriteHeader
 * can emit the header as stored. WriteFooter has to run after everything else is in the stream,
 * because its checksum covers every byte from the start. WritePreamble goes the other way: it
 * verifies that checksum, decodes the previews, skips the layer table and sizes the job, and then
 * WriteLayer reads one layer per call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SkiaSharp;

/// <summary>
/// Every header field is a member of its own, so WriteHeader and WritePreamble can walk the same
/// layout in the same order. Adding or moving a field means changing both methods and the byte
/// counts the job constructor sums.
/// </summary>
internal sealed class CtbFile : ExporterBase
{
    /// <summary>
    /// Preview sizes in header order: index 0 becomes preview 1 (120×120) and index 1 becomes
    /// preview 2 (300×300). GetPreviewSizes hands out this same array, so changing an element
    /// changes what later encodes use.
    /// </summary>
    private readonly SKSizeI[] _sizes = [
        new(120, 120),
        new(300, 300)
    ];

    /// <summary>
    /// Each size field is written big-endian just before its byte array, and when reading it
    /// decides how many bytes of that array are taken. It therefore has to equal the array's
    /// length, which is why the job constructor replaces the printer model and its size together.
    /// </summary>
    private uint headerSize = 9;
    private byte[] headerValue = StringUtil.ToAsciiField(EncodedStringTable.LookupString(-2032628392), 9, 0);

    /// <summary>
    /// Written big-endian between the header value and the printer model size; neither constructor
    /// changes it.
    /// </summary>
    private ushort version = 4;
    private uint printerModelSize = 7;
    private byte[] printerModel = StringUtil.ToAsciiField(EncodedStringTable.LookupString(-2032628305), 7, 0);

    private ushort _resolutionX;
    private ushort _resolutionY;

    private float _screenSizeX;
    private float _screenSizeY;
    /// <summary>
    /// Backs DisplayHeightAlt, which is written right after DisplayHeight; the job constructor
    /// leaves it at 0.
    /// </summary>
    private float _displayHeight;
    private float _printHeight;
    private float _layerThickness;

    private uint _initialLayerCount;
    private uint _reserved1;
    private uint _layerDefinitionDataAddress;
    private uint _layerCount;
    private uint _reserved2;
    private uint _printTime;
    private uint _projectorType;
    private uint _reserved3;
    private uint _reserved4;
    /// <summary>
    /// These are the defaults for header fields the job constructor does not set: anti-aliasing
    /// level 1 and both light powers 255.
    /// </summary>
    private uint _antiAliasingLevel = 1;
    private ushort _lightPower = 255;
    private ushort _bottomLightPower = 255;
    private uint _encryptionKey;

    private uint _reserved5;
    private uint _reserved6;
    private float _reserved7;
    private float _reserved8;
    private float _reserved9;

    private uint _preview1Width;
    private uint _preview1Height;
    private uint _preview1Reserved1;
    private uint _preview1DataSize;
    private uint _preview1Reserved2;
    private uint _preview1Reserved3;
    private uint _preview1Reserved4;
    private uint _preview1Reserved5;
    private byte[] _preview1Data;

    private uint _preview2Width;
    private uint _preview2Height;
    private uint _preview2Reserved1;
    private uint _preview2DataSize;
    private uint _preview2Reserved2;
    private uint _preview2Reserved3;
    private uint _preview2Reserved4;
    private uint _preview2Reserved5;
    private byte[] _preview2Data;

    private float _parameter1;
    private float _parameter2;
    private float _parameter3;
    private float _parameter4;
    private float _parameter5;
    private float _parameter6;
    private float _parameter7;
    private float _parameter8;
    private float _parameter9;
    private float _parameter10;
    private uint _parameter11;
    private float _parameter12;
    private float _parameter13;
    private uint _parameter14;
    private uint _parameter15;
    private uint _parameter16;
    private uint _parameter17;
    private float _parameter18;
    private float _parameter19;
    private float _parameter20;
    private float _parameter21;
    private float _parameter22;
    private float _parameter23;
    private float _parameter24;
    private uint _parameter25;

    // Minutes since 01/01/1970 (UTC)
    private uint _dataTimestampUTC = (uint)DateTime.UtcNow.Subtract(DateTime.UnixEpoch).TotalMinutes;
    private uint _parameter26 = 1;
    private uint _parameter27 = 0x01060030;

    private float _parameter28;
    private float _parameter29;
    private float _parameter30;
    private float _parameter31;
    private float _parameter32;
    private uint _parameter33;
    private uint _parameter34;
    private uint _parameter35;

    /// <summary>
    /// An empty job carrying only a name; its fields keep their defaults until WritePreamble fills
    /// them from a stream.
    /// </summary>
    public CtbFile(string name) : base(name)
    {
    }

    /// <summary>
    /// A new job (SliceFormat.CXDLP_V4): the header takes the machine's pixels, display size and
    /// type name, the profile's layer height and bottom layers, the layer count and the two
    /// previews; the layer table follows the header at LayerDefinitionAddress. The last value is
    /// the model volume the slice session passes; this header has no field for it.
    /// </summary>
    public CtbFile(string path, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
        : base(machine, profile, path)
    {
        SetExported(false);
        // The extension PrintJob.OpenFile reads with this class (CXDLP's own opens as CxdlpFormat).
        SetPathWithExtension(path, EncodedStringTable.LookupString(-2032528659));
        FileExtension = System.IO.Path.GetExtension(Path);

        // The type name is stored zero-terminated; its size counts the terminator.
        PrinterModel = Encoding.ASCII.GetBytes(GetMachineTypeName(machine) + "\0");
        // The size counts the terminator, so a 6-character type name gives 7 here.
        PrinterModelSize = (uint)PrinterModel.Length;
        ResolutionX = (ushort)machine.PixelsX;
        ResolutionY = (ushort)machine.PixelsY;
        DisplayWidth = machine.SizeX;
        DisplayHeight = machine.SizeY;
        // The profile keeps the thickness in µm.
        LayerHeight = profile.LayerThickness / 1000f;
        // This is the height of the whole stack: 200 layers of 50 µm (0.05 mm) give 10 mm.
        PrintHeight = layerCount * LayerHeight;
        BottomLayerCount = (uint)profile.ExposureNrOfBottomLayers;
        // LayerCount2 is the count written in the header, and it sizes the zero-filled layer
        // table. LayerCount is not declared in this class; both receive the same value.
        LayerCount2 = (uint)layerCount;
        LayerCount = layerCount;

        // Previews 1 and 2 at the sizes of GetPreviewSizes, as 16-bit run-length words.
        SKSizeI[] sizes = GetPreviewSizes();
        // Each data size is taken from the encoded bytes rather than from width×height, because
        // run-length output varies with the image. A null preview gives 0 bytes, while width and
        // height still record the size.
        _preview1Data = EncodePreview(preview, sizes[0]);
        SetPreview1Width((uint)sizes[0].Width);
        SetPreview1Height((uint)sizes[0].Height);
        SetPreview1DataSize((uint)_preview1Data.Length);
        _preview2Data = EncodePreview(preview, sizes[1]);
        SetPreview2Width((uint)sizes[1].Width);
        SetPreview2Height((uint)sizes[1].Height);
        // Worked example of the address sum below: a 9-byte header value and an 8-byte model give
        // 4+9+2+4+8+92 = 119; previews of 1000 and 4000 bytes add 32+1000+32+4000 to reach 5183;
        // the 144 bytes of parameters make 5327. The 92 bytes are two ushorts, five floats, ten
        // uints, two ushorts, the key and five reserved values. The 144 bytes are 35 parameters
        // plus the timestamp, 4 bytes each.
        SetPreview2DataSize((uint)_preview2Data.Length);

        // WriteHeader writes the address as stored, so it is set to the header's length: the
        // sized fields, 92 bytes of resolution to Reserved9, two previews of 32 bytes plus data,
        // and 144 bytes of parameters and timestamp.
        LayerDefinitionAddress = (uint)(4 + HeaderValue.Length + 2 + 4 + PrinterModel.Length + 92
            + 32 + _preview1Data.Length + 32 + _preview2Data.Length + 144);
    }

    /// <summary>The preview resized to size, as PixelRunCodec's 5-5-5 run-length words.</summary>
    private static byte[] EncodePreview(SKBitmap preview, SKSizeI size)
    {
        // A null preview yields empty data instead of an exception, so the header is still
        // written, with 0-byte previews.
        if (preview == null)
        {
            return new byte[0];
        }
        using SKBitmap resized = DrawingHelpers.ResizeBitmap(preview, size.Width, size.Height);
        // The resized copy is disposed when the method returns; only the encoded bytes leave it.
        return PixelRunCodec.EncodeRgb555Rle(DrawingHelpers.GetPixelBytes(resized, false), false, true);
    }

    private static byte[] GetLineTerminator()
    {
        // Two bytes, CR then LF, in a new array on every call.
        return [0x0D, 0x0A];
    }

    private SKSizeI[] GetPreviewSizes()
    {
        return _sizes;
    }

    [LocalizedDescription("HeaderSize", null, null)]
    public uint HeaderSize
    {
        get => headerSize;

        set => headerSize = value;
    }

    [LocalizedDescription("HeaderValue", null, null)]
    public byte[] HeaderValue
    {
        get => headerValue;

        set => headerValue = value;
    }

    [LocalizedDescription("Version", null, null)]
    public ushort Version
    {
        get => version;

        set => version = value;
    }

    [LocalizedDescription("PrinterModelSize", null, null)]
    public uint PrinterModelSize
    {
        get => printerModelSize;

        set => printerModelSize = value;
    }

    [LocalizedDescription("PrinterModel", null, null)]
    public byte[] PrinterModel
    {
        get => printerModel;

        set => printerModel = value;
    }

    [LocalizedDescription("ResolutionX", null, null)]
    public ushort ResolutionX
    {
        get => _resolutionX;
        set => _resolutionX = value;
    }

    [LocalizedDescription("ResolutionY", null, null)]
    public ushort ResolutionY
    {
        get => _resolutionY;
        set => _resolutionY = value;
    }

    [LocalizedDescription("DisplayWidth", null, null)]
    public float DisplayWidth
    {
        get => _screenSizeX;
        set => _screenSizeX = value;
    }

    [LocalizedDescription("DisplayHeight", null, null)]
    public float DisplayHeight
    {
        get => _screenSizeY;
        set => _screenSizeY = value;
    }

    /// <summary>
    /// Shares its description key with DisplayHeight but is a separate header float.
    /// </summary>
    [LocalizedDescription("DisplayHeight", null, null)]
    public float DisplayHeightAlt
    {
        get => _displayHeight;
        set => _displayHeight = value;
    }

    [LocalizedDescription("PrintHeight", null, null)]
    public float PrintHeight
    {
        get => _printHeight;
        set => _printHeight = value;
    }

    [LocalizedDescription("LayerHeight", null, null)]
    public float LayerHeight
    {
        get => _layerThickness;
        set => _layerThickness = value;
    }

    [LocalizedDescription("Bottom layer count", null, null)]
    public uint BottomLayerCount
    {
        get => _initialLayerCount;
        set => _initialLayerCount = value;
    }

    /// <summary>
    /// Reserved and parameter values have only private get/set pairs: WritePreamble stores them and
    /// WriteHeader writes them back. A new job leaves them at 0 or at their field defaults.
    /// </summary>
    private uint GetReserved1()
    {
        return _reserved1;
    }

    private void SetReserved1(uint value)
    {
        _reserved1 = value;
    }

    /// <summary>
    /// WritePreamble reads this value but does not seek to it; the layer table is instead skipped
    /// by its length after the parameters.
    /// </summary>
    [LocalizedDescription("Layer definition address", null, null)]
    public uint LayerDefinitionAddress
    {
        get => _layerDefinitionDataAddress;
        set => _layerDefinitionDataAddress = value;
    }

    /// <summary>
    /// WriteHeader sizes the 40-byte-per-layer table from this count, and WritePreamble uses it
    /// both to skip that table and to size the job.
    /// </summary>
    [LocalizedDescription("LayerCount", null, null)]
    public uint LayerCount2
    {
        get => _layerCount;
        set => _layerCount = value;
    }

    private uint GetReserved2()
    {
        return _reserved2;
    }

    private void SetReserved2(uint value)
    {
        _reserved2 = value;
    }

    [LocalizedDescription("PrintTime", null, null)]
    public uint PrintTime
    {
        get => _printTime;
        set => _printTime = value;
    }

    [LocalizedDescription("ProjectorType", null, null)]
    public uint ProjectorType
    {
        get => _projectorType;
        set => _projectorType = value;
    }

    private uint GetReserved3()
    {
        return _reserved3;
    }

    private void SetReserved3(uint value)
    {
        _reserved3 = value;
    }

    private uint GetReserved4()
    {
        return _reserved4;
    }

    private void SetReserved4(uint value)
    {
        _reserved4 = value;
    }

    [LocalizedDescription("AntiAliasLevel", null, null)]
    public uint AntiAliasLevel
    {
        get => _antiAliasingLevel;
        set => _antiAliasingLevel = value;
    }

    [LocalizedDescription("LightPwm", null, null)]
    public ushort LightPwm
    {
        get => _lightPower;
        set => _lightPower = value;
    }

    [LocalizedDescription("BottomLightPWM", null, null)]
    public ushort BottomLightPwm
    {
        get => _bottomLightPower;
        set => _bottomLightPower = value;
    }

    /// <summary>
    /// Stored and written as a plain number; nothing in this class applies it to any data.
    /// </summary>
    [LocalizedDescription("Encryption Key", null, null)]
    public uint EncryptionKey
    {
        get => _encryptionKey;
        set => _encryptionKey = value;
    }

    private uint GetReserved5()
    {
        return _reserved5;
    }

    private void SetReserved5(uint value)
    {
        _reserved5 = value;
    }

    private uint GetReserved6()
    {
        return _reserved6;
    }

    private void SetReserved6(uint value)
    {
        _reserved6 = value;
    }

    private float GetReserved7()
    {
        return _reserved7;
    }

    private void SetReserved7(float value)
    {
        _reserved7 = value;
    }

    private float GetReserved8()
    {
        return _reserved8;
    }

    private void SetReserved8(float value)
    {
        _reserved8 = value;
    }

    private float GetReserved9()
    {
        return _reserved9;
    }

    private void SetReserved9(float value)
    {
        _reserved9 = value;
    }

    private uint GetPreview1Width()
    {
        return _preview1Width;
    }

    private void SetPreview1Width(uint value)
    {
        _preview1Width = value;
    }

    private uint GetPreview1Height()
    {
        return _preview1Height;
    }

    private void SetPreview1Height(uint value)
    {
        _preview1Height = value;
    }

    private uint GetPreview1Reserved1()
    {
        return _preview1Reserved1;
    }

    private void SetPreview1Reserved1(uint value)
    {
        _preview1Reserved1 = value;
    }

    private uint GetPreview1DataSize()
    {
        return _preview1DataSize;
    }

    private void SetPreview1DataSize(uint value)
    {
        _preview1DataSize = value;
    }

    private uint GetPreview1Reserved2()
    {
        return _preview1Reserved2;
    }

    private void SetPreview1Reserved2(uint value)
    {
        _preview1Reserved2 = value;
    }

    private uint GetPreview1Reserved3()
    {
        return _preview1Reserved3;
    }

    private void SetPreview1Reserved3(uint value)
    {
        _preview1Reserved3 = value;
    }

    private uint GetPreview1Reserved4()
    {
        return _preview1Reserved4;
    }

    private void SetPreview1Reserved4(uint value)
    {
        _preview1Reserved4 = value;
    }

    private uint GetPreview1Reserved5()
    {
        return _preview1Reserved5;
    }

    private void SetPreview1Reserved5(uint value)
    {
        _preview1Reserved5 = value;
    }

    private uint GetPreview2Width()
    {
        return _preview2Width;
    }

    private void SetPreview2Width(uint value)
    {
        _preview2Width = value;
    }

    private uint GetPreview2Height()
    {
        return _preview2Height;
    }

    private void SetPreview2Height(uint value)
    {
        _preview2Height = value;
    }

    private uint GetPreview2Reserved1()
    {
        return _preview2Reserved1;
    }

    private void SetPreview2Reserved1(uint value)
    {
        _preview2Reserved1 = value;
    }

    private uint GetPreview2DataSize()
    {
        return _preview2DataSize;
    }

    private void SetPreview2DataSize(uint value)
    {
        _preview2DataSize = value;
    }

    private uint GetPreview2Reserved2()
    {
        return _preview2Reserved2;
    }

    private void SetPreview2Reserved2(uint value)
    {
        _preview2Reserved2 = value;
    }

    private uint GetPreview2Reserved3()
    {
        return _preview2Reserved3;
    }

    private void SetPreview2Reserved3(uint value)
    {
        _preview2Reserved3 = value;
    }

    private uint GetPreview2Reserved4()
    {
        return _preview2Reserved4;
    }

    private void SetPreview2Reserved4(uint value)
    {
        _preview2Reserved4 = value;
    }

    private uint GetPreview2Reserved5()
    {
        return _preview2Reserved5;
    }

    private void SetPreview2Reserved5(uint value)
    {
        _preview2Reserved5 = value;
    }

    private float GetParameter1()
    {
        return _parameter1;
    }

    private void SetParameter1(float value)
    {
        _parameter1 = value;
    }

    private float GetParameter2()
    {
        return _parameter2;
    }

    private void SetParameter2(float value)
    {
        _parameter2 = value;
    }

    private float GetParameter3()
    {
        return _parameter3;
    }

    private void SetParameter3(float value)
    {
        _parameter3 = value;
    }

    private float GetParameter4()
    {
        return _parameter4;
    }

    private void SetParameter4(float value)
    {
        _parameter4 = value;
    }

    private float GetParameter5()
    {
        return _parameter5;
    }

    private void SetParameter5(float value)
    {
        _parameter5 = value;
    }

    private float GetParameter6()
    {
        return _parameter6;
    }

    private void SetParameter6(float value)
    {
        _parameter6 = value;
    }

    private float GetParameter7()
    {
        return _parameter7;
    }

    private void SetParameter7(float value)
    {
        _parameter7 = value;
    }

    private float GetParameter8()
    {
        return _parameter8;
    }

    private void SetParameter8(float value)
    {
        _parameter8 = value;
    }

    private float GetParameter9()
    {
        return _parameter9;
    }

    private void SetParameter9(float value)
    {
        _parameter9 = value;
    }

    private float GetParameter10()
    {
        return _parameter10;
    }

    private void SetParameter10(float value)
    {
        _parameter10 = value;
    }

    private uint GetParameter11()
    {
        return _parameter11;
    }

    private void SetParameter11(uint value)
    {
        _parameter11 = value;
    }

    private float GetParameter12()
    {
        return _parameter12;
    }

    private void SetParameter12(float value)
    {
        _parameter12 = value;
    }

    private float GetParameter13()
    {
        return _parameter13;
    }

    private void SetParameter13(float value)
    {
        _parameter13 = value;
    }

    private uint GetParameter14()
    {
        return _parameter14;
    }

    private void SetParameter14(uint value)
    {
        _parameter14 = value;
    }

    private uint GetParameter15()
    {
        return _parameter15;
    }

    private void SetParameter15(uint value)
    {
        _parameter15 = value;
    }

    private uint GetParameter16()
    {
        return _parameter16;
    }

    private void SetParameter16(uint value)
    {
        _parameter16 = value;
    }

    private uint GetParameter17()
    {
        return _parameter17;
    }

    private void SetParameter17(uint value)
    {
        _parameter17 = value;
    }

    private float GetParameter18()
    {
        return _parameter18;
    }

    private void SetParameter18(float value)
    {
        _parameter18 = value;
    }

    private float GetParameter19()
    {
        return _parameter19;
    }

    private void SetParameter19(float value)
    {
        _parameter19 = value;
    }

    private float GetParameter20()
    {
        return _parameter20;
    }

    private void SetParameter20(float value)
    {
        _parameter20 = value;
    }

    private float GetParameter21()
    {
        return _parameter21;
    }

    private void SetParameter21(float value)
    {
        _parameter21 = value;
    }

    private float GetParameter22()
    {
        return _parameter22;
    }

    private void SetParameter22(float value)
    {
        _parameter22 = value;
    }

    private float GetParameter23()
    {
        return _parameter23;
    }

    private void SetParameter23(float value)
    {
        _parameter23 = value;
    }

    private float GetParameter24()
    {
        return _parameter24;
    }

    private void SetParameter24(float value)
    {
        _parameter24 = value;
    }

    private uint GetParameter25()
    {
        return _parameter25;
    }

    private void SetParameter25(uint value)
    {
        _parameter25 = value;
    }

    private uint GetTimestamp()
    {
        return _dataTimestampUTC;
    }

    private void SetTimestamp(uint value)
    {
        _dataTimestampUTC = value;
    }

    private string GetTimestampText()
    {
        return DateTime.UnixEpoch.AddSeconds(GetTimestamp()).ToString(EncodedStringTable.LookupString(-2032628970));
    }

    private uint GetParameter26()
    {
        return _parameter26;
    }

    private void SetParameter26(uint value)
    {
        _parameter26 = value;
    }

    private uint GetParameter27()
    {
        return _parameter27;
    }

    private void SetParameter27(uint value)
    {
        _parameter27 = value;
    }

    private float GetParameter28()
    {
        return _parameter28;
    }

    private void SetParameter28(float value)
    {
        _parameter28 = value;
    }

    private float GetParameter29()
    {
        return _parameter29;
    }

    private void SetParameter29(float value)
    {
        _parameter29 = value;
    }

    private float GetParameter30()
    {
        return _parameter30;
    }

    private void SetParameter30(float value)
    {
        _parameter30 = value;
    }

    private float GetParameter31()
    {
        return _parameter31;
    }

    private void SetParameter31(float value)
    {
        _parameter31 = value;
    }

    private float GetParameter32()
    {
        return _parameter32;
    }

    private void SetParameter32(float value)
    {
        _parameter32 = value;
    }

    private uint GetParameter33()
    {
        return _parameter33;
    }

    private void SetParameter33(uint value)
    {
        _parameter33 = value;
    }

    private uint GetParameter34()
    {
        return _parameter34;
    }

    private void SetParameter34(uint value)
    {
        _parameter34 = value;
    }

    private uint GetParameter35()
    {
        return _parameter35;
    }

    private void SetParameter35(uint value)
    {
        _parameter35 = value;
    }

    /// <summary>
    /// Chooses the name written as the printer model, in priority order. First, a custom value
    /// whose variable name matches a looked-up key returns its default value. Otherwise, a machine
    /// name starting with neither of two looked-up prefixes maps to one of two fixed names,
    /// depending on whether it contains a third looked-up text. Otherwise the name's first
    /// space-separated word is used.
    /// </summary>
    private string GetMachineTypeName(FCore.pelleria.Machine a)
    {
        if (a.customvalues != null) {
            FCore.pelleria.MachineCustomValues d = a.customvalues.FirstOrDefault((FCore.pelleria.MachineCustomValues v) => v.VVariableName.Equals(EncodedStringTable.LookupString(-2032628403)));

            if (d != null) {
                return d.VDefaultValue;
            }
        }

        string o = a.Name;

        if (!a.Name.StartsWith(EncodedStringTable.LookupString(-2032628241)) && !a.Name.StartsWith(EncodedStringTable.LookupString(-2032628255))) {
            if (a.Name.Contains(EncodedStringTable.LookupString(-2032628523))) {
                return EncodedStringTable.LookupString(-2032628958);
            }

            return EncodedStringTable.LookupString(-2032628992);
        }

        // Only names with one of the prefixes reach this point. RemoveEmptyEntries keeps leading
        // or doubled spaces from producing an empty first word, so a three-word name yields its
        // first word; if splitting leaves nothing, the whole name is returned.
        string[] t = o.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        if (t.Length != 0) {
            o = t[0];
        }

        return o;
    }

    /// <summary>
    /// Turns each build layer into a PrintLayer appended to Slices. Numbering starts from the
    /// current Slices count, so a second call continues after the first call's layers.
    /// </summary>
    public override void ApplySlices(List<BuildLayer> a)
    {
        uint weight = 0;

        foreach (BuildLayer o in a) {
            int index = Slices.Count;

            // The weight is recomputed only for layers that have items. An empty layer reuses the
            // previous layer's value, and empty layers before any filled one get 0. The summed
            // volume is scaled by 1000 and truncated, so 0.0125 becomes 12.
            if (o.GetItems().Count > 0) {
                weight = (uint)(o.GetItems().Sum((Chunk c) => c.GetVolume()) * 1000.0);
            }

            // The profile passed to each layer comes from SceneState, not from the profile the job
            // constructor received.
            PrintLayer layer = new PrintLayer(index, o.ZPositionMm, o.ThicknessMm, weight, o.ExposureTimeSeconds, SceneState.GetPrintProfile());
            layer.AssignItems(o.GetItems());
            Slices.Add(layer);
        }
    }

    /// <summary>
    /// Writes the header in the order WritePreamble reads it. Only HeaderSize, Version and
    /// PrinterModelSize are big-endian; BinaryWriter writes every other value little-endian.
    /// </summary>
    protected override void WriteHeader(Stream a)
    {
        // The writer is not disposed, because disposing a BinaryWriter closes the stream it wraps
        // and later steps still write to a.
        BinaryWriter d = new BinaryWriter(a);
        BinaryExtensions.WriteUInt32BigEndian(d, HeaderSize);
        d.Write(HeaderValue);
        BinaryExtensions.WriteUInt16BigEndian(d, Version);
        BinaryExtensions.WriteUInt32BigEndian(d, PrinterModelSize);
        d.Write(PrinterModel);
        // The fixed 92-byte block starts here; its length is part of the layer table address the
        // job constructor computes.
        d.Write(ResolutionX);
        d.Write(ResolutionY);
        d.Write(DisplayWidth);
        d.Write(DisplayHeight);
        d.Write(DisplayHeightAlt);
        d.Write(PrintHeight);
        d.Write(LayerHeight);
        d.Write(BottomLayerCount);
        d.Write(GetReserved1());
        d.Write(LayerDefinitionAddress);
        d.Write(LayerCount2);
        d.Write(GetReserved2());
        d.Write(PrintTime);
        d.Write(ProjectorType);
        d.Write(GetReserved3());
        d.Write(GetReserved4());
        d.Write(AntiAliasLevel);
        d.Write(LightPwm);
        d.Write(BottomLightPwm);
        d.Write(EncryptionKey);
        d.Write(GetReserved5());
        d.Write(GetReserved6());
        d.Write(GetReserved7());
        d.Write(GetReserved8());
        d.Write(GetReserved9());
        // Preview images
        d.Write(GetPreview1Width());
        d.Write(GetPreview1Height());
        d.Write(GetPreview1Reserved1());
        d.Write(GetPreview1DataSize());
        d.Write(GetPreview1Reserved2());
        d.Write(GetPreview1Reserved3());
        d.Write(GetPreview1Reserved4());
        d.Write(GetPreview1Reserved5());
        // Each preview is its block of eight uints (32 bytes) followed by exactly DataSize bytes
        // of data, which is how a reader finds where the next block starts.
        d.Write(_preview1Data);
        d.Write(GetPreview2Width());
        d.Write(GetPreview2Height());
        d.Write(GetPreview2Reserved1());
        d.Write(GetPreview2DataSize());
        d.Write(GetPreview2Reserved2());
        d.Write(GetPreview2Reserved3());
        d.Write(GetPreview2Reserved4());
        d.Write(GetPreview2Reserved5());
        d.Write(_preview2Data);
        // The parameters and timestamp fill 144 bytes in a fixed float/uint pattern that
        // WritePreamble mirrors one for one.
        d.Write(GetParameter1());
        d.Write(GetParameter2());
        d.Write(GetParameter3());
        d.Write(GetParameter4());
        d.Write(GetParameter5());
        d.Write(GetParameter6());
        d.Write(GetParameter7());
        d.Write(GetParameter8());
        d.Write(GetParameter9());
        d.Write(GetParameter10());
        d.Write(GetParameter11());
        d.Write(GetParameter12());
        d.Write(GetParameter13());
        d.Write(GetParameter14());
        d.Write(GetParameter15());
        d.Write(GetParameter16());
        d.Write(GetParameter17());
        d.Write(GetParameter18());
        d.Write(GetParameter19());
        d.Write(GetParameter20());
        d.Write(GetParameter21());
        d.Write(GetParameter22());
        d.Write(GetParameter23());
        d.Write(GetParameter24());
        d.Write(GetParameter25());
        d.Write(GetTimestamp());
        d.Write(GetParameter26());
        d.Write(GetParameter27());
        d.Write(GetParameter28());
        d.Write(GetParameter29());
        d.Write(GetParameter30());
        d.Write(GetParameter31());
        d.Write(GetParameter32());
        d.Write(GetParameter33());
        d.Write(GetParameter34());
        d.Write(GetParameter35());
        // Layer definitions
        byte[] layerDefinitions = new byte[(int)LayerCount2 * 40];
        // The table is zero-filled at 40 bytes per layer, so 1000 layers add 40,000 bytes. When
        // the job constructor computed the address, the table begins exactly at
        // LayerDefinitionAddress.
        d.Write(layerDefinitions);
    }

    /// <summary>
    /// Appends, big-endian, the checksum of every byte already in the stream. ComputeChecksum seeks
    /// to 0 and reads to the end, so a must be readable and seekable; afterwards the position is at
    /// the end, which is where the checksum lands. Anything written after this is not covered.
    /// </summary>
    protected override void WriteFooter(Stream a)
    {
        BinaryWriter d = new BinaryWriter(a);
        uint checksum = ComputeChecksum(a, false, 0);
        BinaryExtensions.WriteUInt32BigEndian(d, checksum);
    }

    /// <summary>
    /// Reads the header back in WriteHeader's order and checks the whole file's checksum before any
    /// preview is decoded. It then skips the layer table and sizes the job from the display size
    /// and the layer count.
    /// </summary>
    protected override void WritePreamble(Stream a)
    {
        BinaryReader d = new BinaryReader(a);
        HeaderSize = BinaryExtensions.ReadUInt32BigEndian(d);
        // GetCheckedLength rejects a declared size larger than what remains in the stream, so a
        // damaged size field throws instead of reading past the end.
        HeaderValue = d.ReadBytes(GetCheckedLength(a, HeaderSize));
        Version = BinaryExtensions.ReadUInt16BigEndian(d);
        PrinterModelSize = BinaryExtensions.ReadUInt32BigEndian(d);
        PrinterModel = d.ReadBytes(GetCheckedLength(a, PrinterModelSize));
        ResolutionX = d.ReadUInt16();
        ResolutionY = d.ReadUInt16();
        DisplayWidth = d.ReadSingle();
        DisplayHeight = d.ReadSingle();
        DisplayHeightAlt = d.ReadSingle();
        PrintHeight = d.ReadSingle();
        LayerHeight = d.ReadSingle();
        BottomLayerCount = d.ReadUInt32();
        SetReserved1(d.ReadUInt32());
        LayerDefinitionAddress = d.ReadUInt32();
        LayerCount2 = d.ReadUInt32();
        SetReserved2(d.ReadUInt32());
        PrintTime = d.ReadUInt32();
        ProjectorType = d.ReadUInt32();
        SetReserved3(d.ReadUInt32());
        SetReserved4(d.ReadUInt32());
        AntiAliasLevel = d.ReadUInt32();
        LightPwm = d.ReadUInt16();
        BottomLightPwm = d.ReadUInt16();
        EncryptionKey = d.ReadUInt32();
        SetReserved5(d.ReadUInt32());
        SetReserved6(d.ReadUInt32());
        SetReserved7(d.ReadSingle());
        SetReserved8(d.ReadSingle());
        SetReserved9(d.ReadSingle());

        // The file ends with a checksum over everything before it
        long position = a.Position;
        // The checksum covers everything except the last 4 bytes. ComputeChecksum leaves the
        // stream just before those bytes, so the next read returns the stored value; reading of
        // the previews later resumes at the saved position.
        uint computed = ComputeChecksum(a, false, -4);
        uint stored = BinaryExtensions.ReadUInt32BigEndian(d);

        if (computed != stored) {
            // A mismatch stops the load before any preview or parameter is taken from the file.
            throw new FileLoadException(EncodedStringTable.LookupString(-2032628867));
        }

        // Returns to the first preview block, right after Reserved9.
        a.Seek(position, SeekOrigin.Begin);

        SetPreview1Width(d.ReadUInt32());
        SetPreview1Height(d.ReadUInt32());
        SetPreview1Reserved1(d.ReadUInt32());
        SetPreview1DataSize(d.ReadUInt32());
        SetPreview1Reserved2(d.ReadUInt32());
        SetPreview1Reserved3(d.ReadUInt32());
        SetPreview1Reserved4(d.ReadUInt32());
        SetPreview1Reserved5(d.ReadUInt32());
        _preview1Data = d.ReadBytes(GetCheckedLength(a, GetPreview1DataSize()));
        // Dimensions are checked before decoding so that a width×height×4 buffer fits an int. A
        // 300×300 preview needs 360,000 bytes, while 50,000×50,000 would need 10,000,000,000 and
        // is rejected.
        CheckPreviewDimensions(GetPreview1Width(), GetPreview1Height());
        SKBitmap preview1 = DrawingHelpers.CreateBitmapFromPixels(PixelRunCodec.DecodeRle16BgraLe((int)GetPreview1Width(), (int)GetPreview1Height(), _preview1Data), (int)GetPreview1Width(), (int)GetPreview1Height(), SKColorType.Bgra8888);
        // Previews are appended in file order, so the first bitmap added is preview 1.
        GetPreviewBitmaps().Add(preview1);

        SetPreview2Width(d.ReadUInt32());
        SetPreview2Height(d.ReadUInt32());
        SetPreview2Reserved1(d.ReadUInt32());
        SetPreview2DataSize(d.ReadUInt32());
        SetPreview2Reserved2(d.ReadUInt32());
        SetPreview2Reserved3(d.ReadUInt32());
        SetPreview2Reserved4(d.ReadUInt32());
        SetPreview2Reserved5(d.ReadUInt32());
        _preview2Data = d.ReadBytes(GetCheckedLength(a, GetPreview2DataSize()));
        CheckPreviewDimensions(GetPreview2Width(), GetPreview2Height());
        SKBitmap preview2 = DrawingHelpers.CreateBitmapFromPixels(PixelRunCodec.DecodeRle16BgraLe((int)GetPreview2Width(), (int)GetPreview2Height(), _preview2Data), (int)GetPreview2Width(), (int)GetPreview2Height(), SKColorType.Bgra8888);
        GetPreviewBitmaps().Add(preview2);

        SetParameter1(d.ReadSingle());
        SetParameter2(d.ReadSingle());
        SetParameter3(d.ReadSingle());
        SetParameter4(d.ReadSingle());
        SetParameter5(d.ReadSingle());
        SetParameter6(d.ReadSingle());
        SetParameter7(d.ReadSingle());
        SetParameter8(d.ReadSingle());
        SetParameter9(d.ReadSingle());
        SetParameter10(d.ReadSingle());
        SetParameter11(d.ReadUInt32());
        SetParameter12(d.ReadSingle());
        SetParameter13(d.ReadSingle());
        SetParameter14(d.ReadUInt32());
        SetParameter15(d.ReadUInt32());
        SetParameter16(d.ReadUInt32());
        SetParameter17(d.ReadUInt32());
        SetParameter18(d.ReadSingle());
        SetParameter19(d.ReadSingle());
        SetParameter20(d.ReadSingle());
        SetParameter21(d.ReadSingle());
        SetParameter22(d.ReadSingle());
        SetParameter23(d.ReadSingle());
        SetParameter24(d.ReadSingle());
        SetParameter25(d.ReadUInt32());
        SetTimestamp(d.ReadUInt32());
        SetParameter26(d.ReadUInt32());
        SetParameter27(d.ReadUInt32());
        SetParameter28(d.ReadSingle());
        SetParameter29(d.ReadSingle());
        SetParameter30(d.ReadSingle());
        SetParameter31(d.ReadSingle());
        SetParameter32(d.ReadSingle());
        SetParameter33(d.ReadUInt32());
        SetParameter34(d.ReadUInt32());
        SetParameter35(d.ReadUInt32());
        // The layer table is read and discarded. Its size, 40 bytes per layer, is checked against
        // the remaining length first; the product is taken as long, so it cannot overflow.
        d.ReadBytes(GetCheckedLength(a, 40L * LayerCount2));

        // Runs only after the whole header has been consumed, so InitializeSize gets the stored
        // display size, pixel counts and layer count.
        InitializeSize(DisplayWidth, DisplayHeight, ResolutionX, ResolutionY, (int)LayerCount2);
    }

    /// <summary>
    /// Reads the next layer from a into a new PrintLayer and appends it to Slices, with r as its
    /// index. The Z position is the middle of the layer: with 0.05 mm layers, r = 2 gives 0.025 +
    /// 0.1 = 0.125 mm.
    /// </summary>
    protected override void WriteLayer(Stream a, int r)
    {
        PrintLayer layer = new PrintLayer(r, 0.5f * LayerHeight + r * LayerHeight, LayerHeight);
        layer.ReadData(a, this);

        Slices.Add(layer);
    }

    protected override void WriteEpilogue(Stream a)
    {
        var f = a;
        BinaryReader d = new BinaryReader(f);
    }

    /// <summary>
    /// Returns count as an int only when it is non-negative and no larger than the bytes left after
    /// the current position; otherwise it throws InvalidDataException. With 100 bytes left, a count
    /// of 120 throws and a count of 100 passes.
    /// </summary>
    private static int GetCheckedLength(Stream stream, long count)
    {
        if (count < 0 || count > stream.Length - stream.Position) {
            throw new InvalidDataException("Declared size exceeds the remaining file length.");
        }

        return (int)count;
    }

    /// <summary>
    /// The product is taken in ulong so it cannot overflow before the comparison; 4 is the bytes
    /// per pixel of the BGRA bitmaps the previews decode into.
    /// </summary>
    private static void CheckPreviewDimensions(uint width, uint height)
    {
        if (width > int.MaxValue || height > int.MaxValue || (ulong)width * height * 4UL > int.MaxValue) {
            throw new InvalidDataException("Preview dimensions are out of range.");
        }
    }

    /// <summary>
    /// Computes a table-driven CRC from offset 0 up to the stream length plus lengthOffset, so an
    /// offset of -4 leaves out a trailing checksum. It uses the reflected polynomial 0xEDB88320
    /// with a start value of 0 and no final inversion, which is not the common CRC-32 setup. The
    /// stream is left where reading stopped unless restorePosition is set.
    /// </summary>
    private uint ComputeChecksum(Stream stream, bool restorePosition, int lengthOffset)
    {
        int bytesToRead;
        uint entry;
        uint crc = 0;
        byte index;
        byte[] buffer;
        uint[] table;
        long originalPosition = stream.Position;
        long end = stream.Length + lengthOffset;
        stream.Seek(0L, SeekOrigin.Begin);
        table = new uint[256];

        // The 256-entry lookup table is built anew on every call, each entry being its byte value
        // shifted through eight rounds of the polynomial.
        for (uint i = 0; i < 256; i++) {
            entry = i;

            for (int bit = 0; bit < 8; bit++) {
                if ((entry & 1) != 0) {
                    entry = 0xEDB88320u ^ (entry >> 1);
                }
                else {
                    entry >>= 1;
                }
            }

            table[(int)i] = entry;
        }

        // Reads in chunks of at most 52,428,800 bytes (50 MiB). A 120 MiB range is read as 50, 50
        // and 20 MiB, after which nothing remains and the loop ends.
        bytesToRead = (int)Math.Min(52428800L, end - stream.Position);

        while (bytesToRead > 0) {
            buffer = new byte[bytesToRead];
            stream.Read(buffer, 0, bytesToRead);

            for (int j = 0; j < buffer.Length; j++) {
                // The low byte of the running value, XORed with the input byte, picks the table
                // entry; that entry is XORed with the running value shifted right by 8.
                index = (byte)crc;
                index ^= buffer[j];
                crc = table[index] ^ (crc >> 8);
            }

            bytesToRead = (int)Math.Min(bytesToRead, end - stream.Position);
        }

        if (restorePosition) {
            stream.Seek(originalPosition, SeekOrigin.Begin);
        }

        return crc;
    }

    /// <summary>
    /// Removes every zero byte, not only trailing padding, then parses what is left with
    /// float.Parse under the current culture. This reads back EncodeFloatString's layout, whose
    /// padding bytes are all zero. An all-zero array leaves an empty string, which float.Parse
    /// rejects with a FormatException.
    /// </summary>
    private float ParseAsciiFloat(byte[] a)
    {
        return float.Parse(Encoding.ASCII.GetString(a.Where((byte b) => b != 0).ToArray()));
    }

    /// <summary>
    /// Rounds a to d decimals, formats it with the invariant culture, and puts each character in
    /// the second byte of a pair whose first byte is zero. For example, 1.456 with d = 2 rounds to
    /// 1.46 and gives 8 bytes: 00 31 00 2E 00 34 00 36.
    /// </summary>
    private byte[] EncodeFloatString(float a, int d)
    {
        double o = Math.Round(a, d);
        string t = o.ToString(CultureInfo.InvariantCulture);
        byte[] result = new byte[t.Length * 2];

        for (int i = 0; i < t.Length; i++) {
            result[i * 2 + 1] = Convert.ToByte(t[i]);
        }

        return result;
    }
}
