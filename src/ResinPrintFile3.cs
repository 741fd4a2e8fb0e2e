/*
 * Reads and writes a binary resin print file. Its layout is a fixed run of header fields, a
 * preview and a thumbnail image, a block of settings values and a table of 40-byte layer records,
 * followed by a checksum. BeginWrite walks that layout from the stream and verifies the checksum
 * once the fixed fields are read. It then decodes both images into bitmaps added to adfc() and
 * skips the layer table. WriteHeader emits the same fields in the same order and zero-fills the
 * layer table. WriteItem and __n25344fafd2d523a18ca5bd28 append bpn layers to asly. WriteFooter's
 * checksum covers every byte in the stream when it runs, so nothing may be written after it.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class ResinPrintFile3 : FileFormatBase
{
    /// <summary>Opens an existing file; the header and layers are read by the import.</summary>
    public ResinPrintFile3(string filePath) : base(filePath)
    {
    }

    /// <summary>
    /// Empty array handed out by GetPreviewSizes; no preview sizes are declared here, because
    /// BeginWrite takes the image sizes from the file itself.
    /// </summary>
    private readonly SKSizeI[] previewSizes = new SKSizeI[] { };

    /// <summary>
    /// Carriage return then line feed (bytes 13 and 10). A new array is built on each call, so a
    /// caller may change it freely.
    /// </summary>
    private static byte[] GetLineBreak()
    {
        return new byte[] { 13, 10 };
    }

    private SKSizeI[] GetPreviewSizes()
    {
        return previewSizes;
    }

    /// <summary>
    /// Number of characters in HeaderValue. BeginWrite reads exactly this many chars, and
    /// WriteHeader writes the value unchanged, so it must agree with HeaderValue's length before
    /// writing.
    /// </summary>
    [PropertyInfo("HeaderSize", null, null)]
    public uint HeaderSize { get; set; }

    [PropertyInfo("HeaderValue", null, null)]
    public char[] HeaderValue { get; set; }

    [PropertyInfo("Version", null, null)]
    public ushort Version { get; set; }

    /// <summary>
    /// Same rule as HeaderSize, applied to PrinterModel: the reader takes exactly this many chars.
    /// </summary>
    [PropertyInfo("PrinterModelSize", null, null)]
    public uint PrinterModelSize { get; set; }

    [PropertyInfo("PrinterModel", null, null)]
    public char[] PrinterModel { get; set; }

    [PropertyInfo("ResolutionX", null, null)]
    public ushort ResolutionX { get; set; }

    [PropertyInfo("ResolutionY", null, null)]
    public ushort ResolutionY { get; set; }

    [PropertyInfo("DisplayWidth", null, null)]
    public float DisplayWidth { get; set; }

    [PropertyInfo("DisplayHeight", null, null)]
    public float DisplayHeight { get; set; }

    [PropertyInfo("DisplayHeight", null, null)]
    public float DisplayHeightRaw { get; set; }

    [PropertyInfo("PrintHeight", null, null)]
    public float PrintHeight { get; set; }

    [PropertyInfo("LayerHeight", null, null)]
    public float LayerHeight { get; set; }

    [PropertyInfo("Bottom layer count", null, null)]
    public uint BottomLayerCount { get; set; }

    /// <summary>
    /// Header fields like this one have no public setter. Only their Set methods in BeginWrite fill
    /// them, and they exist so WriteHeader can emit them at the same positions.
    /// </summary>
    private uint HeaderField1 { get; set; }

    private void SetHeaderField1(uint value)
    {
        HeaderField1 = value;
    }

    [PropertyInfo("Layer definition address", null, null)]
    public uint LayerDefinitionAddress { get; set; }

    [PropertyInfo("LayerCount", null, null)]
    public uint LayerCount { get; set; }

    private uint HeaderField2 { get; set; }

    private void SetHeaderField2(uint value)
    {
        HeaderField2 = value;
    }

    [PropertyInfo("PrintTime", null, null)]
    public uint PrintTime { get; set; }

    [PropertyInfo("ProjectorType", null, null)]
    public uint ProjectorType { get; set; }

    private uint HeaderField3 { get; set; }

    private void SetHeaderField3(uint value)
    {
        HeaderField3 = value;
    }

    private uint HeaderField4 { get; set; }

    private void SetHeaderField4(uint value)
    {
        HeaderField4 = value;
    }

    [PropertyInfo("AntiAliasLevel", null, null)]
    public uint AntiAliasLevel { get; set; }

    [PropertyInfo("LightPwm", null, null)]
    public ushort LightPwm { get; set; }

    [PropertyInfo("BottomLightPWM", null, null)]
    public ushort BottomLightPwm { get; set; }

    [PropertyInfo("Encryption Key", null, null)]
    public uint EncryptionKey { get; set; }

    private uint HeaderField5 { get; set; }

    private void SetHeaderField5(uint value)
    {
        HeaderField5 = value;
    }

    private uint HeaderField6 { get; set; }

    private void SetHeaderField6(uint value)
    {
        HeaderField6 = value;
    }

    private float HeaderFloat1 { get; set; }

    private void SetHeaderFloat1(float value)
    {
        HeaderFloat1 = value;
    }

    private float HeaderFloat2 { get; set; }

    private void SetHeaderFloat2(float value)
    {
        HeaderFloat2 = value;
    }

    private float HeaderFloat3 { get; set; }

    private void SetHeaderFloat3(float value)
    {
        HeaderFloat3 = value;
    }

    private uint PreviewWidth { get; set; }

    private void SetPreviewWidth(uint value)
    {
        PreviewWidth = value;
    }

    private uint PreviewHeight { get; set; }

    private void SetPreviewHeight(uint value)
    {
        PreviewHeight = value;
    }

    private uint PreviewField3 { get; set; }

    private void SetPreviewField3(uint value)
    {
        PreviewField3 = value;
    }

    private uint PreviewDataLength { get; set; }

    private void SetPreviewDataLength(uint value)
    {
        PreviewDataLength = value;
    }

    private uint PreviewField5 { get; set; }

    private void SetPreviewField5(uint value)
    {
        PreviewField5 = value;
    }

    private uint PreviewField6 { get; set; }

    private void SetPreviewField6(uint value)
    {
        PreviewField6 = value;
    }

    private uint PreviewField7 { get; set; }

    private void SetPreviewField7(uint value)
    {
        PreviewField7 = value;
    }

    private uint PreviewField8 { get; set; }

    private void SetPreviewField8(uint value)
    {
        PreviewField8 = value;
    }

    /// <summary>
    /// Preview bytes exactly as read; WriteHeader writes them back as they are. PreviewDataLength
    /// must equal their count, because the reader reads that many bytes.
    /// </summary>
    private byte[] previewData = new byte[] { };

    private uint ThumbnailWidth { get; set; }

    private void SetThumbnailWidth(uint value)
    {
        ThumbnailWidth = value;
    }

    private uint ThumbnailHeight { get; set; }

    private void SetThumbnailHeight(uint value)
    {
        ThumbnailHeight = value;
    }

    private uint ThumbnailField3 { get; set; }

    private void SetThumbnailField3(uint value)
    {
        ThumbnailField3 = value;
    }

    private uint ThumbnailDataLength { get; set; }

    private void SetThumbnailDataLength(uint value)
    {
        ThumbnailDataLength = value;
    }

    private uint ThumbnailField5 { get; set; }

    private void SetThumbnailField5(uint value)
    {
        ThumbnailField5 = value;
    }

    private uint ThumbnailField6 { get; set; }

    private void SetThumbnailField6(uint value)
    {
        ThumbnailField6 = value;
    }

    private uint ThumbnailField7 { get; set; }

    private void SetThumbnailField7(uint value)
    {
        ThumbnailField7 = value;
    }

    private uint ThumbnailField8 { get; set; }

    private void SetThumbnailField8(uint value)
    {
        ThumbnailField8 = value;
    }

    /// <summary>
    /// Thumbnail counterpart of previewData; ThumbnailDataLength must match its length for the same
    /// reason.
    /// </summary>
    private byte[] thumbnailData = new byte[] { };

    private float SettingsFloat1 { get; set; }

    private void SetSettingsFloat1(float value)
    {
        SettingsFloat1 = value;
    }

    private float SettingsFloat2 { get; set; }

    private void SetSettingsFloat2(float value)
    {
        SettingsFloat2 = value;
    }

    private float SettingsFloat3 { get; set; }

    private void SetSettingsFloat3(float value)
    {
        SettingsFloat3 = value;
    }

    private float SettingsFloat4 { get; set; }

    private void SetSettingsFloat4(float value)
    {
        SettingsFloat4 = value;
    }

    private float SettingsFloat5 { get; set; }

    private void SetSettingsFloat5(float value)
    {
        SettingsFloat5 = value;
    }

    private float SettingsFloat6 { get; set; }

    private void SetSettingsFloat6(float value)
    {
        SettingsFloat6 = value;
    }

    private float SettingsFloat7 { get; set; }

    private void SetSettingsFloat7(float value)
    {
        SettingsFloat7 = value;
    }

    private float SettingsFloat8 { get; set; }

    private void SetSettingsFloat8(float value)
    {
        SettingsFloat8 = value;
    }

    private float SettingsFloat9 { get; set; }

    private void SetSettingsFloat9(float value)
    {
        SettingsFloat9 = value;
    }

    private float SettingsFloat10 { get; set; }

    private void SetSettingsFloat10(float value)
    {
        SettingsFloat10 = value;
    }

    private uint SettingsValue1 { get; set; }

    private void SetSettingsValue1(uint value)
    {
        SettingsValue1 = value;
    }

    private float SettingsFloat11 { get; set; }

    private void SetSettingsFloat11(float value)
    {
        SettingsFloat11 = value;
    }

    private float SettingsFloat12 { get; set; }

    private void SetSettingsFloat12(float value)
    {
        SettingsFloat12 = value;
    }

    private uint SettingsValue2 { get; set; }

    private void SetSettingsValue2(uint value)
    {
        SettingsValue2 = value;
    }

    private uint SettingsValue3 { get; set; }

    private void SetSettingsValue3(uint value)
    {
        SettingsValue3 = value;
    }

    private uint SettingsValue4 { get; set; }

    private void SetSettingsValue4(uint value)
    {
        SettingsValue4 = value;
    }

    private uint SettingsValue5 { get; set; }

    private void SetSettingsValue5(uint value)
    {
        SettingsValue5 = value;
    }

    private float SettingsFloat13 { get; set; }

    private void SetSettingsFloat13(float value)
    {
        SettingsFloat13 = value;
    }

    private float SettingsFloat14 { get; set; }

    private void SetSettingsFloat14(float value)
    {
        SettingsFloat14 = value;
    }

    private float SettingsFloat15 { get; set; }

    private void SetSettingsFloat15(float value)
    {
        SettingsFloat15 = value;
    }

    private float SettingsFloat16 { get; set; }

    private void SetSettingsFloat16(float value)
    {
        SettingsFloat16 = value;
    }

    private float SettingsFloat17 { get; set; }

    private void SetSettingsFloat17(float value)
    {
        SettingsFloat17 = value;
    }

    private float SettingsFloat18 { get; set; }

    private void SetSettingsFloat18(float value)
    {
        SettingsFloat18 = value;
    }

    private float SettingsFloat19 { get; set; }

    private void SetSettingsFloat19(float value)
    {
        SettingsFloat19 = value;
    }

    private uint SettingsValue6 { get; set; }

    private void SetSettingsValue6(uint value)
    {
        SettingsValue6 = value;
    }

    /// <summary>
    /// Seconds since the Unix epoch, read from the settings block and formatted by
    /// GetTimestampText.
    /// </summary>
    private uint Timestamp { get; set; }

    private void SetTimestamp(uint value)
    {
        Timestamp = value;
    }

    /// <summary>
    /// Adds the seconds to midnight UTC at the epoch, so 86400 yields the start of the following
    /// day. The result is formatted with a resource format string.
    /// </summary>
    private string GetTimestampText()
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Timestamp).ToString(ResourceStrings.GetString(1582405586));
    }

    private uint SettingsValue7 { get; set; }

    private void SetSettingsValue7(uint value)
    {
        SettingsValue7 = value;
    }

    private uint SettingsValue8 { get; set; }

    private void SetSettingsValue8(uint value)
    {
        SettingsValue8 = value;
    }

    private float SettingsFloat20 { get; set; }

    private void SetSettingsFloat20(float value)
    {
        SettingsFloat20 = value;
    }

    private float SettingsFloat21 { get; set; }

    private void SetSettingsFloat21(float value)
    {
        SettingsFloat21 = value;
    }

    private float SettingsFloat22 { get; set; }

    private void SetSettingsFloat22(float value)
    {
        SettingsFloat22 = value;
    }

    private float SettingsFloat23 { get; set; }

    private void SetSettingsFloat23(float value)
    {
        SettingsFloat23 = value;
    }

    private float SettingsFloat24 { get; set; }

    private void SetSettingsFloat24(float value)
    {
        SettingsFloat24 = value;
    }

    private uint SettingsValue9 { get; set; }

    private void SetSettingsValue9(uint value)
    {
        SettingsValue9 = value;
    }

    private uint SettingsValue10 { get; set; }

    private void SetSettingsValue10(uint value)
    {
        SettingsValue10 = value;
    }

    private uint SettingsValue11 { get; set; }

    private void SetSettingsValue11(uint value)
    {
        SettingsValue11 = value;
    }

    /// <summary>
    /// Picks a model name for a machine: a matching custom value wins; otherwise the machine name
    /// is cut down by prefix rules or replaced by a fixed resource string.
    /// </summary>
    private string GetMachineModel(FCore.pelleria.Machine machine)
    {
        if (machine.customvalues != null)
        {
            // Matches on VVariableName only; the first match's VDefaultValue is returned as it is.
            Func<FCore.pelleria.MachineCustomValues, bool> matchesVariableName = new Func<FCore.pelleria.MachineCustomValues, bool>(customValue => customValue.VVariableName.Equals(ResourceStrings.GetString(1582405016)));
            var match = machine.customvalues.FirstOrDefault(matchesVariableName);

            if (match != null) return match.VDefaultValue;
        }

        string model = machine.Name;

        // Names with either prefix keep only their first space-separated token, empty entries
        // dropped; a three-word name of that kind yields its first word.
        if (machine.Name.StartsWith(ResourceStrings.GetString(1582405206)) || machine.Name.StartsWith(ResourceStrings.GetString(1582405192)))
        {
            var parts = model.Split(' ', StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length > 0) model = parts[0];
        }
        else if (machine.Name.Contains(ResourceStrings.GetString(1582405395)))
        {
            // Names with this substring but neither prefix map to one fixed resource string, and
            // every other name maps to another. Only prefixed names keep any of their own text.
            model = ResourceStrings.GetString(1582405438);
        }
        else model = ResourceStrings.GetString(1582405596);

        return model;
    }

    /// <summary>
    /// Turns each incoming Layer into a bpn and appends it to asly. Numbering starts from asly's
    /// current count, so indices carry on after any layers already there.
    /// </summary>
    public override void __n25344fafd2d523a18ca5bd28(List<Layer> layers)
    {
        Layer layer = default;
        uint inkVolume = 0;

        foreach (var item in layers)
        {
            layer = item;
            inkVolume = 0;

            // Taken before Add, so the first layer gets asly's count on entry, e.g. 0 for an empty
            // list, and each later one is one higher.
            int layerIndex = asly.Count;

            if (layer.GetItems().Count > 0)
            {
                // Ink from all items is summed, scaled by 1000 and truncated, so a sum of 0.0125
                // gives 12. A layer with no items keeps the 0 set above.
                inkVolume = (uint)(layer.GetItems().Sum(contour => contour.ink()) * 1000);
            }

            // Uses the layer's own Z position, thickness and exposure plus the current print
            // profile; the items are attached right after.
            bpn newLayer = new bpn(layerIndex, layer.PositionZMm, layer.ThicknessMm, inkVolume, layer.ExposureTimeSeconds, AppSettings.GetPrintProfile());
            newLayer.AssignItems(layer.GetItems());
            asly.Add(newLayer);
        }
    }

    /// <summary>
    /// Field order must match BeginWrite exactly, since both sides walk the same fixed layout with
    /// no tags. Every value is written as stored and none is recomputed, so size fields must
    /// already match their data.
    /// </summary>
    protected override void WriteHeader(Stream stream)
    {
        var writer = new BinaryWriter(stream);

        // The size prefix goes through BinaryHelper.hxs, which BeginWrite mirrors with
        // BinaryHelper.hyb; the chars follow with no terminator.
        uint headerSize = HeaderSize;
        BinaryHelper.hxs(writer, headerSize);
        writer.Write(HeaderValue);

        // Version uses the hxq/hxz pair, not the pair used for the size fields.
        ushort version = Version;
        BinaryHelper.hxq(writer, version);

        uint printerModelSize = PrinterModelSize;
        BinaryHelper.hxs(writer, printerModelSize);
        writer.Write(PrinterModel);

        // From here on, fields use BinaryWriter's own overloads, which are little-endian and sized
        // by the property type: ushort takes 2 bytes, uint and float take 4.
        writer.Write(ResolutionX);
        writer.Write(ResolutionY);
        writer.Write(DisplayWidth);
        writer.Write(DisplayHeight);
        writer.Write(DisplayHeightRaw);
        writer.Write(PrintHeight);
        writer.Write(LayerHeight);
        writer.Write(BottomLayerCount);
        writer.Write(HeaderField1);
        writer.Write(LayerDefinitionAddress);
        writer.Write(LayerCount);
        writer.Write(HeaderField2);
        writer.Write(PrintTime);
        writer.Write(ProjectorType);
        writer.Write(HeaderField3);
        writer.Write(HeaderField4);
        writer.Write(AntiAliasLevel);
        writer.Write(LightPwm);
        writer.Write(BottomLightPwm);
        writer.Write(EncryptionKey);

        writer.Write(HeaderField5);
        writer.Write(HeaderField6);
        writer.Write(HeaderFloat1);
        writer.Write(HeaderFloat2);
        writer.Write(HeaderFloat3);
        writer.Write(PreviewWidth);
        writer.Write(PreviewHeight);
        writer.Write(PreviewField3);
        writer.Write(PreviewDataLength);
        writer.Write(PreviewField5);
        writer.Write(PreviewField6);
        writer.Write(PreviewField7);
        writer.Write(PreviewField8);
        // Each image payload follows its eight header fields directly, with no padding.
        writer.Write(previewData);
        writer.Write(ThumbnailWidth);
        writer.Write(ThumbnailHeight);
        writer.Write(ThumbnailField3);
        writer.Write(ThumbnailDataLength);
        writer.Write(ThumbnailField5);
        writer.Write(ThumbnailField6);
        writer.Write(ThumbnailField7);
        writer.Write(ThumbnailField8);
        writer.Write(thumbnailData);
        writer.Write(SettingsFloat1);
        writer.Write(SettingsFloat2);
        writer.Write(SettingsFloat3);
        writer.Write(SettingsFloat4);
        writer.Write(SettingsFloat5);
        writer.Write(SettingsFloat6);
        writer.Write(SettingsFloat7);
        writer.Write(SettingsFloat8);
        writer.Write(SettingsFloat9);
        writer.Write(SettingsFloat10);
        writer.Write(SettingsValue1);
        writer.Write(SettingsFloat11);
        writer.Write(SettingsFloat12);
        writer.Write(SettingsValue2);
        writer.Write(SettingsValue3);
        writer.Write(SettingsValue4);
        writer.Write(SettingsValue5);
        writer.Write(SettingsFloat13);
        writer.Write(SettingsFloat14);
        writer.Write(SettingsFloat15);
        writer.Write(SettingsFloat16);
        writer.Write(SettingsFloat17);
        writer.Write(SettingsFloat18);
        writer.Write(SettingsFloat19);
        writer.Write(SettingsValue6);
        writer.Write(Timestamp);
        writer.Write(SettingsValue7);
        writer.Write(SettingsValue8);
        writer.Write(SettingsFloat20);
        writer.Write(SettingsFloat21);
        writer.Write(SettingsFloat22);
        writer.Write(SettingsFloat23);
        writer.Write(SettingsFloat24);
        writer.Write(SettingsValue9);
        writer.Write(SettingsValue10);
        writer.Write(SettingsValue11);

        // Reserves the layer table as LayerCount records of 40 zero bytes; 200 layers give 8000
        // bytes. This matches the 40 * LayerCount bytes that BeginWrite skips.
        var data = new byte[(int)LayerCount * 40];
        writer.Write(data);
    }

    /// <summary>
    /// Appends a checksum of the whole stream from offset 0 to its current end. ComputeCrc32 with
    /// restorePosition false leaves the stream at that end, so the value lands last, where
    /// BeginWrite's -4 offset expects it.
    /// </summary>
    protected override void WriteFooter(Stream stream)
    {
        var writer = new BinaryWriter(stream);
        var checksum = ComputeCrc32(stream, false);
        BinaryHelper.hxs(writer, checksum);
    }

    /// <summary>
    /// Parses the header in the same order WriteHeader emits it. Before each variable-length read
    /// it checks the count against the bytes left, and it verifies the checksum right after the
    /// fixed fields.
    /// </summary>
    protected override void BeginWrite(Stream stream)
    {
        var reader = new BinaryReader(stream);

        HeaderSize = BinaryHelper.hyb(reader);
        // GetStoredLength throws EndOfStreamException if fewer than HeaderSize bytes remain,
        // before any chars are read.
        HeaderValue = reader.ReadChars(GetStoredLength(stream, HeaderSize, 1));
        Version = BinaryHelper.hxz(reader);
        PrinterModelSize = BinaryHelper.hyb(reader);
        PrinterModel = reader.ReadChars(GetStoredLength(stream, PrinterModelSize, 1));

        ResolutionX = reader.ReadUInt16();
        ResolutionY = reader.ReadUInt16();
        DisplayWidth = reader.ReadSingle();
        DisplayHeight = reader.ReadSingle();
        DisplayHeightRaw = reader.ReadSingle();
        PrintHeight = reader.ReadSingle();
        LayerHeight = reader.ReadSingle();
        BottomLayerCount = reader.ReadUInt32();
        SetHeaderField1(reader.ReadUInt32());
        LayerDefinitionAddress = reader.ReadUInt32();
        LayerCount = reader.ReadUInt32();
        SetHeaderField2(reader.ReadUInt32());
        PrintTime = reader.ReadUInt32();
        ProjectorType = reader.ReadUInt32();
        SetHeaderField3(reader.ReadUInt32());
        SetHeaderField4(reader.ReadUInt32());
        AntiAliasLevel = reader.ReadUInt32();
        LightPwm = reader.ReadUInt16();
        BottomLightPwm = reader.ReadUInt16();
        EncryptionKey = reader.ReadUInt32();

        SetHeaderField5(reader.ReadUInt32());
        SetHeaderField6(reader.ReadUInt32());
        SetHeaderFloat1(reader.ReadSingle());
        SetHeaderFloat2(reader.ReadSingle());
        SetHeaderFloat3(reader.ReadSingle());

        // Kept because the checksum pass moves the stream to near its end.
        var position = stream.Position;
        // Hashes from offset 0 to Length - 4 and leaves the stream at Length - 4.
        var computedChecksum = ComputeCrc32(stream, false, -4);
        // Reads the stored checksum from the final bytes. A mismatch aborts the load with
        // FileLoadException before either image is decoded.
        uint storedChecksum = BinaryHelper.hyb(reader);
        if (computedChecksum != storedChecksum)
        {
            throw new FileLoadException(ResourceStrings.GetString(1582405627));
        }
        // Returns to the saved spot so the preview fields are read next.
        stream.Seek(position, SeekOrigin.Begin);

        SetPreviewWidth(reader.ReadUInt32());
        SetPreviewHeight(reader.ReadUInt32());
        SetPreviewField3(reader.ReadUInt32());
        SetPreviewDataLength(reader.ReadUInt32());
        SetPreviewField5(reader.ReadUInt32());
        SetPreviewField6(reader.ReadUInt32());
        SetPreviewField7(reader.ReadUInt32());
        SetPreviewField8(reader.ReadUInt32());

        // PreviewDataLength is checked against the remaining bytes, then exactly that many bytes
        // are read.
        previewData = reader.ReadBytes(GetStoredLength(stream, PreviewDataLength, 1));
        // Rejects sizes whose 4-byte-per-pixel buffer would pass int.MaxValue, before the decode
        // runs.
        CheckImageSize(PreviewWidth, PreviewHeight);
        // The decoded pixels become a Bgra8888 bitmap of the stated size. The preview is added to
        // adfc() before the thumbnail, so they sit there in that order.
        SKBitmap preview = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRleBgraUnsigned((int)PreviewWidth, (int)PreviewHeight, previewData), (int)PreviewWidth, (int)PreviewHeight, SKColorType.Bgra8888);
        adfc().Add(preview);

        SetThumbnailWidth(reader.ReadUInt32());
        SetThumbnailHeight(reader.ReadUInt32());
        SetThumbnailField3(reader.ReadUInt32());
        SetThumbnailDataLength(reader.ReadUInt32());
        SetThumbnailField5(reader.ReadUInt32());
        SetThumbnailField6(reader.ReadUInt32());
        SetThumbnailField7(reader.ReadUInt32());
        SetThumbnailField8(reader.ReadUInt32());

        thumbnailData = reader.ReadBytes(GetStoredLength(stream, ThumbnailDataLength, 1));
        CheckImageSize(ThumbnailWidth, ThumbnailHeight);
        SKBitmap thumbnail = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRleBgraUnsigned((int)ThumbnailWidth, (int)ThumbnailHeight, thumbnailData), (int)ThumbnailWidth, (int)ThumbnailHeight, SKColorType.Bgra8888);
        adfc().Add(thumbnail);

        // Settings block: 24 floats and 11 uints with Timestamp among them, read in the exact
        // order WriteHeader writes them.
        SetSettingsFloat1(reader.ReadSingle());
        SetSettingsFloat2(reader.ReadSingle());
        SetSettingsFloat3(reader.ReadSingle());
        SetSettingsFloat4(reader.ReadSingle());
        SetSettingsFloat5(reader.ReadSingle());
        SetSettingsFloat6(reader.ReadSingle());
        SetSettingsFloat7(reader.ReadSingle());
        SetSettingsFloat8(reader.ReadSingle());
        SetSettingsFloat9(reader.ReadSingle());
        SetSettingsFloat10(reader.ReadSingle());
        SetSettingsValue1(reader.ReadUInt32());

        SetSettingsFloat11(reader.ReadSingle());
        SetSettingsFloat12(reader.ReadSingle());
        SetSettingsValue2(reader.ReadUInt32());
        SetSettingsValue3(reader.ReadUInt32());
        SetSettingsValue4(reader.ReadUInt32());
        SetSettingsValue5(reader.ReadUInt32());
        SetSettingsFloat13(reader.ReadSingle());
        SetSettingsFloat14(reader.ReadSingle());
        SetSettingsFloat15(reader.ReadSingle());
        SetSettingsFloat16(reader.ReadSingle());
        SetSettingsFloat17(reader.ReadSingle());
        SetSettingsFloat18(reader.ReadSingle());
        SetSettingsFloat19(reader.ReadSingle());
        SetSettingsValue6(reader.ReadUInt32());
        SetTimestamp(reader.ReadUInt32());
        SetSettingsValue7(reader.ReadUInt32());
        SetSettingsValue8(reader.ReadUInt32());
        SetSettingsFloat20(reader.ReadSingle());
        SetSettingsFloat21(reader.ReadSingle());
        SetSettingsFloat22(reader.ReadSingle());
        SetSettingsFloat23(reader.ReadSingle());
        SetSettingsFloat24(reader.ReadSingle());
        SetSettingsValue9(reader.ReadUInt32());
        SetSettingsValue10(reader.ReadUInt32());
        SetSettingsValue11(reader.ReadUInt32());

        // Skips the layer table without parsing it. GetStoredLength checks that 40 * LayerCount
        // bytes remain and fit in an int, then returns LayerCount, and the factor 40 is applied
        // here; 100 layers skip 4000 bytes.
        reader.ReadBytes(40 * GetStoredLength(stream, LayerCount, 40));

        // Hands the physical display size, pixel resolution and layer count to amcs once the whole
        // header has been read.
        amcs(DisplayWidth, DisplayHeight, ResolutionX, ResolutionY, (int)LayerCount);
    }

    protected override void WriteItem(Stream stream, int layerIndex)
    {
        // Sets Z to the middle of the layer's slice: LayerHeight 0.05 and index 2 give 0.025 + 0.1
        // = 0.125.
        var layer = new bpn(layerIndex, 0.5f * LayerHeight + layerIndex * LayerHeight, LayerHeight);
        // The bpn method gets both the stream and this file before the layer is appended to asly.
        layer.__n4b141bfbf220d0f8babc0578(stream, this);

        asly.Add(layer);
    }

    /// <summary>
    /// Writes nothing between the layers and the footer.
    /// </summary>
    protected override void WriteTrailer(Stream stream)
    {
    }

    /// <summary>
    /// Checks a count of elementSize-byte elements against int range and the bytes left in the
    /// stream, then returns the count itself, not the byte total. Callers multiply by the element
    /// size when they need bytes.
    /// </summary>
    private static int GetStoredLength(Stream stream, uint count, int elementSize)
    {
        long total = (long)count * elementSize;
        // The product is formed in long, so a uint count times 40 cannot wrap before the check; a
        // count of 1000 at size 40 is tested as 40000 bytes.
        if (total > int.MaxValue || total > stream.Length - stream.Position)
        {
            throw new EndOfStreamException();
        }
        return (int)count;
    }

    private static void CheckImageSize(uint width, uint height)
    {
        // Computed in ulong, so 65536 by 65536 (17179869184 bytes) is caught instead of wrapping;
        // anything above int.MaxValue throws InvalidDataException.
        if ((ulong)width * height * 4 > int.MaxValue)
        {
            throw new InvalidDataException();
        }
    }

    /// <summary>
    /// Table-driven CRC-32 with the reflected polynomial 0xEDB88320, starting from 0 with no final
    /// inversion. It covers bytes from offset 0 up to Length + lengthOffset. Reading and writing
    /// both call it under these same rules, so stored and computed values agree.
    /// </summary>
    private uint ComputeCrc32(Stream stream, bool restorePosition, int lengthOffset = 0)
    {
        uint crc = 0;
        long originalPosition = stream.Position;
        long endPosition = stream.Length + lengthOffset;
        // Caps each read at 50 MiB so a large file is never held in memory whole.
        const int maxChunkSize = 1024 * 1024 * 50;

        // Always starts from offset 0, whatever the position on entry.
        stream.Seek(0, SeekOrigin.Begin);

        // Each entry is its byte value shifted through eight rounds against the polynomial.
        var table = new uint[256];

        for (var index = 0u; index < 256; ++index)
        {
            var entry = index;

            for (var bit = 0; bit < 8; ++bit)
            {
                if ((entry & 1) == 1)
                {
                    entry = 0xEDB88320 ^ (entry >> 1);
                }
                else
                {
                    entry >>= 1;
                }
            }

            table[index] = entry;
        }

        // The first chunk is the smaller of 50 MiB and the bytes left before endPosition. A 120
        // MiB span runs as 50, 50 and 20 MiB, then 0 ends the loop.
        var chunkSize = (int)Math.Min(maxChunkSize, endPosition - stream.Position);

        while (chunkSize > 0)
        {
            var buffer = new byte[chunkSize];

            stream.Read(buffer, 0, chunkSize);

            for (var offset = 0; offset < buffer.Length; ++offset)
            {
                // The low byte of the running crc, XORed with the input byte, picks the table
                // entry, which is then XORed with crc shifted right by 8.
                var tableIndex = (byte)crc;

                tableIndex ^= buffer[offset];

                crc = table[tableIndex] ^ (crc >> 8);
            }

            chunkSize = (int)Math.Min(chunkSize, endPosition - stream.Position);
        }

        // With restorePosition false the stream stays at endPosition, which both callers rely on
        // to read or write the checksum next.
        if (restorePosition) stream.Seek(originalPosition, SeekOrigin.Begin);

        return crc;
    }

    private float ParseFloat(byte[] bytes)
    {
        // Drops every zero byte before ASCII decoding, so text stored two bytes per character, as
        // EncodeFloatText produces, reads back as plain digits. float.Parse here uses the current
        // culture.
        var text = System.Text.Encoding.ASCII.GetString(bytes.Where(value => value != 0).ToArray());

        return float.Parse(text);
    }

    /// <summary>
    /// Rounds to the given decimals, formats with the invariant culture and stores each character
    /// in the odd byte of a two-byte slot, leaving the even byte 0. For example, 2.5 with 1 decimal
    /// gives the 6 bytes 0, '2', 0, '.', 0, '5'.
    /// </summary>
    private byte[] EncodeFloatText(float value, int decimals)
    {
        double rounded = Math.Round(value, decimals);
        string text = rounded.ToString(System.Globalization.CultureInfo.InvariantCulture);

        var result = new byte[text.Length * 2];

        for (int index = 0; index < text.Length; index++)
        {
            // Convert.ToByte throws OverflowException for a char above 255; invariant-culture
            // number text stays within ASCII.
            result[index * 2 + 1] = Convert.ToByte(text[index]);
        }

        return result;
    }
}
