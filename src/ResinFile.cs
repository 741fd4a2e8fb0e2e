/// <summary>
/// Reads and writes a layered print job: a fixed header of offsets, print settings and preview
/// size, then the preview pixels, a trailer holding a section length, the layer count and a
/// 32-byte-per-layer table, and then the layer data. For writing, WriteHeader must run first
/// because it stores the stream in output; WriteSlice then appends each slice at the end through
/// LayeredImageData.Serialize, and WriteFooter flushes and drops the stream. For reading,
/// WritePreamble parses the header and preview, checks the sizes and sizes the job, after which
/// WriteLayer deserializes one layer per call into Slices. ApplySlices turns build layers into
/// slices.
/// </summary>
internal sealed class ResinFile : ExporterBase
{
    /// <summary>
    /// First 12 chars of the file; WriteHeader needs it non-null, as BinaryWriter.Write rejects a
    /// null array.
    /// </summary>
    public char[]? MagicHeader;

    private uint version;

    public uint previewOffset;

    public uint previewLength;

    public uint layerTableOffset;

    public uint layerTableLength;

    public uint settingsOffset;

    /// <summary>
    /// Offset of the trailer, just past the preview pixels; WriteHeader recomputes it and
    /// WritePreamble seeks to it.
    /// </summary>
    public uint trailerOffset;

    public uint settingsLength;

    /// <summary>
    /// Offset where layer data starts, just past the layer table; WriteHeader derives it from
    /// trailerOffset and lastLayerOffset.
    /// </summary>
    public uint dataOffset;

    public char[]? sectionName;

    public uint sectionLength;

    private float xyPixelSize;

    private float zThickness;

    private float exposureTime;

    private float offTime;

    private float bottomExposureTime;

    /// <summary>
    /// Counts layers but is a float, stored and read as a 4-byte single.
    /// </summary>
    private float bottomLayers;

    private float zUpHeight;

    private float zUpSpeed;

    private float zDownSpeed;

    private float volume;

    private int antiAliasingLevel;

    private int resolutionX;

    private int resolutionY;

    private float weight;

    private float price;

    private int resinType;

    /// <summary>
    /// Stored in the file as a 4-byte int, 1 or 0, and read back as true for any nonzero value.
    /// </summary>
    private bool individualLayerParameters;

    public uint extraField1;

    public uint extraField2;

    public uint extraField3;

    public char[]? reserved;

    public uint thumbnailOffset;

    public int thumbnailWidth;

    public char[]? thumbnailTag;

    public int thumbnailHeight;

    /// <summary>
    /// Preview block at 2 bytes per pixel, written with no length prefix, so on reading its length
    /// comes from width and height.
    /// </summary>
    public byte[]? thumbnailPixels;

    public char[]? trailer;

    /// <summary>
    /// Holds the trailer's section length: 4 bytes for the count plus 32 per table record.
    /// </summary>
    public uint lastLayerOffset;

    private uint layersCount;

