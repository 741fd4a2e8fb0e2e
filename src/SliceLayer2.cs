/*
 * Stores one monochrome layer as run-length bytes. ReadRecord and Deserialize move the same
 * record: five uint values, a size field, a tag and the run bytes. EncodePixels turns a 0/255
 * pixel buffer into runs using the context's image size. ProcessBytes expands the runs back to one
 * byte per pixel, and both codecs pass each byte through ReverseBits.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SkiaSharp;

    /// <summary>
    /// Layer whose image is stored run-length encoded.
    /// </summary>
    internal sealed class SliceLayer2 : RasterLayer
    {
        /// <summary>
        /// uint
        /// </summary>
        public uint field1;

        /// <summary>
        /// uint
        /// </summary>
        public uint field2;

        /// <summary>
        /// uint
        /// </summary>
        public uint field3;

        /// <summary>
        /// uint
        /// </summary>
        public uint resolutionX;

        /// <summary>
        /// uint
        /// </summary>
        public uint resolutionY;

        /// <summary>
        /// uint
        /// </summary>
        public uint dataSize;

        /// <summary>
        /// int
        /// </summary>
        public int layerTag = 5244320;

        public SliceLayer2(int index, float positionZ, float thickness)
            : base(index, positionZ, thickness, null)
        {
        }


        public override void ReadRecord(Stream stream0, ElementContext context)
        {
            // The discarded cast only checks the context type: a context of any other type throws
            // InvalidCastException.
            _ = (LayerFileFormat)(object)context;
            BinaryReader binaryReader = new BinaryReader(stream0);
            this.field1 = BinaryHelper.ReadUInt32(binaryReader);
            this.field2 = BinaryHelper.ReadUInt32(binaryReader);
            this.field3 = BinaryHelper.ReadUInt32(binaryReader);
            this.resolutionX = BinaryHelper.ReadUInt32(binaryReader);
            this.resolutionY = BinaryHelper.ReadUInt32(binaryReader);
            // The size field counts the bits of the tag plus the image bytes. Dividing by 8 and
            // taking off 4 leaves the image length, so 832 gives 100 bytes. A field below 32 gives
            // a negative count, which ReadBytes rejects.
            int num = (int)(BinaryHelper.ReadUInt32(binaryReader) / 8u) - 4;
            this.layerTag = binaryReader.ReadInt32();
            this.SetImageData(binaryReader.ReadBytes(num));
            this.dataSize = (uint)((this.GetImageData().Length + 4) * 8);
        }

        public override void Deserialize(Stream stream0, ElementContext context)
        {
            _ = (LayerFileFormat)(object)context;
            BinaryWriter binaryWriter = new BinaryWriter(stream0);
            // Writes in the order ReadRecord reads, so dataSize has to keep matching the current
            // image length.
            BinaryHelper.WriteUInt32(binaryWriter, this.field1);
            BinaryHelper.WriteUInt32(binaryWriter, this.field2);
            BinaryHelper.WriteUInt32(binaryWriter, this.field3);
            BinaryHelper.WriteUInt32(binaryWriter, this.resolutionX);
            BinaryHelper.WriteUInt32(binaryWriter, this.resolutionY);
            BinaryHelper.WriteUInt32(binaryWriter, this.dataSize);
            binaryWriter.Write(this.layerTag);
            binaryWriter.Write(this.GetImageData());
        }

        public override byte[] ProcessBytes(ElementContext context,
            byte[] lastEncodedLayer = null)
        {

            _ = (LayerFileFormat)(object)context;

            // lastEncodedLayer is not used. The result has resolutionX × resolutionY bytes, each 0
            // or 255.
            byte[] loOutput = DecodeRle(this.GetImageData(), (int)this.resolutionX
                 , (int)this.resolutionY);
            return loOutput;
        }


        public override void EncodePixels(byte[] input, ElementContext context)
        {
            LayerFileFormat loLayer = (LayerFileFormat)(object)context;
            // Resolution comes from the context's image size, and input is read as one byte per
            // pixel in that layout.
            this.resolutionY = (uint)loLayer.GetImageSize().Height;
            this.resolutionX = (uint)loLayer.GetImageSize().Width;
            this.SetImageData(EncodeRle(input));
            this.dataSize = (uint)((this.GetImageData().Length + 4) * 8);

        }

        private static byte[] DecodeRle(byte[] input, int pixelCountX, int PixelCountY)
        {
            byte[] output = new byte[pixelCountX * PixelCountY];
            int num = 0;
            foreach (byte b in input)
            {
                byte loData = ReverseBits(b);
                // After reversal, the low seven bits plus one give the run length (1 to 128) and
                // the top bit marks set pixels. A stored 0x05 becomes 0xA0, a run of 33 pixels of
                // 255. Unset runs only advance, and runs past the end are clipped.
                int num2 = (loData & 127) + 1;
                bool flag = (loData & 128) == 128;
                for (int num3 = num; num3 < num + num2 && num3 < output.Length; num3++)
                {
                    if (flag)
                        output[num3] = byte.MaxValue;
                }

                num += num2;
                if (num >= output.Length)
                    break;
            }
            return output;
        }

        private static byte[] EncodeRle(byte[] input)
        {
            List<byte> list = new List<byte>();
            for (int i = 0; i < input.Length; i++)
            {
                byte b = 0;
                // Only exactly 255 encodes as set, and any other value encodes as unset. A run
                // still ends wherever the raw value changes.
                if (input[i] == byte.MaxValue)
                    b = 128;
                bool flag = true;
                int j = 1;
                // A run grows to at most 128, so j - 1 fits the seven length bits. 200 bytes of
                // 255 give 0xFF, then 0x80|71, which is stored reversed as 0xE3.
                while (flag && i < input.Length - 1 && j < 128)
                {
                    if (input[i] == input[i + 1])
                    {
                        j++;
                        i++;
                    }
                    else
                        flag = false;
                }
                b = (byte)(j - 1 & 127 | b);
                list.Add(ReverseBits(b));
            }

            return list.ToArray();
        }

        private static byte ReverseBits(int value)
        {
            int result = 0;
            // Bit n moves to bit 7 - n, so 0xC7 becomes 0xE3. Only the low eight bits of value are
            // looked at.
            for (int bit = 8; bit > 0; bit--)
            {
                if ((value & 1 << bit - 1) == 1 << bit - 1)
                {
                    result |= 1 << 8 - bit;
                }
            }
            return (byte)result;
        }
    }
