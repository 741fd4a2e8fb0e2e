/*
 * Holds one layer of a CtbFile and moves it between memory and the file's binary layout. A layer
 * has two parts: an entry in a table at LayerDefinitionAddress indexed by LayerNo, and a data
 * block with an 11-float header followed by the encoded image. ReadData and WriteData jump to the
 * table entry, then return to the stream's current position for the block. EncodeLayer run-length
 * encodes a one-byte-per-pixel image, DecodeRleImage expands it again, and both apply CryptData
 * when the file's EncryptionKey is nonzero.
 */
using SkiaSharp;
using System.IO;

internal sealed class PrintLayer : LayerWriter
{
    #region Variables
    /// <summary>
    /// Fields from here to reserved4 are the table entry's ten 4-byte values, in the order ReadData
    /// and WriteData use.
    /// </summary>
    private float positionZ;
    private float exposureTime;
    private float lightOffDelay;
    private uint dataAddress;
    private uint dataSize;
    private uint reserved1;
    private uint reserved2;
    private uint tableSize;
    private uint reserved3;
    private uint reserved4;

    /// <summary>
    /// Fields from here to lightPwm are the header at the start of the data block: eleven 4-byte
    /// floats, 44 bytes, which is why 44 appears in the size arithmetic below.
    /// </summary>
    private float liftHeight;
    private float liftSpeed;
    private float liftHeight2;
    private float liftSpeed2;
    private float retractSpeed;
    private float retractHeight2;
    private float retractSpeed2;
    private float restTimeBeforeLift;
    private float restTimeAfterLift;
    private float layerOffTime;
    private float lightPwm = 255f;
    #endregion

    /// <summary>
    /// Leaves every field at zero except lightPwm, which starts at 255; ReadData later fills them
    /// from the file.
    /// </summary>
    public PrintLayer(int layerIndex, float height, float thickness) : base(layerIndex, height, thickness, null)
    {
    }

    /// <summary>
    /// Builds a layer for writing, taking bottom-layer settings when layerIndex is below
    /// ExposureNrOfBottomLayers, so with 5 bottom layers indices 0 to 4 use the Bottom values.
    /// DataAddress and DataSize stay zero until WriteData knows the block position and encoded
    /// length.
    /// </summary>
    public PrintLayer(int layerIndex, float height, float thickness, uint tableLength, float exposure, FCore.pelleria.PrintProfile profile) : base(layerIndex, height, thickness, null)
    {
        SetPositionZ(TopZ);
        SetExposureTime(exposure);
        // Profile times are divided by 1000 before storing, so 500 becomes 0.5.
        SetLightOffDelay(profile.ExposureOffTimeBetweenLayers / 1000f);
        SetReserved1(0u);
        SetReserved2(0u);
        SetTableSize(tableLength);
        // Without two-stage lifting only lift height, lift speed and retract speed are set; the
        // second-stage fields, both rest times and layerOffTime stay zero.
        if (!profile.TwoStageLifting)
        {
            if (layerIndex < profile.ExposureNrOfBottomLayers)
            {
                SetLiftHeight(profile.ZLiftDistanceBottom);
                SetLiftSpeed(profile.ZLiftSpeedBottom);
                SetRetractSpeed(profile.ZLiftSpeedRetractBottom);
            }
            else
            {
                SetLiftHeight(profile.ZLiftDistance);
                SetLiftSpeed(profile.ZLiftSpeed);
                SetRetractSpeed(profile.ZLiftSpeedRetract);
            }
        }
        else if (layerIndex < profile.ExposureNrOfBottomLayers)
        {
            SetLiftHeight(profile.ZLiftDistanceBottom);
            SetLiftHeight2(profile.ZLiftDistanceFastBottom);
            SetLiftSpeed(profile.ZLiftSpeedBottom);
            SetLiftSpeed2(profile.ZLiftSpeedFastBottom);
            SetRetractSpeed(profile.ZLiftSpeedRetractBottom);
            SetRetractHeight2(profile.ZLiftDistanceRetractFastBottom);
            SetRetractSpeed2(profile.ZLiftSpeedRetractFastBottom);
            SetRestTimeBeforeLift(profile.RestTimeBeforeLiftBottom / 1000f);
            SetRestTimeAfterLift(profile.RestTimeAfterLiftBottom / 1000f);
            SetLayerOffTime(profile.ExposureOffTimeBetweenLayersBottom / 1000f);
        }
        else
        {
            SetLiftHeight(profile.ZLiftDistance);
            SetLiftHeight2(profile.ZLiftDistanceFast);
            SetLiftSpeed(profile.ZLiftSpeed);
            SetLiftSpeed2(profile.ZLiftSpeedFast);
            SetRetractSpeed(profile.ZLiftSpeedRetract);
            SetRetractHeight2(profile.ZLiftDistanceRetractFast);
            SetRetractSpeed2(profile.ZLiftSpeedRetractFast);
            SetRestTimeBeforeLift(profile.RestTimeBeforeLift / 1000f);
            SetRestTimeAfterLift(profile.RestTimeAfterLift / 1000f);
            SetLayerOffTime(profile.ExposureOffTimeBetweenLayers / 1000f);
        }
        SetLightPwm(255f);
    }

