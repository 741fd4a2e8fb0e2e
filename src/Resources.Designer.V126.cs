/// <summary>
/// Holds one layer of a GooFormat slice file: per-layer timing and motion settings plus a
/// run-length encoded image kept in the base class. The profile constructor fills the settings,
/// switching to bottom-layer values for early layers. Serialize and Deserialize write and read the
/// fields in one fixed big-endian order. EncodeImage and DecodeImage convert between the encoded
/// bytes and a pixel array of ResolutionX × ResolutionY bytes, one byte per pixel. EncodeImage also
/// sets the data length that Serialize writes, so a layer built from pixels needs it before
/// Serialize for the length field to match the data.
/// </summary>
internal sealed class RleLayer : LayerWriter {

    private ushort formatTag;

    private float zPosition;

    private float zOffset;

    private float exposureTime;

    private float layerOffTime;

    private float restTimeBeforeLift;

    private float restTimeAfterLift;

    private float exposureOffTime;

    private float zLiftDistance;

    private float zLiftSpeed;

    private float zLiftDistanceFast;

    private float zLiftSpeedFast;

    private float zRetractDistanceFast;

    private float zRetractSpeedFast;

    private float zRetractDistanceSlow;

    private float zRetractSpeed;

    private ushort pixelValue;

    private uint dataLength;

    /// <summary>
    /// Defaults to GooFormat.LineEnd(), as trailerBytes does, so a layer made with the short
    /// constructor still has both byte arrays to write.
    /// </summary>
    private byte[] headerBytes = GooFormat.LineEnd();

    private byte[] trailerBytes = GooFormat.LineEnd();

    /// <summary>
    /// Leaves every numeric setting at 0; Deserialize fills them from a stream.
    /// </summary>
    public RleLayer(int layerIndex, float position, float thickness) : base(layerIndex, position, thickness, null) {
    }

    /// <summary>
    /// Times from the profile are divided by 1000, so a profile value of 2500 is stored as 2.5. Z
    /// position and z offset both start from TopZ.
    /// </summary>
    public RleLayer(int layerIndex, float position, float thickness, int exposureMs, FCore.pelleria.PrintProfile profile) : base(layerIndex, position, thickness, null) {
        SetFormatTag(0);
        SetZPosition(TopZ);
        SetZOffset(TopZ);
        SetExposureTime(exposureMs / 1000f);
        SetRestTimeBeforeLift(profile.RestTimeBeforeLift / 1000f);
        SetRestTimeAfterLift(profile.RestTimeAfterLift / 1000f);
        // Exposure-off time and layer-off time are both taken from the same profile value, here
        // and in the bottom-layer branch.
        SetExposureOffTime(profile.ExposureOffTimeBetweenLayers / 1000f);
        SetLayerOffTime(profile.ExposureOffTimeBetweenLayers / 1000f);
        SetZLiftDistance(profile.ZLiftDistance);
        SetZLiftDistanceFast(profile.ZLiftDistanceFast);
        SetZRetractDistanceFast(profile.ZLiftDistanceRetractFast);
        SetZRetractDistanceSlow(profile.ZLiftDistanceRetractSlow);
        SetZLiftSpeed(profile.ZLiftSpeed);
        SetZLiftSpeedFast(profile.ZLiftSpeedFast);
        SetZRetractSpeedFast(profile.ZLiftSpeedRetractFast);
        SetZRetractSpeed(profile.ZLiftSpeedRetract);
        // Layers with an index below ExposureNrOfBottomLayers overwrite the motion, rest and
        // off-time values just set with the profile's Bottom values. For example, with 4 bottom
        // layers, indices 0 to 3 use them and index 4 keeps the normal ones. Exposure time is not
        // replaced here.
        if (layerIndex < profile.ExposureNrOfBottomLayers) {
            SetZLiftDistance(profile.ZLiftDistanceBottom);
            SetZLiftDistanceFast(profile.ZLiftDistanceFastBottom);
            SetZRetractDistanceFast(profile.ZLiftDistanceRetractFastBottom);
            SetZRetractDistanceSlow(profile.ZLiftDistanceRetractSlowBottom);
            SetZLiftSpeed(profile.ZLiftSpeedBottom);
            SetZLiftSpeedFast(profile.ZLiftSpeedFastBottom);
            SetZRetractSpeedFast(profile.ZLiftSpeedRetractFastBottom);
            SetZRetractSpeed(profile.ZLiftSpeedRetractBottom);
            SetRestTimeBeforeLift(profile.RestTimeBeforeLiftBottom / 1000f);
            SetRestTimeAfterLift(profile.RestTimeAfterLiftBottom / 1000f);
            SetExposureOffTime(profile.ExposureOffTimeBetweenLayersBottom / 1000f);
            SetLayerOffTime(profile.ExposureOffTimeBetweenLayersBottom / 1000f);
        }
        SetPixelValue(255);
        SetHeaderBytes(GooFormat.LineEnd());
        SetTrailerBytes(GooFormat.LineEnd());
    }