    /// <summary>
    /// ReadOnly(true) only affects property-grid style editors; code still changes the value
    /// through the setter, as the constructors and WritePreamble do.
    /// </summary>
    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("Version")]
    public uint Version
    {
        get
        {
            return this.version;
        }
        set
        {
            this.version = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("xyPixel")]
    public float XyPixelSize
    {
        get
        {
            return this.xyPixelSize;
        }
        set
        {
            this.xyPixelSize = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("ZThickness")]
    public float ZThickness
    {
        get
        {
            return this.zThickness;
        }
        set
        {
            this.zThickness = value;
        }
    }

    /// <summary>
    /// The Exposure and Movement properties carry no ReadOnly attribute, so property editors let
    /// users change them.
    /// </summary>
    [LocalizedCategory("Exposure")]
    [LocalizedDisplayName("ExposureTime")]
    public float ExposureTime
    {
        get
        {
            return this.exposureTime;
        }
        set
        {
            this.exposureTime = value;
        }
    }

    [LocalizedCategory("Exposure")]
    [LocalizedDisplayName("OffTime")]
    public float OffTime
    {
        get
        {
            return this.offTime;
        }
        set
        {
            this.offTime = value;
        }
    }

    [LocalizedCategory("Exposure")]
    [LocalizedDisplayName("BottomExposureTime")]
    public float BottomExposureTime
    {
        get
        {
            return this.bottomExposureTime;
        }
        set
        {
            this.bottomExposureTime = value;
        }
    }

    [LocalizedCategory("Exposure")]
    [LocalizedDisplayName("BottomLayers")]
    public float BottomLayers
    {
        get
        {
            return this.bottomLayers;
        }
        set
        {
            this.bottomLayers = value;
        }
    }

    [LocalizedCategory("Movement")]
    [LocalizedDisplayName("ZUpHeight")]
    public float ZUpHeight
    {
        get
        {
            return this.zUpHeight;
        }
        set
        {
            this.zUpHeight = value;
        }
    }

    [LocalizedCategory("Movement")]
    [LocalizedDisplayName("ZUpSpeed")]
    public float ZUpSpeed
    {
        get
        {
            return this.zUpSpeed;
        }
        set
        {
            this.zUpSpeed = value;
        }
    }

    [LocalizedCategory("Movement")]
    [LocalizedDisplayName("ZDownSpeed")]
    public float ZDownSpeed
    {
        get
        {
            return this.zDownSpeed;
        }
        set
        {
            this.zDownSpeed = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("Volume")]
    public float Volume
    {
        get
        {
            return this.volume;
        }
        set
        {
            this.volume = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("antiAliasingLevel")]
    public int AntiAliasingLevel
    {
        get
        {
            return this.antiAliasingLevel;
        }
        set
        {
            this.antiAliasingLevel = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("ResX")]
    public int ResolutionX
    {
        get
        {
            return this.resolutionX;
        }
        set
        {
            this.resolutionX = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("ResY")]
    public int ResolutionY
    {
        get
        {
            return this.resolutionY;
        }
        set
        {
            this.resolutionY = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("Weighyt")]
    public float Weight
    {
        get
        {
            return this.weight;
        }
        set
        {
            this.weight = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("Price")]
    public float Price
    {
        get
        {
            return this.price;
        }
        set
        {
            this.price = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("ResinType")]
    public int ResinType
    {
        get
        {
            return this.resinType;
        }
        set
        {
            this.resinType = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("IndividualLayerParameters")]
    public bool IndividualLayerParameters
    {
        get
        {
            return this.individualLayerParameters;
        }
        set
        {
            this.individualLayerParameters = value;
        }
    }

    [System.ComponentModel.ReadOnly(true)]
    [LocalizedCategory("OtherFileProperties")]
    [LocalizedDisplayName("LayersCount")]
    public uint LayersCount
    {
        get
        {
            return this.layersCount;
        }
        set
        {
            this.layersCount = value;
        }
    }

    /// <summary>The file being written; layers are appended to it by WriteSlice.</summary>
    private System.IO.Stream output;

    /// <summary>Start of the layer section (trailer text, its length, the count and the table).</summary>
    public uint LayerSectionOffset => trailerOffset;

    /// <summary>
    /// Used for reading: only the extension is taken here, and the header fields, char arrays and
    /// preview stay unset until WritePreamble fills them.
    /// </summary>
    public ResinFile(string path) : base(path)
    {
        FileExtension = System.IO.Path.GetExtension(path);
    }

    /// <summary>
    /// A new job: the Anycubic container of PWS and of the PW0 / PWMX / PM3 ... family (PwFormat).
    /// The extension follows the machine's format, in the order PrintJob.OpenFile lists them. The
    /// last value is the model volume in mm3. The section texts are not given by the code and stay
    /// zero-filled at their lengths.
    /// </summary>
    public ResinFile(string path, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SkiaSharp.SKBitmap preview, int layerCount, float volumeMm3)
        : base(machine, profile, path)
    {
        SetExported(false);
        // The given extension is replaced by the format's own, and FileExtension is then read back
        // from the resulting Path.
        SetPathWithExtension(path, GetExtensionFor(machine.SliceFormatId));
        FileExtension = System.IO.Path.GetExtension(Path);
        // These zero chars each encode as one byte under BinaryWriter's default UTF-8, giving the
        // 12, 12, 12, 4 and 12 byte spans the header offsets count on.
        MagicHeader = new char[12];
        sectionName = new char[12];
        reserved = new char[12];
        thumbnailTag = new char[4];
        trailer = new char[12];
        Version = 1;
        ResolutionX = machine.PixelsX;
        ResolutionY = machine.PixelsY;
        // Pixel size in µm: the reader takes resolution x pixel size / 1000 as the build size.
        XyPixelSize = machine.PixelsX > 0 ? machine.SizeX / machine.PixelsX * 1000f : 0f;
        // Thickness and the three times are divided by 1000; an exposure of 2500 is stored as 2.5.
        ZThickness = profile.LayerThickness / 1000f;
        ExposureTime = profile.ExposureTime / 1000f;
        OffTime = profile.ExposureOffTimeBetweenLayers / 1000f;
        BottomExposureTime = profile.ExposureTimeBottom / 1000f;
        BottomLayers = profile.ExposureNrOfBottomLayers;
        ZUpHeight = profile.ZLiftDistance;
        ZUpSpeed = profile.ZLiftSpeed;
        ZDownSpeed = profile.ZLiftSpeedRetract;
        // With volumeMm3 = 12000, Volume is 12, Weight is density x 12 (13.2 for 1.1), and Price
        // is cost / 1000 x 12 (0.36 for a cost of 30).
        Volume = volumeMm3 / 1000f;
        Weight = profile.Density * Volume;
        Price = profile.Cost / 1000f * Volume;
        // Max keeps the level at 1 or more, so a profile level of 0 is stored as 1.
        AntiAliasingLevel = System.Math.Max(1, FCore.pelleria.PrintProfile.GetAntiAliasingLevel(profile.AntiAliasing));
        // Sets the header count and the base class count alike; WriteHeader later replaces
        // LayersCount with Slices.Count when slices exist.
        LayersCount = (uint)layerCount;
        LayerCount = layerCount;
        // A fixed 224 x 168 preview; at 2 bytes per pixel that is 75264 bytes.
        SetThumbnail(preview, 224, 168);
    }

    /// <summary>Extension of the job file for a format of this container.</summary>
    internal static string GetExtensionFor(SliceFormat format)
    {
        // Formats not listed in the switch fall to the default entry.
        switch (format)
        {
            case SliceFormat.PW0: return EncodedStringTable.LookupString(-2032527727);
            case SliceFormat.PWMS: return EncodedStringTable.LookupString(-2032528019);
            case SliceFormat.PWMO: return EncodedStringTable.LookupString(-2032528067);
            case SliceFormat.PMSQ: return EncodedStringTable.LookupString(-2032528036);
            case SliceFormat.PWMA: return EncodedStringTable.LookupString(-2032527988);
            case SliceFormat.PWMB: return EncodedStringTable.LookupString(-2032527876);
            case SliceFormat.PM3: return EncodedStringTable.LookupString(-2032528450);
            case SliceFormat.PM3M: return EncodedStringTable.LookupString(-2032528489);
            case SliceFormat.PWU: return EncodedStringTable.LookupString(-2032528437);
            case SliceFormat.DL2P: return EncodedStringTable.LookupString(-2032528835);
            case SliceFormat.PM3R: return EncodedStringTable.LookupString(-2032528338);
            case SliceFormat.PMX2: return EncodedStringTable.LookupString(-2032528378);
            case SliceFormat.PM3N: return EncodedStringTable.LookupString(-2032528285);
            case SliceFormat.PM5: return EncodedStringTable.LookupString(-2032469193);
            case SliceFormat.PM5S: return EncodedStringTable.LookupString(-2032528205);
            case SliceFormat.PX6S: return EncodedStringTable.LookupString(-2032528299);
            case SliceFormat.PWMX: return EncodedStringTable.LookupString(-2032528159);
            case SliceFormat.M5SP: return EncodedStringTable.LookupString(-2032528878);
            case SliceFormat.PW0_Anycubic: return EncodedStringTable.LookupString(-2032529032);
            default: return EncodedStringTable.LookupString(-2032527691);
        }
    }

    /// <summary>
    /// The preview at 2 bytes per pixel: one little-endian 5-5-5 word each (PixelRunCodec without
    /// runs), the size the reader takes from width and height.
    /// </summary>
    private void SetThumbnail(SkiaSharp.SKBitmap preview, int width, int height)
    {
        thumbnailWidth = width;
        thumbnailHeight = height;
        // The zero buffer is sized before the null check, so a null preview still leaves a block
        // of width x height x 2 bytes, whose length WriteHeader uses for trailerOffset.
        thumbnailPixels = new byte[width * height * 2];
        if (preview == null)
        {
            return;
        }

        // The resized bitmap joins the preview list before it is encoded.
        SkiaSharp.SKBitmap bitmap = DrawingHelpers.ResizeBitmap(preview, width, height);
        GetPreviewBitmaps().Add(bitmap);
        // The encoded bytes replace the zero buffer; trailerOffset is taken from this array's
        // actual length, so the header offsets follow whatever length the encoder returns.
        thumbnailPixels = PixelRunCodec.EncodeRgb555Rle(DrawingHelpers.GetPixelBytes(bitmap, false), false, false);
    }

    /// <summary>Layer data goes at the end of the file; its 32-byte record into the table.</summary>
    protected override void WriteSlice(int index)
    {
        // A missing stream or an index outside Slices is ignored, so calls before WriteHeader or
        // after WriteFooter write nothing.
        if (output == null || index < 0 || index >= Slices.Count)
        {
            return;
        }

        // Seeking to the end each time puts layers in call order after the table, whatever
        // position the previous write left.
        output.Seek(0, System.IO.SeekOrigin.End);
        ((LayeredImageData)Slices[index]).Serialize(output, this);
    }

    protected override void WriteFooter(System.IO.Stream stream)
    {
        // The stream is flushed but not closed; clearing output turns later WriteSlice calls into
        // no-ops until WriteHeader runs again.
        stream.Flush();
        output = null;
    }

    public override void ApplySlices(System.Collections.Generic.List<BuildLayer> layers)
    {
        foreach (BuildLayer item in layers)
        {
            // Each new slice takes the current Slices.Count as its index, so indices continue
            // after slices already held, and every slice gets the file-wide ZUpHeight and
            // ZDownSpeed.
            LayeredImageData layer = new LayeredImageData(this.Slices.Count, item.ZPositionMm, item.ThicknessMm, item.ExposureTimeSeconds, this.ZUpHeight, this.ZDownSpeed);
            layer.AssignItems(item.GetItems());
            this.Slices.Add(layer);
        }
    }

    protected override void WriteHeader(System.IO.Stream stream)
    {
        // Kept for WriteSlice, which appends to this same stream after the header.
        output = stream;
        // The table holds one 32-byte record per layer held. Its section length (the count and
        // the records) puts dataOffset just past the table.
        if (this.Slices.Count > 0)
        {
            LayersCount = (uint)this.Slices.Count;
            lastLayerOffset = 4 + 32 * LayersCount;
        }
        // The header before the preview is 172 bytes, so a 75264-byte preview gives a
        // trailerOffset of 75436. With no slices held, LayersCount and lastLayerOffset keep their
        // earlier values.
        this.trailerOffset = 172 + (uint)thumbnailPixels.Length;
        // Trailer text 12 bytes plus its length field 4 plus lastLayerOffset; for 100 layers
        // lastLayerOffset is 3204, so dataOffset is 75436 + 16 + 3204 = 78656, right after the
        // table.
        this.dataOffset = this.trailerOffset + 12 + 4u + lastLayerOffset;
        // The writer is not disposed, since disposing a BinaryWriter closes its stream, which
        // WriteSlice still needs.
        System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(stream);
        // Fields go out little-endian in exactly the order WritePreamble reads them; any change
        // here needs the same change there and in the 172-byte count above.
        binaryWriter.Write(MagicHeader);
        binaryWriter.Write(Version);
        binaryWriter.Write(previewOffset);
        binaryWriter.Write(previewLength);
        binaryWriter.Write(layerTableOffset);
        binaryWriter.Write(layerTableLength);
        binaryWriter.Write(settingsOffset);
        binaryWriter.Write(trailerOffset);
        binaryWriter.Write(settingsLength);
        binaryWriter.Write(dataOffset);
        binaryWriter.Write(sectionName);
        binaryWriter.Write(sectionLength);
        binaryWriter.Write(XyPixelSize);
        binaryWriter.Write(ZThickness);
        binaryWriter.Write(ExposureTime);
        binaryWriter.Write(OffTime);
        binaryWriter.Write(BottomExposureTime);
        binaryWriter.Write(BottomLayers);
        binaryWriter.Write(ZUpHeight);
        binaryWriter.Write(ZUpSpeed);
        binaryWriter.Write(ZDownSpeed);
        binaryWriter.Write(Volume);
        binaryWriter.Write(AntiAliasingLevel);
        binaryWriter.Write(ResolutionX);
        binaryWriter.Write(ResolutionY);
        binaryWriter.Write(Weight);
        binaryWriter.Write(Price);
        binaryWriter.Write(ResinType);
        // Convert.ToInt32 stores the flag as 1 or 0 in four bytes.
        binaryWriter.Write(System.Convert.ToInt32(IndividualLayerParameters));
        binaryWriter.Write(extraField1);
        binaryWriter.Write(extraField2);
        binaryWriter.Write(extraField3);
        binaryWriter.Write(reserved);
        binaryWriter.Write(thumbnailOffset);
        binaryWriter.Write(thumbnailWidth);
        binaryWriter.Write(thumbnailTag);
        binaryWriter.Write(thumbnailHeight);
        binaryWriter.Write(thumbnailPixels);
        binaryWriter.Write(trailer);
        binaryWriter.Write(lastLayerOffset);
        binaryWriter.Write(LayersCount);
        // The table is reserved as 32 zero bytes per layer, so the first appended layer starts at
        // dataOffset.
        byte[] buffer = new byte[32 * (int)LayersCount];
        stream.Write(buffer, 0, buffer.Length);
    }

    protected override void WritePreamble(System.IO.Stream stream)
    {
        // Reads the header back in WriteHeader's order; the reader is not disposed, since
        // disposing it would close the stream.
        System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream);
        // ReadChars decodes UTF-8 by default, so 12 chars take 12 bytes only when each is
        // single-byte.
        MagicHeader = binaryReader.ReadChars(12);
        Version = binaryReader.ReadUInt32();
        previewOffset = binaryReader.ReadUInt32();
        previewLength = binaryReader.ReadUInt32();
        layerTableOffset = binaryReader.ReadUInt32();
        layerTableLength = binaryReader.ReadUInt32();
        settingsOffset = binaryReader.ReadUInt32();
        trailerOffset = binaryReader.ReadUInt32();
        settingsLength = binaryReader.ReadUInt32();
        dataOffset = binaryReader.ReadUInt32();
        sectionName = binaryReader.ReadChars(12);
        sectionLength = binaryReader.ReadUInt32();
        XyPixelSize = binaryReader.ReadSingle();
        ZThickness = binaryReader.ReadSingle();
        ExposureTime = binaryReader.ReadSingle();
        OffTime = binaryReader.ReadSingle();
        BottomExposureTime = binaryReader.ReadSingle();
        BottomLayers = binaryReader.ReadSingle();
        ZUpHeight = binaryReader.ReadSingle();
        ZUpSpeed = binaryReader.ReadSingle();
        ZDownSpeed = binaryReader.ReadSingle();
        Volume = binaryReader.ReadSingle();
        AntiAliasingLevel = binaryReader.ReadInt32();
        ResolutionX = binaryReader.ReadInt32();
        ResolutionY = binaryReader.ReadInt32();
        Weight = binaryReader.ReadSingle();
        Price = binaryReader.ReadSingle();
        ResinType = binaryReader.ReadInt32();
        IndividualLayerParameters = System.Convert.ToBoolean(binaryReader.ReadInt32());
        extraField1 = binaryReader.ReadUInt32();
        extraField2 = binaryReader.ReadUInt32();
        extraField3 = binaryReader.ReadUInt32();
        reserved = binaryReader.ReadChars(12);
        thumbnailOffset = binaryReader.ReadUInt32();
        thumbnailWidth = binaryReader.ReadInt32();
        thumbnailTag = binaryReader.ReadChars(4);
        thumbnailHeight = binaryReader.ReadInt32();
        // Computed as long so a large width x height cannot overflow; 224 x 168 x 2 gives 75264.
        long thumbnailSize = (long)thumbnailHeight * thumbnailWidth * 2;
        // Negative sizes, a block above int.MaxValue, or one longer than the bytes left are
        // rejected before any allocation.
        if (thumbnailWidth < 0 || thumbnailHeight < 0 || thumbnailSize > int.MaxValue || thumbnailSize > binaryReader.BaseStream.Length - binaryReader.BaseStream.Position)
        {
            throw new System.IO.InvalidDataException("Invalid preview image size.");
        }
        thumbnailPixels = binaryReader.ReadBytes((int)thumbnailSize);
        // The preview is decoded to a Bgra8888 bitmap and added to the same preview list
        // SetThumbnail uses.
        SkiaSharp.SKBitmap item = DrawingHelpers.CreateBitmapFromPixels(PixelRunCodec.DecodeRle16RgbaLe(thumbnailWidth, thumbnailHeight, thumbnailPixels), thumbnailWidth, thumbnailHeight, SkiaSharp.SKColorType.Bgra8888);
        this.GetPreviewBitmaps().Add(item);
        // Jumps to trailerOffset rather than reading on, so any bytes between the preview and the
        // trailer are skipped.
        binaryReader.BaseStream.Position = trailerOffset;
        trailer = binaryReader.ReadChars(12);
        lastLayerOffset = binaryReader.ReadUInt32();
        LayersCount = binaryReader.ReadUInt32();
        // Each layer needs a 32-byte table record after the count; with 1000 bytes left the limit
        // is 1000 / 32 = 31 layers.
        if (LayersCount > (binaryReader.BaseStream.Length - binaryReader.BaseStream.Position) / 32)
        {
            throw new System.IO.InvalidDataException("Invalid layer count.");
        }
        // For 2560 pixels at 50, X comes to 128; the count passed is the checked LayersCount.
        this.InitializeSize((float)(this.ResolutionX * this.XyPixelSize) / 1000f, (float)(this.ResolutionY * this.XyPixelSize) / 1000f, this.ResolutionX, this.ResolutionY, (int)LayersCount);
    }

    protected override void WriteLayer(System.IO.Stream stream, int index)
    {
        // Z is the layer center, index + 0.5 thicknesses: with 0.05, layers 0, 1 and 2 sit at
        // 0.025, 0.075 and 0.125; exposure and movement values are passed as zero.
        LayeredImageData item = new LayeredImageData(index, 0.5f * ZThickness + (float)index * ZThickness, ZThickness, 0f, 0f, 0f);
        item.Deserialize(stream, this);
        // Slices grows in call order, so layers must be read in ascending index for Slices[i] to
        // be layer i.
        this.Slices.Add(item);
    }
}