    private float GetPositionZ()
    {
        return positionZ;
    }
    private void SetPositionZ(float value)
    {
        positionZ = value;
    }
    private float GetExposureTime()
    {
        return exposureTime;
    }
    private void SetExposureTime(float value)
    {
        exposureTime = value;
    }
    private float GetLightOffDelay()
    {
        return lightOffDelay;
    }
    private void SetLightOffDelay(float value)
    {
        lightOffDelay = value;
    }
    private uint GetDataAddress()
    {
        return dataAddress;
    }
    private void SetDataAddress(uint value)
    {
        dataAddress = value;
    }
    private uint GetDataSize()
    {
        return dataSize;
    }
    private void SetDataSize(uint value)
    {
        dataSize = value;
    }
    private uint GetReserved1()
    {
        return reserved1;
    }
    private void SetReserved1(uint value)
    {
        reserved1 = value;
    }
    private uint GetReserved2()
    {
        return reserved2;
    }
    private void SetReserved2(uint value)
    {
        reserved2 = value;
    }
    private uint GetTableSize()
    {
        return tableSize;
    }
    private void SetTableSize(uint value)
    {
        tableSize = value;
    }
    private uint GetReserved3()
    {
        return reserved3;
    }
    private void SetReserved3(uint value)
    {
        reserved3 = value;
    }
    private uint GetReserved4()
    {
        return reserved4;
    }
    private void SetReserved4(uint value)
    {
        reserved4 = value;
    }
    private float GetLiftHeight()
    {
        return liftHeight;
    }
    private void SetLiftHeight(float value)
    {
        liftHeight = value;
    }
    private float GetLiftSpeed()
    {
        return liftSpeed;
    }
    private void SetLiftSpeed(float value)
    {
        liftSpeed = value;
    }
    private float GetLiftHeight2()
    {
        return liftHeight2;
    }
    private void SetLiftHeight2(float value)
    {
        liftHeight2 = value;
    }
    private float GetLiftSpeed2()
    {
        return liftSpeed2;
    }
    private void SetLiftSpeed2(float value)
    {
        liftSpeed2 = value;
    }
    private float GetRetractSpeed()
    {
        return retractSpeed;
    }
    private void SetRetractSpeed(float value)
    {
        retractSpeed = value;
    }
    private float GetRetractHeight2()
    {
        return retractHeight2;
    }
    private void SetRetractHeight2(float value)
    {
        retractHeight2 = value;
    }
    private float GetRetractSpeed2()
    {
        return retractSpeed2;
    }
    private void SetRetractSpeed2(float value)
    {
        retractSpeed2 = value;
    }
    private float GetRestTimeBeforeLift()
    {
        return restTimeBeforeLift;
    }
    private void SetRestTimeBeforeLift(float value)
    {
        restTimeBeforeLift = value;
    }
    private float GetRestTimeAfterLift()
    {
        return restTimeAfterLift;
    }
    private void SetRestTimeAfterLift(float value)
    {
        restTimeAfterLift = value;
    }
    private float GetLayerOffTime()
    {
        return layerOffTime;
    }
    private void SetLayerOffTime(float value)
    {
        layerOffTime = value;
    }
    private float GetLightPwm()
    {
        return lightPwm;
    }
    private void SetLightPwm(float value)
    {
        lightPwm = value;
    }