    /// <summary>
    /// Marker byte that EncodeImage writes first and DecodeImage requires at index 0; the checksum
    /// never includes it.
    /// </summary>
    private static byte RleMagic() {
        return 85;
    }


    public ushort GetFormatTag() {
        return formatTag;
    }


    public void SetFormatTag(ushort value) {
        formatTag = value;
    }


    public float GetZPosition() {
        return zPosition;
    }


    public void SetZPosition(float value) {
        zPosition = value;
    }


    public float GetZOffset() {
        return zOffset;
    }


    public void SetZOffset(float value) {
        zOffset = value;
    }


    public float GetExposureTime() {
        return exposureTime;
    }


    public void SetExposureTime(float value) {
        exposureTime = value;
    }


    public float GetLayerOffTime() {
        return layerOffTime;
    }


    public void SetLayerOffTime(float value) {
        layerOffTime = value;
    }


    public float GetRestTimeBeforeLift() {
        return restTimeBeforeLift;
    }


    public void SetRestTimeBeforeLift(float value) {
        restTimeBeforeLift = value;
    }


    public float GetRestTimeAfterLift() {
        return restTimeAfterLift;
    }


    public void SetRestTimeAfterLift(float value) {
        restTimeAfterLift = value;
    }


    public float GetExposureOffTime() {
        return exposureOffTime;
    }


    public void SetExposureOffTime(float value) {
        exposureOffTime = value;
    }


    public float GetZLiftDistance() {
        return zLiftDistance;
    }


    public void SetZLiftDistance(float value) {
        zLiftDistance = value;
    }


    public float GetZLiftSpeed() {
        return zLiftSpeed;
    }


    public void SetZLiftSpeed(float value) {
        zLiftSpeed = value;
    }


    public float GetZLiftDistanceFast() {
        return zLiftDistanceFast;
    }


    public void SetZLiftDistanceFast(float value) {
        zLiftDistanceFast = value;
    }


    public float GetZLiftSpeedFast() {
        return zLiftSpeedFast;
    }


    public void SetZLiftSpeedFast(float value) {
        zLiftSpeedFast = value;
    }


    public float GetZRetractDistanceFast() {
        return zRetractDistanceFast;
    }


    public void SetZRetractDistanceFast(float value) {
        zRetractDistanceFast = value;
    }


    public float GetZRetractSpeedFast() {
        return zRetractSpeedFast;
    }


    public void SetZRetractSpeedFast(float value) {
        zRetractSpeedFast = value;
    }


    public float GetZRetractDistanceSlow() {
        return zRetractDistanceSlow;
    }


    public void SetZRetractDistanceSlow(float value) {
        zRetractDistanceSlow = value;
    }


    public float GetZRetractSpeed() {
        return zRetractSpeed;
    }


    public void SetZRetractSpeed(float value) {
        zRetractSpeed = value;
    }


    public ushort GetPixelValue() {
        return pixelValue;
    }


    public void SetPixelValue(ushort value) {
        pixelValue = value;
    }


    public byte[] GetHeaderBytes() {
        return headerBytes;
    }


    public void SetHeaderBytes(byte[] value) {
        headerBytes = value;
    }


    public uint GetDataLength() {
        return dataLength;
    }


    public void SetDataLength(uint value) {
        dataLength = value;
    }


    public byte[] GetTrailerBytes() {
        return trailerBytes;
    }


    public void SetTrailerBytes(byte[] value) {
        trailerBytes = value;
    }


