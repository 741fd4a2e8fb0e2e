/*
 * Reads and writes the header of a layered resin printer file and creates the per-layer slice
 * objects. The constructor taking a machine and a profile fills the settings from the profile and
 * encodes a preview image. WriteHeader then writes the fixed fields, the preview block and an
 * empty layer table, computing both offsets from the preview length and layer count. BeginWrite
 * reads the fields back in the same order, decodes the preview, seeks to the layer table and sizes
 * the print volume. After that, WriteItem reads one BitmapSlice record per layer, so WriteHeader
 * and BeginWrite must keep their field order identical.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using SkiaSharp;
using System.Drawing.Imaging;

    /// <summary>
    /// Header of a layered printer file.
    /// </summary>
    internal sealed class SlicerFileHeader : FileFormatBase
    {
        /// <summary>
        /// Twelve characters written and read as raw chars. The 172-byte prefix in WriteHeader
        /// assumes each char takes one byte, so only single-byte characters belong here and in the
        /// other tag arrays.
        /// </summary>
        public char[] Signature;

        /// <summary>
        /// uint
        /// </summary>
        private uint version;

        /// <summary>
        /// uint
        /// </summary>
        public uint HeaderField1;

        /// <summary>
        /// uint
        /// </summary>
        public uint HeaderField2;

        /// <summary>
        /// uint
        /// </summary>
        public uint HeaderField3;

        /// <summary>
        /// uint
        /// </summary>
        public uint HeaderField4;

        /// <summary>
        /// uint
        /// </summary>
        public uint HeaderField5;

        /// <summary>
        /// Offset of the layer table
        /// </summary>
        public uint LayerTableOffset;

        /// <summary>
        /// uint
        /// </summary>
        public uint HeaderField7;

        /// <summary>
        /// Offset behind the layer table
        /// </summary>
        public uint LayerDataOffset;

        /// <summary>
        /// Twelve-character settings tag, written right after LayerDataOffset.
        /// </summary>
        public char[] SettingsTag;

        /// <summary>
        /// The writing constructor leaves this at zero, and BeginWrite keeps the value read from
        /// the file.
        /// </summary>
        public uint SettingsSize;

        /// <summary>
        /// float
        /// </summary>
        private float xyPixelSize;

        /// <summary>
        /// float
        /// </summary>
        private float zThickness;

        /// <summary>
        /// float
        /// </summary>
        private float exposureTime;

        /// <summary>
        /// float
        /// </summary>
        private float offTime;

        /// <summary>
        /// float
        /// </summary>
        private float bottomExposureTime;

        /// <summary>
        /// float
        /// </summary>
        private float bottomLayers;

        /// <summary>
        /// float
        /// </summary>
        private float zUpHeight;

        /// <summary>
        /// float
        /// </summary>
        private float zUpSpeed;

        /// <summary>
        /// float
        /// </summary>
        private float zDownSpeed;

        /// <summary>
        /// float
        /// </summary>
        private float volume;

        /// <summary>
        /// int
        /// </summary>
        private int antiAliasingLevel;

        /// <summary>
        /// int
        /// </summary>
        private int resX;

        /// <summary>
        /// int
        /// </summary>
        private int resY;

        /// <summary>
        /// float
        /// </summary>
        private float weight;

        /// <summary>
        /// float
        /// </summary>
        private float price;

        /// <summary>
        /// int
        /// </summary>
        private int resinType;

        /// <summary>
        /// bool
        /// </summary>
        private bool individualLayerParameters;

        /// <summary>
        /// uint
        /// </summary>
        public uint PreviewField1;

        /// <summary>
        /// uint
        /// </summary>
        public uint PreviewField2;

        /// <summary>
        /// uint
        /// </summary>
        public uint PreviewField3;

        /// <summary>
        /// Twelve-character preview tag, followed by PreviewSize, PreviewWidth, PreviewMark and
        /// PreviewHeight.
        /// </summary>
        public char[] PreviewTag;

        /// <summary>
        /// uint
        /// </summary>
        public uint PreviewSize;

        /// <summary>
        /// int
        /// </summary>
        public int PreviewWidth;

        /// <summary>
        /// Four characters that sit between PreviewWidth and PreviewHeight in both write and read
        /// order.
        /// </summary>
        public char[] PreviewMark;

        /// <summary>
        /// int
        /// </summary>
        public int PreviewHeight;

        /// <summary>
        /// Bytes between the preview header and the layer table. When writing, their length, not
        /// PreviewWidth or PreviewHeight, decides LayerTableOffset. BeginWrite reads exactly width
        /// × height × 2 bytes.
        /// </summary>
        public byte[] PreviewData;

        /// <summary>
        /// Twelve-character tag at LayerTableOffset, followed by LayerTableSize and LayersCount.
        /// </summary>
        public char[] LayerTableTag;

        /// <summary>
        /// uint
        /// </summary>
        public uint LayerTableSize;

        /// <summary>
        /// uint
        /// </summary>
        private uint layersCount;

        /// <summary>
        /// uint
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("Version")]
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
        /// <summary>
        /// float
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("xyPixel")]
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
        /// <summary>
        /// float
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("ZThickness")]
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
        /// float
        /// </summary>
        [LocalizedCategory("Exposure")]
        [SettingKey("ExposureTime")]
        public float ExposureTime
        {
            // The exposure and movement properties carry no ReadOnly attribute, unlike the other
            // header properties. Editors that honour ReadOnlyAttribute therefore let them be
            // changed, and WriteHeader writes whatever value they hold.
            get
            {
                return this.exposureTime;
            }
            set
            {
                this.exposureTime = value;
            }
        }
        /// <summary>
        /// float
        /// </summary>
        [LocalizedCategory("Exposure")]
        [SettingKey("OffTime")]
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
        /// <summary>
        /// float
        /// </summary>
        [LocalizedCategory("Exposure")]
        [SettingKey("BottomExposureTime")]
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
        /// <summary>
        /// float
        /// </summary>
        [LocalizedCategory("Exposure")]
        [SettingKey("BottomLayers")]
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
        /// <summary>
        /// float
        /// </summary>
        [LocalizedCategory("Movement")]
        [SettingKey("ZUpHeight")]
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
        /// <summary>
        /// float
        /// </summary>
        [LocalizedCategory("Movement")]
        [SettingKey("ZUpSpeed")]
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
        /// <summary>
        /// float
        /// </summary>
        [LocalizedCategory("Movement")]
        [SettingKey("ZDownSpeed")]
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
        /// <summary>
        /// float
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("Volume")]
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
        /// <summary>
        /// int
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("antiAliasingLevel")]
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
        /// <summary>
        /// int
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("ResX")]
        public int ResX
        {
            get
            {
                return this.resX;
            }
            set
            {
                this.resX = value;
            }
        }
        /// <summary>
        /// int
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("ResY")]
        public int ResY
        {
            get
            {
                return this.resY;
            }
            set
            {
                this.resY = value;
            }
        }
        /// <summary>
        /// float
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("Weighyt")]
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
        /// <summary>
        /// float
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("Price")]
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
        /// <summary>
        /// int
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("ResinType")]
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
        /// <summary>
        /// bool
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("IndividualLayerParameters")]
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
        /// <summary>
        /// uint
        /// </summary>
        [ReadOnly(true)]
        [LocalizedCategory("OtherFileProperties")]
        [SettingKey("LayersCount")]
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


        /// <summary>
        /// Converts the given layers to bitmap slices.
        /// </summary>
        /// <param name="layers"></param>
        public override void ConvertLayers(List<Layer> layers)
        {
            // Each layer becomes a BitmapSlice numbered from the current Slices.Count, so calling
            // this on a list that already holds slices continues the numbering. Position,
            // thickness and exposure come from the layer, while the header's ZUpHeight and
            // ZDownSpeed are passed for every slice.
            foreach (Layer layer in layers)
            {
                BitmapSlice slice = new BitmapSlice(Slices.Count, layer.PositionZMm, layer.ThicknessMm, layer.ExposureTimeSeconds, ZUpHeight, ZDownSpeed);
                slice.AssignItems(layer.GetItems());
                Slices.Add((Layer)slice);
            }
        }

        /// <summary>
        /// Only passes the path to the base class; no header field is set here.
        /// </summary>
        public SlicerFileHeader(string file) : base(file)
        {
        }

        /// <summary>
        /// A new job: the Anycubic container of PWS and of the PW0 / PWMX / PM3 ... family (the
        /// other copy is ResinFile). The extension follows the machine's format, as
        /// DataOptions.CreateFromFile lists them. The last value is the model volume in mm3. The
        /// section texts are not given by the code and stay zero-filled at their lengths.
        /// </summary>
        public SlicerFileHeader(string file, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, SKBitmap preview, int layerCount, float volumeMm3)
            : base(machine, profile, file)
        {
            // The extension is chosen from the machine's slice format before the name and
            // extension are taken from the resulting Path.
            SetPath(file, GetExtensionFor(machine.SliceFormatId));
            FileName = System.IO.Path.GetFileName(Path);
            FileExtension = System.IO.Path.GetExtension(Path);
            Signature = new char[12];
            SettingsTag = new char[12];
            PreviewTag = new char[12];
            PreviewMark = new char[4];
            LayerTableTag = new char[12];
            // Version 1 is written for every new file. Header and preview fields not assigned in
            // this constructor stay zero.
            Version = 1;
            ResX = machine.PixelsX;
            ResY = machine.PixelsY;
            // Pixel size in µm: the reader takes resolution x pixel size / 1000 as the build size.
            XyPixelSize = machine.PixelsX > 0 ? machine.SizeX / machine.PixelsX * 1000f : 0f;
            // Profile times and layer thickness are divided by 1000, so a LayerThickness of 50
            // becomes 0.05 and an ExposureTime of 2500 becomes 2.5.
            ZThickness = profile.LayerThickness / 1000f;
            ExposureTime = profile.ExposureTime / 1000f;
            OffTime = profile.ExposureOffTimeBetweenLayers / 1000f;
            BottomExposureTime = profile.ExposureTimeBottom / 1000f;
            // The bottom layer count is kept as a float because the header writes it as a
            // four-byte single.
            BottomLayers = profile.ExposureNrOfBottomLayers;
            ZUpHeight = profile.ZLiftDistance;
            ZUpSpeed = profile.ZLiftSpeed;
            ZDownSpeed = profile.ZLiftSpeedRetract;
            // Volume holds volumeMm3 / 1000, that is cubic centimetres, and weight and price scale
            // from it. For example, 25000 mm³ with Density 1.1 and Cost 40 gives Volume 25, Weight
            // 27.5 and Price 1.
            Volume = volumeMm3 / 1000f;
            Weight = profile.Density * Volume;
            Price = profile.Cost / 1000f * Volume;
            // The anti-aliasing level is at least 1. A negative layer count becomes 0, so the uint
            // cast cannot wrap to a huge count.
            AntiAliasingLevel = Math.Max(1, FCore.pelleria.PrintProfile.GetAntiAliasingLevel(profile.AntiAliasing));
            LayersCount = (uint)Math.Max(0, layerCount);
            // The section after its tag: the count and one 32-byte record per layer.
            LayerTableSize = 4 + 32 * LayersCount;
            PreviewWidth = 224;
            PreviewHeight = 168;
            // When no preview is given, a blank buffer of 224 × 168 × 2 = 75264 bytes is kept, so
            // WriteHeader still writes a preview block of that size.
            PreviewData = new byte[PreviewWidth * PreviewHeight * 2];
            if (preview != null)
            {
                // One little-endian 5-5-5 word per pixel, as DecodeRle16RgbaLe reads it back.
                using (SKBitmap bitmap = BitmapHelpers.ResizeBitmap(preview, PreviewWidth, PreviewHeight))
                {
                    // The encoded data replaces the blank buffer, and its length can differ from
                    // 75264; WriteHeader derives the offsets from whatever length results. The
                    // resized bitmap is disposed once it has been encoded.
                    PreviewData = PixelRunCodec.EncodeRgb555Rle(BitmapHelpers.GetPixelBytes(bitmap, false), false, false);
                }
            }
        }

        private static string GetExtensionFor(SliceFormat format)
        {
            // Maps each listed slice format to its file extension. One member takes its extension
            // from a resource string, and any format not listed, including undefined enum values,
            // gives .pws.
            switch (format)
            {
                case SliceFormat.PW0: return ".pw0";
                case SliceFormat.PWMS: return ".pwms";
                case SliceFormat.PWMO: return ".pwmo";
                case SliceFormat.PMSQ: return ".pmsq";
                case SliceFormat.PWMA: return ".pwma";
                case SliceFormat.PWMB: return ".pwmb";
                case SliceFormat.PM3: return ".pm3";
                case SliceFormat.PM3M: return ".pm3m";
                case SliceFormat.PWU: return ".pwu";
                case SliceFormat.DL2P: return ".dl2p";
                case SliceFormat.PM3R: return ".pm3r";
                case SliceFormat.PMX2: return ".pmx2";
                case SliceFormat.PM3N: return ".pm3n";
                case SliceFormat.PM5: return ".pm5";
                case SliceFormat.PM5S: return ".pm5s";
                case SliceFormat.PX6S: return ".pwx";
                case SliceFormat.PWMX: return ".pwmx";
                case SliceFormat.M5SP: return ".m5sp";
                case SliceFormat.PW0_Anycubic: return ResourceStrings.GetString(1582517968);
                default: return ".pws";
            }
        }

        /// <summary>
        /// Writes the general file header to the specified stream.
        /// </summary>
        /// <param name="loStream">The stream to be written to.</param>
        protected override void WriteHeader(Stream loStream)
        {
            // 172 is the byte count written before PreviewData, with each char taking one byte. It
            // covers 12 signature chars, nine uints up to LayerDataOffset, the 12-char settings
            // tag and SettingsSize, ten floats, three ints, two floats, two ints and three uints.
            // It also covers the 12-char preview tag, size, width, the 4-char mark and height.
            // Adding a field above PreviewData changes this sum.
            LayerTableOffset = (uint)(172 + PreviewData.Length);
            // After the table tag (12 bytes) and its size field (4 bytes) come LayerTableSize
            // bytes. With no preview and 100 layers, LayerTableOffset is 75436 and LayerDataOffset
            // is 78656.
            LayerDataOffset = LayerTableOffset + 12u + 4u + LayerTableSize;

            // The writer is not disposed, so loStream stays open for whatever is written after
            // this header.
            BinaryWriter binaryWriter = new BinaryWriter(loStream);
            binaryWriter.Write(Signature);
            binaryWriter.Write(Version);
            binaryWriter.Write(HeaderField1);
            binaryWriter.Write(HeaderField2);
            binaryWriter.Write(HeaderField3);
            binaryWriter.Write(HeaderField4);
            binaryWriter.Write(HeaderField5);
            binaryWriter.Write(LayerTableOffset);
            binaryWriter.Write(HeaderField7);
            binaryWriter.Write(LayerDataOffset);
            binaryWriter.Write(SettingsTag);
            binaryWriter.Write(SettingsSize);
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
            binaryWriter.Write(ResX);
            binaryWriter.Write(ResY);
            binaryWriter.Write(Weight);
            binaryWriter.Write(Price);
            binaryWriter.Write(ResinType);
            // The flag is written as a four-byte 0 or 1.
            binaryWriter.Write(Convert.ToInt32(IndividualLayerParameters));
            binaryWriter.Write(PreviewField1);
            binaryWriter.Write(PreviewField2);
            binaryWriter.Write(PreviewField3);
            binaryWriter.Write(PreviewTag);
            binaryWriter.Write(PreviewSize);
            binaryWriter.Write(PreviewWidth);
            binaryWriter.Write(PreviewMark);
            binaryWriter.Write(PreviewHeight);
            binaryWriter.Write(PreviewData);
            binaryWriter.Write(LayerTableTag);
            binaryWriter.Write(LayerTableSize);
            // LayersCount is the first four bytes counted in LayerTableSize.
            binaryWriter.Write(LayersCount);
            // A zero-filled placeholder of one 32-byte record per layer, written straight to the
            // stream so the table has its full size.
            byte[] buffer = new byte[32 * (int)LayersCount];
            loStream.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// read the file
        /// </summary>
        /// <param name="loStream"></param>
        protected override void BeginWrite(Stream loStream)
        {
            // Reads the fields in exactly the order WriteHeader writes them, starting at the
            // current stream position.
            BinaryReader binaryReader = new BinaryReader(loStream);
            Signature = binaryReader.ReadChars(12);
            Version = binaryReader.ReadUInt32();
            HeaderField1 = binaryReader.ReadUInt32();
            HeaderField2 = binaryReader.ReadUInt32();
            HeaderField3 = binaryReader.ReadUInt32();
            HeaderField4 = binaryReader.ReadUInt32();
            HeaderField5 = binaryReader.ReadUInt32();
            LayerTableOffset = binaryReader.ReadUInt32();
            HeaderField7 = binaryReader.ReadUInt32();
            LayerDataOffset = binaryReader.ReadUInt32();
            SettingsTag = binaryReader.ReadChars(12);
            SettingsSize = binaryReader.ReadUInt32();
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
            ResX = binaryReader.ReadInt32();
            ResY = binaryReader.ReadInt32();
            Weight = binaryReader.ReadSingle();
            Price = binaryReader.ReadSingle();
            ResinType = binaryReader.ReadInt32();
            // Any nonzero value reads as true.
            IndividualLayerParameters = Convert.ToBoolean(binaryReader.ReadInt32());
            PreviewField1 = binaryReader.ReadUInt32();
            PreviewField2 = binaryReader.ReadUInt32();
            PreviewField3 = binaryReader.ReadUInt32();
            PreviewTag = binaryReader.ReadChars(12);
            PreviewSize = binaryReader.ReadUInt32();
            PreviewWidth = binaryReader.ReadInt32();
            PreviewMark = binaryReader.ReadChars(4);
            PreviewHeight = binaryReader.ReadInt32();
            // The product is taken as a long so that large width and height values cannot overflow
            // before the check; 224 × 168 gives 75264 bytes.
            long previewLength = (long)PreviewHeight * PreviewWidth * 2;
            // Negative dimensions, or a preview longer than the rest of the stream, throw
            // InvalidDataException before any bytes are read.
            if (PreviewWidth < 0 || PreviewHeight < 0 || previewLength > binaryReader.BaseStream.Length - binaryReader.BaseStream.Position)
            {
                throw new InvalidDataException("Invalid preview image size.");
            }
            PreviewData = binaryReader.ReadBytes((int)previewLength);
            // The raw block is decoded into a Bgra8888 bitmap of the stated size and added to the
            // preview list.
            SKBitmap item = BitmapHelpers.CreateBitmapFromBytes(PixelRunCodec.DecodeRle16RgbaLe(PreviewWidth, PreviewHeight, PreviewData), PreviewWidth, PreviewHeight, SKColorType.Bgra8888);
            GetPreviewList().Add(item);
            // Seeks to the stored offset rather than relying on where the preview ended, which
            // needs a seekable stream. Afterwards the position is just past LayersCount.
            binaryReader.BaseStream.Position = LayerTableOffset;
            LayerTableTag = binaryReader.ReadChars(12);
            LayerTableSize = binaryReader.ReadUInt32();
            LayersCount = binaryReader.ReadUInt32();
            // The count has to fit an int because it is cast for SetupPrintVolume.
            if (LayersCount > int.MaxValue)
            {
                throw new InvalidDataException("Invalid layer count.");
            }
            // Build size is resolution × pixel size / 1000, so 2560 pixels at 50 give 128.
            SetupPrintVolume(ResX * XyPixelSize / 1000f, ResY * XyPixelSize / 1000f, ResX, ResY, (int)LayersCount);
        }

        /// <summary>
        /// Creates a single Layer
        /// </summary>
        /// <param name="loStream"></param>
        /// <param name="loLayer"></param>
        protected override void WriteItem(Stream loStream, int loLayer)
        {
            // The centre height is (index + 0.5) × ZThickness, so layer 3 at 0.05 sits at 0.175.
            // Zero is passed for the last three constructor values.
            BitmapSlice slice = new BitmapSlice(loLayer, 0.5f * ZThickness + loLayer * ZThickness, ZThickness, 0f, 0f, 0f);
            // ReadRecord gets the stream as positioned by the caller and this header as context.
            // The slice is appended to Slices in call order.
            slice.ReadRecord(loStream, this);
            Slices.Add((Layer)slice);
        }
    }