    /// <summary>
    /// Reads the table entry at LayerDefinitionAddress + LayerNo * 40, then reads the header and
    /// image from the position the stream held on entry, not from the DataAddress just read, so the
    /// caller must place the stream at the block start first.
    /// </summary>
    public override void ReadData(Stream stream, SliceBase slice)
    {
        CtbFile file = (CtbFile)slice;
        BinaryReader reader = new BinaryReader(stream);
        long position = stream.Position;
        // Each table entry is 40 bytes, so LayerNo 3 starts 120 bytes after LayerDefinitionAddress.
        stream.Position = file.LayerDefinitionAddress + LayerNo * 40;
        SetPositionZ(reader.ReadSingle());
        SetExposureTime(reader.ReadSingle());
        SetLightOffDelay(reader.ReadSingle());
        SetDataAddress(reader.ReadUInt32());
        SetDataSize(reader.ReadUInt32());
        SetReserved1(reader.ReadUInt32());
        SetReserved2(reader.ReadUInt32());
        SetTableSize(reader.ReadUInt32());
        SetReserved3(reader.ReadUInt32());
        SetReserved4(reader.ReadUInt32());
        // Back to the saved block start for the header.
        stream.Position = position;
        SetLiftHeight(reader.ReadSingle());
        SetLiftSpeed(reader.ReadSingle());
        SetLiftHeight2(reader.ReadSingle());
        SetLiftSpeed2(reader.ReadSingle());
        SetRetractSpeed(reader.ReadSingle());
        SetRetractHeight2(reader.ReadSingle());
        SetRetractSpeed2(reader.ReadSingle());
        SetRestTimeBeforeLift(reader.ReadSingle());
        SetRestTimeAfterLift(reader.ReadSingle());
        SetLayerOffTime(reader.ReadSingle());
        SetLightPwm(reader.ReadSingle());
        // DataSize counts the 44-byte header as well as the image, so a DataSize of 1044 leaves
        // 1000 image bytes.
        long imageLength = (long)GetDataSize() - 44;
        // A DataSize under 44 or one reaching past the end of the stream is rejected, so neither a
        // negative length nor more bytes than remain reach ReadBytes.
        if (imageLength < 0 || imageLength > stream.Length - stream.Position)
        {
            throw new InvalidDataException("Layer data size is out of range.");
        }
        // The bytes are kept as stored, still encrypted when the file has a key; DecodeRleImage
        // decrypts them when it needs them.
        SetEncodedData(reader.ReadBytes((int)imageLength));
    }
    /// <summary>
    /// Writes the block at the current stream position and records that position as DataAddress;
    /// the stream ends just past the block, so consecutive calls lay blocks end to end.
    /// </summary>
    public override void WriteData(Stream stream, SliceBase slice)
    {
        CtbFile file = (CtbFile)slice;
        BinaryWriter writer = new BinaryWriter(stream);
        // DataSize and DataAddress must be set before the table entry is written, because the
        // entry records where this block starts and how long it is. GetEncodedData() must already hold the
        // final encoded bytes.
        int size = GetEncodedData().Length + 44;
        SetDataSize((uint)size);
        uint address = (uint)stream.Position;
        SetDataAddress(address);
        long position = stream.Position;
        // The table slot may lie before or after the block, so the block position was saved first
        // and is restored after the entry is written.
        stream.Position = file.LayerDefinitionAddress + LayerNo * 40;
        writer.Write(GetPositionZ());
        writer.Write(GetExposureTime());
        writer.Write(GetLightOffDelay());
        writer.Write(GetDataAddress());
        writer.Write(GetDataSize());
        writer.Write(GetReserved1());
        writer.Write(GetReserved2());
        writer.Write(GetTableSize());
        writer.Write(GetReserved3());
        writer.Write(GetReserved4());
        stream.Position = position;
        writer.Write(GetLiftHeight());
        writer.Write(GetLiftSpeed());
        writer.Write(GetLiftHeight2());
        writer.Write(GetLiftSpeed2());
        writer.Write(GetRetractSpeed());
        writer.Write(GetRetractHeight2());
        writer.Write(GetRetractSpeed2());
        writer.Write(GetRestTimeBeforeLift());
        writer.Write(GetRestTimeAfterLift());
        writer.Write(GetLayerOffTime());
        writer.Write(GetLightPwm());
        writer.Write(GetEncodedData());
    }
    /// <summary>
    /// Expands this layer's run-length bytes into a ResolutionX * ResolutionY image, one byte per
    /// pixel, starting all zero.
    /// </summary>
    public override byte[] DecodeRleImage(SliceBase slice, byte[] buffer = null)
    {
        CtbFile file = (CtbFile)slice;
        byte[] image = new byte[file.ResolutionX * file.ResolutionY];

        // CryptData XORs in place, so this turns the stored bytes into plain run-length data for
        // the loop below.
        if (file.EncryptionKey > 0)
        {
            CryptData(file.EncryptionKey, (uint)LayerNo, GetEncodedData());
        }

        int pixel = 0;

        for (int i = 0; i < GetEncodedData().Length; i++)
        {
            byte value = GetEncodedData()[i];
            // A byte with the top bit clear is one pixel; with it set, the low seven bits are the
            // value and one to four following bytes give the run length.
            int length = 1;
            if ((value & 128) == 128)
            {
                // the MSB marks that a run length follows; strip it from the value
                value = (byte)(value & 127);
                // read next byte
                ++i;
                // A run marker at the very end has no length byte, so decoding stops and the
                // remaining pixels stay zero.
                if (i >= GetEncodedData().Length)
                    break;
                byte lengthByte = GetEncodedData()[i];
                if ((lengthByte & 128) == 0)
                {
                    // 0xxxxxxx is just a single byte, where 0x1111111 is length (max 127)
                    length = lengthByte;
                }
                else if ((lengthByte & 192) == 128)
                {
                    // 10xxxxxx means, that we encode the length as two bytes integer
                    if (i + 1 >= GetEncodedData().Length)
                        break;
                    // For the bytes 0x80 0xC8 the length is (0 << 8) + 200 = 200.
                    length = ((lengthByte & 63) << 8) + GetEncodedData()[i + 1];
                    ++i;
                }
                else if ((lengthByte & 224) == 192)
                {
                    // 110xxxxx means, that we encode the length as 3 bytes integer
                    if (i + 2 >= GetEncodedData().Length)
                        break;
                    length = ((lengthByte & 31) << 16) + (GetEncodedData()[i + 1] << 8) + GetEncodedData()[i + 2];
                    i = i + 2;
                }
                else if ((lengthByte & 240) == 224)
                {
                    // 1110xxxx means, that we encode the length as 4 bytes integer
                    if (i + 3 >= GetEncodedData().Length)
                        break;
                    length = ((lengthByte & 15) << 24) + (GetEncodedData()[i + 1] << 16) + (GetEncodedData()[i + 2] << 8) + GetEncodedData()[i + 3];
                    i = i + 3;
                }
            }

            // Widens the 7-bit value back to 8 bits: 127 becomes 255 and 64 becomes 129, while 0
            // stays 0.
            if (value != 0)
                value = (byte)((value << 1) | 1);
            // non-zero values get their last bit set to 1
            if (length > image.Length - pixel)
                length = image.Length - pixel;
            // After the clip above, a run never passes the end of image; a zero value only
            // advances pixel because the array already holds zeros.
            if (length > 0)
            {
                if (value == 0)
                {
                    // skip this empty area
                    pixel += length;
                }
                else
                {
                    for (; length > 0; length--)
                    {
                        image[pixel] = value;
                        pixel++;
                    }
                }
            }
        }
        if (file.EncryptionKey > 0)
        {
            // The stored bytes are scrambled again so the layer keeps its stored form.
            CryptData(file.EncryptionKey, (uint)LayerNo, GetEncodedData());
        }
        return image;
    }
    /// <summary>
    /// XORs data in place with a keystream built from key and layerIndex, so a second call with the
    /// same arguments restores the input. Each 32-bit value of current gives four bytes, lowest
    /// first, before keyStep is added, so data bytes 0 to 3 use current and byte 4 uses current +
    /// keyStep. The uint products and sums wrap modulo 2^32 in the default unchecked context.
    /// </summary>
    private void CryptData(uint key, uint layerIndex, byte[] data)
    {
        // A zero key leaves data untouched; every caller here also tests for a positive key first.
        if (key == 0)
        {
            return;
        }
        uint keyStep = key * 763612588u + 3634902051u;
        uint layerSeed = layerIndex * 504705229u + 3963439053u;
        uint current = layerSeed * keyStep;
        int byteIndex = 0;
        for (int y = 0; y < data.Length; y++)
        {
            // byteIndex 0 to 3 picks shifts of 0, 8, 16 and 24 bits.
            byte keyByte = (byte)(current >> (8 * byteIndex));
            ++byteIndex;
            if ((byteIndex & 3) == 0)
            {
                current += keyStep;
                byteIndex = 0;
            }
            data[y] = (byte)(data[y] ^ keyByte); // xor
        }
    }
    /// <summary>
    /// Run-length encodes a one-byte-per-pixel image into the form DecodeRleImage reads, dropping
    /// each pixel's lowest bit, then encrypts the result when the file has a key and stores it as
    /// the layer's encoded data.
    /// </summary>
    public override void EncodeLayer(byte[] image, SliceBase slice)
    {
        CtbFile file = (CtbFile)slice;
        var run = new RleRun();
        var output = new System.Collections.Generic.List<byte>();
        run.Output = output;
        // With RunValue 127 and RunLength 0, the first pixel either extends this empty run, if its
        // value is 127, or causes a flush that writes nothing, since FlushRun skips zero-length
        // runs.
        run.RunValue = 0b1111111;
        run.RunLength = 0;
        int s;
        // For pixels 255, 255, 255, 0 the values are 127, 127, 127, 0, giving 0xFF 0x03 for the
        // run of three and 0x00 for the single zero.
        for (s = 0; s < image.Length; ++s)
        {
            byte value = (byte)(image[s] >> 1); // do not encode last bit
            if (value != run.RunValue)
            {
                FlushRun(ref run);
                run.RunValue = value;
                run.RunLength = 1;
                continue;
            }
            uint length = run.RunLength;
            run.RunLength = length + 1;
        }
        // The loop never closes the last run, so it is flushed here.
        FlushRun(ref run);
        byte[] data = run.Output.ToArray();
        if (file.EncryptionKey > 0)
        {
            CryptData(file.EncryptionKey, (uint)LayerNo, data);
        }
        SetEncodedData(data);
    }
    /// <summary>
    /// The run being gathered and the list that flushed bytes are appended to.
    /// </summary>
    private struct RleRun
    {
        public uint RunLength;
        public byte RunValue;
        public System.Collections.Generic.List<byte> Output;
    }
    /// <summary>
    /// Appends one run: a length of 1 becomes a single byte with the top bit clear; longer runs
    /// become the value with the top bit set, followed by the length in one to four bytes.
    /// </summary>
    private static void FlushRun(ref RleRun run)
    {
        if (run.RunLength == 0)
        {
            return;
        }

        if (run.RunLength > 1)
        {
            // Values are at most 127 after the shift in EncodeLayer, so the top bit is free to
            // mark a run.
            run.RunValue |= 0x80;
        }
        run.Output.Add(run.RunValue);
        if (run.RunLength <= 1)
        {
            return;
        }
        // Length forms: up to 127 in one byte; up to 0x3FFF as 10 plus 14 bits, so 300 becomes
        // 0x81 0x2C; up to 0x1FFFFF as 110 plus 21 bits; up to 0xFFFFFFF as 1110 plus 28 bits.
        if (run.RunLength <= 0x7F)
        {
            run.Output.Add((byte)run.RunLength);
        }
        else if (run.RunLength <= 0x3FFF)
        {
            run.Output.Add((byte)(0x80 | (run.RunLength >> 8)));
            run.Output.Add((byte)run.RunLength);
        }
        else if (run.RunLength <= 0x1FFFFF)
        {
            run.Output.Add((byte)(0xC0 | (run.RunLength >> 16)));
            run.Output.Add((byte)(run.RunLength >> 8));
            run.Output.Add((byte)run.RunLength);
        }
        else if (run.RunLength <= 0xFFFFFFF)
        {
            run.Output.Add((byte)(0xE0 | (run.RunLength >> 24)));
            run.Output.Add((byte)(run.RunLength >> 16));
            run.Output.Add((byte)(run.RunLength >> 8));
            run.Output.Add((byte)run.RunLength);
        }
    }
}