    /// <summary>
    /// Reads the fields in exactly the order Serialize writes them, each multi-byte number
    /// big-endian; a change to the order in one method must be made in the other.
    /// </summary>
    public override void Deserialize(System.IO.Stream stream, SliceBase format) {
        // The cast throws InvalidCastException if format is not a GooFormat, before anything is
        // read.
        _ = (GooFormat)format;
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        SetFormatTag(BinaryExtensions.ReadUInt16BigEndian(reader));
        SetZPosition(BinaryExtensions.ReadSingleBigEndian(reader));
        SetZOffset(BinaryExtensions.ReadSingleBigEndian(reader));
        SetExposureTime(BinaryExtensions.ReadSingleBigEndian(reader));
        SetLayerOffTime(BinaryExtensions.ReadSingleBigEndian(reader));
        SetRestTimeBeforeLift(BinaryExtensions.ReadSingleBigEndian(reader));
        SetRestTimeAfterLift(BinaryExtensions.ReadSingleBigEndian(reader));
        SetExposureOffTime(BinaryExtensions.ReadSingleBigEndian(reader));
        SetZLiftDistance(BinaryExtensions.ReadSingleBigEndian(reader));
        SetZLiftSpeed(BinaryExtensions.ReadSingleBigEndian(reader));
        SetZLiftDistanceFast(BinaryExtensions.ReadSingleBigEndian(reader));
        SetZLiftSpeedFast(BinaryExtensions.ReadSingleBigEndian(reader));
        SetZRetractDistanceFast(BinaryExtensions.ReadSingleBigEndian(reader));
        SetZRetractSpeedFast(BinaryExtensions.ReadSingleBigEndian(reader));
        SetZRetractDistanceSlow(BinaryExtensions.ReadSingleBigEndian(reader));
        SetZRetractSpeed(BinaryExtensions.ReadSingleBigEndian(reader));
        SetPixelValue(BinaryExtensions.ReadUInt16BigEndian(reader));
        // Two bytes between the pixel value and the data length are kept as read and written back
        // unchanged.
        SetHeaderBytes(reader.ReadBytes(2));
        SetDataLength(BinaryExtensions.ReadUInt32BigEndian(reader));
        // ReadBytes takes an int, so a length above int.MaxValue is rejected before the cast can
        // turn negative.
        if (GetDataLength() > int.MaxValue) {
            throw new System.IO.InvalidDataException("Layer data length is out of range.");
        }

        byte[] layerData = reader.ReadBytes((int)GetDataLength());
        // ReadBytes returns fewer bytes at the end of the stream instead of throwing, so a short
        // read is turned into an EndOfStreamException here.
        if (layerData.Length != GetDataLength()) {
            throw new System.IO.EndOfStreamException();
        }

        SetEncodedData(layerData);
        SetTrailerBytes(reader.ReadBytes(2));
    }


    /// <summary>
    /// Writes the stored DataLength, not the array's length; EncodeImage and Deserialize each set
    /// it together with the encoded data.
    /// </summary>
    public override void Serialize(System.IO.Stream stream, SliceBase format) {
        _ = (GooFormat)format;
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
        BinaryExtensions.WriteUInt16BigEndian(writer, GetFormatTag());
        BinaryExtensions.WriteSingleBigEndian(writer, GetZPosition());
        BinaryExtensions.WriteSingleBigEndian(writer, GetZOffset());
        BinaryExtensions.WriteSingleBigEndian(writer, GetExposureTime());
        BinaryExtensions.WriteSingleBigEndian(writer, GetLayerOffTime());
        BinaryExtensions.WriteSingleBigEndian(writer, GetRestTimeBeforeLift());
        BinaryExtensions.WriteSingleBigEndian(writer, GetRestTimeAfterLift());
        BinaryExtensions.WriteSingleBigEndian(writer, GetExposureOffTime());
        BinaryExtensions.WriteSingleBigEndian(writer, GetZLiftDistance());
        BinaryExtensions.WriteSingleBigEndian(writer, GetZLiftSpeed());
        BinaryExtensions.WriteSingleBigEndian(writer, GetZLiftDistanceFast());
        BinaryExtensions.WriteSingleBigEndian(writer, GetZLiftSpeedFast());
        BinaryExtensions.WriteSingleBigEndian(writer, GetZRetractDistanceFast());
        BinaryExtensions.WriteSingleBigEndian(writer, GetZRetractSpeedFast());
        BinaryExtensions.WriteSingleBigEndian(writer, GetZRetractDistanceSlow());
        BinaryExtensions.WriteSingleBigEndian(writer, GetZRetractSpeed());
        BinaryExtensions.WriteUInt16BigEndian(writer, GetPixelValue());
        writer.Write(GetHeaderBytes());
        BinaryExtensions.WriteUInt32BigEndian(writer, GetDataLength());
        writer.Write(GetEncodedData());
        writer.Write(GetTrailerBytes());
    }

    /// <summary>
    /// Adds every byte after the marker and before the last byte, letting the byte sum wrap, then
    /// inverts the bits. For example, bytes 84, 200 and 1 sum to 285, wrap to 29, and invert to
    /// 226.
    /// </summary>
    private byte ComputeChecksum(byte[] data) {
        int checksumIndex = data.Length - 1;
        byte sum = 0;
        for (int i = 1; i < checksumIndex; i++) {
            sum += data[i];
        }

        sum = (byte)~sum;
        return sum;
    }


    /// <summary>
    /// Walks the encoded bytes from index 1 to the one before the checksum. Each run starts with a
    /// header byte: its top two bits give the kind, the next two the length form, and the low four
    /// bits the low bits of the run length. The pixel array starts zeroed, so pixels no run covers
    /// stay 0.
    /// </summary>
    public override byte[] DecodeImage(SliceBase format, byte[] buffer = null) {
        int i;
        byte value;
        int runLength;
        byte kind;
        int headerIndex, index1;
        byte diffMode;
        int pixelIndex, index2;
        byte delta;
        int p, index3;
        GooFormat goo = (GooFormat)format;
        byte[] pixels = new byte[goo.ResolutionX * goo.ResolutionY];
        // Both the marker and the checksum are checked before any run is decoded; either mismatch
        // throws.
        if (GetEncodedData()[0] != RleMagic()) {
            throw new System.Exception(EncodedStringTable.LookupString(-2032631661) + RleMagic().ToString());
        }

        byte lengthMode;
        byte checksum = ComputeChecksum(GetEncodedData());
        byte[] encoded = GetEncodedData();
        if (encoded[encoded.Length - 1] != checksum) {
            throw new System.Exception(EncodedStringTable.LookupString(-2032615621));
        }

        pixelIndex = 0;
        value = 0;
        for (i = 1; i < GetEncodedData().Length - 1; i++) {
            kind = (byte)(GetEncodedData()[i] >> 6);
            runLength = 0;
            headerIndex = i;
            index1 = i + 1;
            index2 = i + 2;
            index3 = i + 3;
            // Kind 0 sets value 0 and kind 3 sets 255. Kind 1 reads the value from the next byte
            // and shifts the three length-byte indexes by one, so the length bytes are read after
            // the value byte.
            if (kind == 0) {
                value = 0;
            }
            else if (kind == 1) {
                value = GetEncodedData()[++i];
                index1++;
                index2++;
                index3++;
            }
            else if (kind == 2) {
                diffMode = (byte)(GetEncodedData()[i] >> 4 & 3);
                delta = (byte)(GetEncodedData()[i] & 15);
                if (diffMode == 0) {
                    value += delta;
                    runLength = 1;
                }
                else if (diffMode == 1) {
                    value += delta;
                    runLength = GetEncodedData()[++i];
                }
                else if (diffMode == 2) {
                    value -= delta;
                    runLength = 1;
                }
                else if (diffMode == 3) {
                    value -= delta;
                    runLength = GetEncodedData()[++i];
                }
                else {
                    string paramName = EncodedStringTable.LookupString(-2032615569);
                    string message = EncodedStringTable.LookupString(-2032615554) + diffMode.ToString(EncodedStringTable.LookupString(-2032607268)) + EncodedStringTable.LookupString(-2032615601);
                    throw new System.ArgumentOutOfRangeException(paramName, message);
                }
            }
            else if (kind == 3) {
                value = 255;
            }
            else {
                string paramName = EncodedStringTable.LookupString(-2032615490);
                string message = EncodedStringTable.LookupString(-2032615538) + kind.ToString(EncodedStringTable.LookupString(-2032607268)) + EncodedStringTable.LookupString(-2032615601);
                throw new System.ArgumentOutOfRangeException(paramName, message);
            }

            // For the other kinds, the length form says how many extra bytes follow the header,
            // most significant first, each placed above the low nibble. Example: header 84 is kind
            // 1 with length form 1, so value byte 200 and then byte 1 give 1×16 + 4 = 20 pixels of
            // 200.
            if (kind != 2) {
                lengthMode = (byte)(GetEncodedData()[headerIndex] >> 4 & 3);
                switch (lengthMode) {
                    case 0:
                        runLength = GetEncodedData()[headerIndex] & 15;
                        break;
                    case 1:
                        runLength = (GetEncodedData()[index1] << 4) + (GetEncodedData()[headerIndex] & 15);
                        // Moving i past the extra length bytes lets the loop's own increment land
                        // on the next header.
                        i++;
                        break;
                    case 2:
                        runLength = (GetEncodedData()[index1] << 12) + (GetEncodedData()[index2] << 4) + (GetEncodedData()[headerIndex] & 15);
                        i += 2;
                        break;
                    case 3:
                        runLength = (GetEncodedData()[index1] << 20) + (GetEncodedData()[index2] << 12) + (GetEncodedData()[index3] << 4) + (GetEncodedData()[headerIndex] & 15);
                        i += 3;
                        break;
                    default:
                        string paramName = EncodedStringTable.LookupString(-2032615528);
                        string message = EncodedStringTable.LookupString(-2032615446) + lengthMode.ToString(EncodedStringTable.LookupString(-2032607268)) + EncodedStringTable.LookupString(-2032615601);
                        throw new System.ArgumentOutOfRangeException(paramName, message);
                }
            }

            // Throws if a run's bytes reach the checksum position or if the run is longer than the
            // pixels still free, so nothing is written past the image.
            if (i >= encoded.Length - 1 || runLength > pixels.Length - pixelIndex) {
                throw new System.IO.InvalidDataException("Layer image data does not match the image size.");
            }

            for (p = pixelIndex; p < pixelIndex + runLength; p++) {
                pixels[p] = value;
            }

            pixelIndex += runLength;
        }

        return pixels;
    }


    /// <summary>
    /// Scans the pixels once, extending the current run while the value repeats and flushing it
    /// when the value changes. It then appends the inverted byte sum of everything after the
    /// marker, which is the value DecodeImage checks against.
    /// </summary>
    public override void EncodeImage(byte[] pixels, SliceBase format) {
        _ = (GooFormat)format;
        RunState run;
        // The run starts as value 0 with count 0. A leading 0 pixel just extends it; a leading
        // nonzero pixel triggers a flush that FlushRun skips because the count is 0.
        run.Bytes = new System.Collections.Generic.List<byte>(){RleMagic()};
        run.Value = 0;
        run.Count = 0u;
        int i, j;
        byte sum = 0;
        for (i = 0; i < pixels.Length; i++) {
            if (run.Value == pixels[i]) {
                run.Count++;
            }
            else {
                FlushRun(ref run);
                run.Count = 1u;
                run.Value = pixels[i];
            }
        }

        FlushRun(ref run);
        // With no pixels, the output is just the marker followed by checksum 255, since an empty
        // sum of 0 inverts to 255.
        for (j = 1; j < run.Bytes.Count; j++) {
            sum += run.Bytes[j];
        }

        run.Bytes.Add((byte)~sum);
        SetEncodedData(run.Bytes.ToArray());
        SetDataLength((uint)GetEncodedData().Length);
    }

    /// <summary>
    /// Appends one run in the layout DecodeImage reads: the header, then the value byte only for
    /// values other than 0 and 255, then any extra length bytes. Value 0 leaves the kind bits
    /// clear, 255 sets both, and any other value sets kind 1.
    /// </summary>
    private static void FlushRun(ref RunState run) {
        if (run.Count == 0u) {
            return;
        }

        int headerIndex = run.Bytes.Count;
        run.Bytes.Add((byte)0);
        if (run.Value == 255) {
            run.Bytes[headerIndex] |= 192;
        }
        else if (run.Value > 0) {
            run.Bytes[headerIndex] |= 64;
            run.Bytes.Add(run.Value);
        }

        // The low nibble of the count always goes in the header, and counts up to 15 need nothing
        // more. Larger counts add bytes with the higher bits and set the length form in bits 4–5.
        // For example, 20 pixels of 200 become 84, 200, 1.
        run.Bytes[headerIndex] |= (byte)(run.Count & 15u);
        if (run.Count <= 15u) {
            return;
        }

        // Each extra byte adds 8 bits to the 4 in the header, so one, two and three bytes cover
        // counts of up to 12, 20 and 28 bits.
        if (run.Count <= 4095u) {
            run.Bytes[headerIndex] |= 16;
            run.Bytes.Add((byte)(run.Count >> 4));
        }
        else if (run.Count <= 1048575u) {
            run.Bytes[headerIndex] |= 32;
            run.Bytes.Add((byte)(run.Count >> 12));
            run.Bytes.Add((byte)(run.Count >> 4));
        }
        else if (run.Count <= 268435455u) {
            run.Bytes[headerIndex] |= 48;
            run.Bytes.Add((byte)(run.Count >> 20));
            run.Bytes.Add((byte)(run.Count >> 12));
            run.Bytes.Add((byte)(run.Count >> 4));
        }
    }

    /// <summary>
    /// Carries the pending run's value and count along with the growing output list; EncodeImage
    /// passes it to FlushRun by ref, so the struct itself is shared rather than copied.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct RunState {
        public uint Count;
        public System.Collections.Generic.List<byte> Bytes;
        public byte Value;
    }
}
