/*
 * Holds one layer's print parameters and its run-length encoded image, and moves them to and from
 * a stream in one fixed binary order. The profile constructor fills the parameters and swaps in
 * bottom-layer values for early layers. Serialize reads a record from a stream, and Deserialize
 * writes one back in the same field order. LoadBytes turns one byte per pixel into run codes
 * framed by the code byte 0x55 and a closing check byte. ProcessBytes checks that frame and
 * expands the runs back into a pixel buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

class CalibrationPage : RasterLayer
{
    private ushort layerIndex;
    private float positionZ;
    private float exposureTime;
    private float layerTime;
    private float exposureOffTime;
    private float restTimeBeforeLift;
    private float restTimeAfterLift;
    private float exposureOffBetweenLayers;
    private float zLiftDistance;
    private float zLiftSpeed;
    private float zLiftDistanceFast;
    private float zLiftSpeedFast;
    private float zLiftDistanceRetractFast;
    private float zLiftSpeedRetractFast;
    private float zLiftDistanceRetractSlow;
    private float zLiftSpeedRetract;
    private ushort lightPwm;

    /// <summary>
    /// Byte count of the encoded image. Serialize reads it just before the image, and Deserialize
    /// writes the stored value rather than the array's length, so it must equal
    /// GetImageData().Length for a written record to read back; LoadBytes keeps the two equal.
    /// </summary>
    uint dataLength;

    /// <summary>
    /// Header and trailer sit on either side of the length and image in the stream; Serialize
    /// replaces each with exactly two bytes read.
    /// </summary>
    private byte[] headerData = CalibrationRecord.GetNewLineBytes();

    byte[] trailerData = CalibrationRecord.GetNewLineBytes();

    public CalibrationPage(int layerindex, float lw, float lh) : base(layerindex, lw, lh, null) { }

    /// <summary>
    /// Builds a page from a print profile. Profile times are divided by 1000 before they are
    /// stored, so 2000 becomes 2.0, while lift distances and speeds are copied unchanged. Both
    /// exposure-off fields get the same profile value.
    /// </summary>
    public CalibrationPage(int layerindex, float lw, float lh, int exposure_ms, FCore.pelleria.PrintProfile pp) : base(layerindex, lw, lh, null)
    {
        SetLayerIndex(0);
        SetPositionZ(TopMm);
        SetExposureTime(TopMm);
        SetLayerTime(exposure_ms / 1000f);
        SetRestTimeBeforeLift(pp.RestTimeBeforeLift / 1000f);
        SetRestTimeAfterLift(pp.RestTimeAfterLift / 1000f);
        SetExposureOffBetweenLayers(pp.ExposureOffTimeBetweenLayers / 1000f);
        SetExposureOffTime(pp.ExposureOffTimeBetweenLayers / 1000f);

        SetZLiftDistance(pp.ZLiftDistance);
        SetZLiftDistanceFast(pp.ZLiftDistanceFast);
        SetZLiftDistanceRetractFast(pp.ZLiftDistanceRetractFast);
        SetZLiftDistanceRetractSlow(pp.ZLiftDistanceRetractSlow);

        SetZLiftSpeed(pp.ZLiftSpeed);
        SetZLiftSpeedFast(pp.ZLiftSpeedFast);
        SetZLiftSpeedRetractFast(pp.ZLiftSpeedRetractFast);
        SetZLiftSpeedRetract(pp.ZLiftSpeedRetract);

        // Layers below the profile's bottom-layer count overwrite every lift, rest and
        // exposure-off value set above with its bottom variant. With 3 bottom layers, indices 0 to
        // 2 take them and index 3 keeps the normal values. These calls must come after the
        // defaults, or the defaults would win.
        if (layerindex < pp.ExposureNrOfBottomLayers)
        {
            SetZLiftDistance(pp.ZLiftDistanceBottom);
            SetZLiftDistanceFast(pp.ZLiftDistanceFastBottom);
            SetZLiftDistanceRetractFast(pp.ZLiftDistanceRetractFastBottom);
            SetZLiftDistanceRetractSlow(pp.ZLiftDistanceRetractSlowBottom);

            SetZLiftSpeed(pp.ZLiftSpeedBottom);
            SetZLiftSpeedFast(pp.ZLiftSpeedFastBottom);
            SetZLiftSpeedRetractFast(pp.ZLiftSpeedRetractFastBottom);
            SetZLiftSpeedRetract(pp.ZLiftSpeedRetractBottom);

            SetRestTimeBeforeLift(pp.RestTimeBeforeLiftBottom / 1000f);
            SetRestTimeAfterLift(pp.RestTimeAfterLiftBottom / 1000f);
            SetExposureOffBetweenLayers(pp.ExposureOffTimeBetweenLayersBottom / 1000f);
            SetExposureOffTime(pp.ExposureOffTimeBetweenLayersBottom / 1000f);
        }

        // The light PWM is set to 255 whatever the profile holds.
        SetLightPwm(0xFF);

        SetHeaderData(CalibrationRecord.GetNewLineBytes());
        SetTrailerData(CalibrationRecord.GetNewLineBytes());
    }

    /// <summary>
    /// Value of the first byte of an encoded image. LoadBytes always writes it first, and
    /// ProcessBytes rejects data that starts with anything else.
    /// </summary>
    private static byte get_ctb_preview_layer_code()
    {
        return 0x55;
    }

    public ushort GetLayerIndex()
    {
        return layerIndex;
    }

    public void SetLayerIndex(ushort u)
    {
        layerIndex = u;
    }

    public float GetPositionZ()
    {
        return positionZ;
    }

    public void SetPositionZ(float u)
    {
        positionZ = u;
    }

    public float GetExposureTime()
    {
        return exposureTime;
    }

    public void SetExposureTime(float u)
    {
        exposureTime = u;
    }

    public float GetLayerTime()
    {
        return layerTime;
    }
    public void SetLayerTime(float u)
    {
        layerTime = u;
    }
    public float GetExposureOffTime()
    {
        return exposureOffTime;
    }
    public void SetExposureOffTime(float u)
    {
        exposureOffTime = u;
    }
    public float GetRestTimeBeforeLift()
    {
        return restTimeBeforeLift;
    }
    public void SetRestTimeBeforeLift(float u)
    {
        restTimeBeforeLift = u;
    }
    public float GetRestTimeAfterLift()
    {
        return restTimeAfterLift;
    }
    public void SetRestTimeAfterLift(float u)
    {
        restTimeAfterLift = u;
    }
    public float GetExposureOffBetweenLayers()
    {
        return exposureOffBetweenLayers;
    }
    public void SetExposureOffBetweenLayers(float u)
    {
        exposureOffBetweenLayers = u;
    }
    public float GetZLiftDistance()
    {
        return zLiftDistance;
    }
    public void SetZLiftDistance(float u)
    {
        zLiftDistance = u;
    }
    public float GetZLiftSpeed()
    {
        return zLiftSpeed;
    }
    public void SetZLiftSpeed(float u)
    {
        zLiftSpeed = u;
    }
    public float GetZLiftDistanceFast()
    {
        return zLiftDistanceFast;
    }
    public void SetZLiftDistanceFast(float u)
    {
        zLiftDistanceFast = u;
    }
    public float GetZLiftSpeedFast()
    {
        return zLiftSpeedFast;
    }
    public void SetZLiftSpeedFast(float u)
    {
        zLiftSpeedFast = u;
    }
    public float GetZLiftDistanceRetractFast()
    {
        return zLiftDistanceRetractFast;
    }
    public void SetZLiftDistanceRetractFast(float u)
    {
        zLiftDistanceRetractFast = u;
    }
    public float GetZLiftSpeedRetractFast()
    {
        return zLiftSpeedRetractFast;
    }
    public void SetZLiftSpeedRetractFast(float u)
    {
        zLiftSpeedRetractFast = u;
    }
    public float GetZLiftDistanceRetractSlow()
    {
        return zLiftDistanceRetractSlow;
    }
    public void SetZLiftDistanceRetractSlow(float u)
    {
        zLiftDistanceRetractSlow = u;
    }
    public float GetZLiftSpeedRetract()
    {
        return zLiftSpeedRetract;
    }
    public void SetZLiftSpeedRetract(float u)
    {
        zLiftSpeedRetract = u;
    }
    public ushort GetLightPwm()
    {
        return lightPwm;
    }
    public void SetLightPwm(ushort u)
    {
        lightPwm = u;
    }
    public byte[] GetHeaderData()
    {
        return headerData;
    }
    public void SetHeaderData(byte[] u)
    {
        headerData = u;
    }
    public uint GetDataLength()
    {
        return dataLength;
    }
    public void SetDataLength(uint u)
    {
        dataLength = u;
    }
    public byte[] GetTrailerData()
    {
        return trailerData;
    }
    public void SetTrailerData(byte[] u)
    {
        trailerData = u;
    }

    /// <summary>
    /// Reads a record in this exact order: a ushort index, fifteen floats, a ushort PWM, two header
    /// bytes, a uint length, that many image bytes, then two trailer bytes. Each value goes through
    /// its setter, and this order must stay in step with Deserialize.
    /// </summary>
    public override void Serialize(Stream fs, ElementContext c)
    {
        CalibrationRecord c1 = (CalibrationRecord)c;
        BinaryReader bin = new BinaryReader(fs);
        SetLayerIndex(BinaryHelper.ReadUInt16(bin));
        SetPositionZ(BinaryHelper.ReadFloat(bin));
        SetExposureTime(BinaryHelper.ReadFloat(bin));
        SetLayerTime(BinaryHelper.ReadFloat(bin));
        SetExposureOffTime(BinaryHelper.ReadFloat(bin));
        SetRestTimeBeforeLift(BinaryHelper.ReadFloat(bin));
        SetRestTimeAfterLift(BinaryHelper.ReadFloat(bin));
        SetExposureOffBetweenLayers(BinaryHelper.ReadFloat(bin));
        SetZLiftDistance(BinaryHelper.ReadFloat(bin));
        SetZLiftSpeed(BinaryHelper.ReadFloat(bin));
        SetZLiftDistanceFast(BinaryHelper.ReadFloat(bin));
        SetZLiftSpeedFast(BinaryHelper.ReadFloat(bin));
        SetZLiftDistanceRetractFast(BinaryHelper.ReadFloat(bin));
        SetZLiftSpeedRetractFast(BinaryHelper.ReadFloat(bin));
        SetZLiftDistanceRetractSlow(BinaryHelper.ReadFloat(bin));
        SetZLiftSpeedRetract(BinaryHelper.ReadFloat(bin));
        SetLightPwm(BinaryHelper.ReadUInt16(bin));
        SetHeaderData(bin.ReadBytes(2));
        SetDataLength(BinaryHelper.ReadUInt32(bin));
        // ReadBytes takes an int, so a length above int.MaxValue is refused. On a seekable stream,
        // a length larger than the bytes left marks a truncated record. Both cases throw before
        // any image bytes are read.
        if (GetDataLength() > int.MaxValue || (fs.CanSeek && GetDataLength() > fs.Length - fs.Position))
        {
            throw new InvalidDataException();
        }
        SetImageData(bin.ReadBytes((int)GetDataLength()));
        SetTrailerData(bin.ReadBytes(2));
    }

    /// <summary>
    /// Writes the fields in the order Serialize reads them. Header and trailer are written at
    /// whatever size they hold, so a later read lines up only if each is two bytes.
    /// </summary>
    public override void Deserialize(Stream fs, ElementContext c)
    {
        CalibrationRecord c1 = (CalibrationRecord)c;
        BinaryWriter bin = new BinaryWriter(fs);
        BinaryHelper.WriteUInt16(bin, GetLayerIndex());
        BinaryHelper.WriteFloat(bin, GetPositionZ());
        BinaryHelper.WriteFloat(bin, GetExposureTime());
        BinaryHelper.WriteFloat(bin, GetLayerTime());
        BinaryHelper.WriteFloat(bin, GetExposureOffTime());
        BinaryHelper.WriteFloat(bin, GetRestTimeBeforeLift());
        BinaryHelper.WriteFloat(bin, GetRestTimeAfterLift());
        BinaryHelper.WriteFloat(bin, GetExposureOffBetweenLayers());
        BinaryHelper.WriteFloat(bin, GetZLiftDistance());
        BinaryHelper.WriteFloat(bin, GetZLiftSpeed());
        BinaryHelper.WriteFloat(bin, GetZLiftDistanceFast());
        BinaryHelper.WriteFloat(bin, GetZLiftSpeedFast());
        BinaryHelper.WriteFloat(bin, GetZLiftDistanceRetractFast());
        BinaryHelper.WriteFloat(bin, GetZLiftSpeedRetractFast());
        BinaryHelper.WriteFloat(bin, GetZLiftDistanceRetractSlow());
        BinaryHelper.WriteFloat(bin, GetZLiftSpeedRetract());
        BinaryHelper.WriteUInt16(bin, GetLightPwm());
        bin.Write(GetHeaderData());
        BinaryHelper.WriteUInt32(bin, GetDataLength());
        bin.Write(GetImageData());
        bin.Write(GetTrailerData());
    }

    /// <summary>
    /// Computes the check byte. It adds every byte between the leading code byte and the last byte,
    /// lets the byte sum wrap modulo 256, then inverts the bits. For [0x55, 0x10, 0x20, x] the sum
    /// is 0x30 and the result is 0xCF; a two-byte array adds nothing and gives 0xFF.
    /// </summary>
    private byte calculate_verify_bytes(byte[] a)
    {
        // The last byte is an inverted sum of the preceding run code bytes
        int j = a.Length - 1;
        byte vbytes = 0;

        for (int i = 1; i < j; i++)
        {
            vbytes += a[i];
        }
        vbytes = (byte)(~vbytes);

        return vbytes;
    }

    /// <summary>
    /// Decodes into one byte per pixel over a buffer of the machine resolution (width by height), and pixels after the last run
    /// stay 0. Missing data, or a run that would pass the end of the buffer, throws
    /// InvalidDataException. A wrong code byte or check byte throws a plain Exception.
    /// </summary>
    public override byte[] ProcessBytes(ElementContext c, byte[] target = null)
    {
        var layerres = (CalibrationRecord)c;
        // The buffer size is the resolution's First times Second; 1440 by 2560, for example, gives
        // 3,686,400 bytes.
        var bytesout = new byte[layerres.GetResolution().First * layerres.GetResolution().Second];
        if (GetImageData() == null || GetImageData().Length < 2)
        {
            throw new InvalidDataException();
        }
        if (GetImageData()[0] != get_ctb_preview_layer_code())
        {
            byte code = get_ctb_preview_layer_code();
            throw new Exception(ResourceStrings.GetString(1582406178) + code.ToString());
        }
        // The whole input is checked before decoding starts, so corrupt data fails before any
        // pixel is written.
        byte calc = calculate_verify_bytes(GetImageData());
        byte[] data = GetImageData();
        if (data[data.Length - 1] != calc)
        {
            throw new Exception(ResourceStrings.GetString(1582406282));
        }

        // Run through bytes 1 to
        // GetImageData().Length - 2
        // Last byte is a fail check byte
        int current_pix_i = 0;
        // active_byte carries over from one code to the next, which type 2 codes rely on because
        // they adjust the previous intensity instead of setting a new one.
        byte active_byte = 0;
        // Skip the leading code byte, it was checked above
        for (int i = 1; i < GetImageData().Length - 1; i++)
        {
            // Shift 6 bits to the right,
            // since the two highest bits describe
            // the run code type
            byte type = (byte)((GetImageData()[i]) >> 6);

            int run_length = 0;
            // oi keeps the position of the run code byte itself. i_plus_1 to i_plus_3 point at the
            // bytes after it that may hold the higher length bits.
            int oi = i;
            int i_plus_1 = i + 1;
            int i_plus_2 = i + 2;
            int i_plus_3 = i + 3;

            if (type == 0)
            {
                active_byte = 0;
            }
            else if (type == 1)
            {
                // Explicit intensity in the next byte
                active_byte = GetImageData()[++i];
                // The intensity byte takes the slot right after the code byte, so the length bytes
                // start one position later; moving these indices keeps them past it.
                i_plus_1++;
                i_plus_2++;
                i_plus_3++;
            }
            else if (type == 2)
            {
                // Relative intensity change
                byte twopixelstype = (byte)((GetImageData()[i] >> 4) & 3);
                byte color_intensity_change = (byte)(GetImageData()[i] & 15);

                if (twopixelstype == 0)
                {
                    active_byte += color_intensity_change;
                    run_length = 1;
                }
                else if (twopixelstype == 1)
                {
                    active_byte += color_intensity_change;
                    run_length = (GetImageData()[++i]);
                }
                else if (twopixelstype == 2)
                {
                    active_byte -= color_intensity_change;
                    run_length = 1;
                }
                else if (twopixelstype == 3)
                {
                    active_byte -= color_intensity_change;
                    run_length = (GetImageData()[++i]);
                }
                else
                {
                    string s = ResourceStrings.GetString(1582406494);
                    throw new ArgumentOutOfRangeException(s, ResourceStrings.GetString(1582406479) + twopixelstype.ToString(ResourceStrings.GetString(1582384996)) + ResourceStrings.GetString(1582406526));
                }

            }
            else if (type == 3)
            {
                active_byte = 255;
            }
            else
            {
                string ss = ResourceStrings.GetString(1582406415);
                throw new ArgumentOutOfRangeException(ss, ResourceStrings.GetString(1582406463) + type.ToString(ResourceStrings.GetString(1582384996)) + ResourceStrings.GetString(1582406526));
            }

            // Determine run length of pixel,
            // unless we're into a two-pixel special
            if (type != 2)
            {
                // Here, oi is used to point to the
                // beginning of the run
                var lbits = (byte)((GetImageData()[oi] >> 4) & 3);
                switch (lbits)
                {
                    case 0:
                        run_length = GetImageData()[oi] & 15;
                        break;
                    case 1:
                        run_length = (GetImageData()[i_plus_1] << 4) +
                                     (GetImageData()[oi] & 15);
                        // i is moved past the length bytes it consumed, and the loop's own
                        // increment then lands on the next code byte.
                        i = i + 1;
                        break;
                    case 2:
                        run_length = (GetImageData()[i_plus_1] << 12) +
                                     (GetImageData()[i_plus_2] << 4) +
                                     (GetImageData()[oi] & 15);
                        i += 2;
                        break;
                    case 3:
                        run_length = (GetImageData()[i_plus_1] << 20) +
                                     (GetImageData()[i_plus_2] << 12) +
                                     (GetImageData()[i_plus_3] << 4) +
                                     (GetImageData()[oi] & 15);
                        i += 3;
                        break;
                    default:
                        string s = ResourceStrings.GetString(1582406441);
                        throw new ArgumentOutOfRangeException(s, ResourceStrings.GetString(1582406619) + lbits.ToString(ResourceStrings.GetString(1582384996)) + ResourceStrings.GetString(1582406526));
                }
            }

            // Write run_length pixel
            if (run_length < 0 || run_length > bytesout.Length - current_pix_i)
            {
                throw new InvalidDataException();
            }
            for (int j = current_pix_i; j < current_pix_i + run_length; j++)
            {
                bytesout[j] = active_byte;
            }
            // current_pix_i is the next pixel to write; a zero-length run writes nothing and
            // leaves it unchanged.
            current_pix_i += run_length;
        }

        return bytesout;
    }

    /// <summary>
    /// Encodes one byte per pixel as run codes. The run starts as value 0 with length 0, so leading
    /// zero pixels just extend it, while a nonzero first pixel flushes an empty run that
    /// SetLayerEncodedBytePackage skips. For example, [0,0,0,255,255] becomes 0x55, 0x03, 0xC2 and
    /// the check byte 0x3A.
    /// </summary>
    public override void LoadBytes(byte[] unencodedData, ElementContext c)
    {
        CalibrationRecord layerres = (CalibrationRecord)c;

        RleRunState e9o = default;
        e9o.outStream = new List<byte>();
        e9o.outStream.Add(get_ctb_preview_layer_code());

        // Keep track of which byte type was previously detected/seen
        e9o.runValue = 0;

        e9o.currentRunLength = 0;

        // Write out the bytes
        int i;
        for (i = 0; i < unencodedData.Length; i++)
        {
            if (e9o.runValue == unencodedData[i])
            {
                e9o.currentRunLength++;
            }
            else
            {
                // Here we otherwise set the previous byte

                SetLayerEncodedBytePackage(ref e9o);

                e9o.currentRunLength = 1;
                e9o.runValue = unencodedData[i];

            }
        }
        // Write the last run
        SetLayerEncodedBytePackage(ref e9o);

        // This is the same sum as calculate_verify_bytes: index 0 is skipped and the check byte is
        // not yet in the list. Empty input gives just 0x55 and 0xFF, which ProcessBytes decodes to
        // an all-zero image.
        byte vb = 0;   // Verification byte
        for (i = 1; i < e9o.outStream.Count; i++)
        {
            vb += e9o.outStream[i];
        }
        vb = (byte)(~vb);
        e9o.outStream.Add(vb);

        SetImageData(e9o.outStream.ToArray());
        // Keeps the stored length equal to the new image data, so Deserialize writes a matching
        // length.
        SetDataLength((uint)GetImageData().Length);
    }

    /** Writes one value into the outgoing bytes,
        which keeps track of the current byte and run.
        When the current byte changes, the run code is 
        written to the array of outgoing bytes.
        Opportunity is taken there to compress the 
        run code as far as possible.
    **/
    static void SetLayerEncodedBytePackage(ref RleRunState e9o)
    {
        // A run is empty only on the flush for a nonzero first pixel, or the final flush of empty
        // input.
        if (e9o.currentRunLength == 0)
        {
            return;
        }

        // The code byte is reserved first and its bits are filled in below, because the intensity
        // and length bytes are appended after it. A value of 0 leaves the top bits at 00 (type 0),
        // and 255 sets 11 (type 3) with no extra byte. Any other value sets 01 (type 1) and is
        // followed by the value itself.
        int runcodeposition = e9o.outStream.Count;
        e9o.outStream.Add(0);
        // Write actual byte, 1 byte if set
        if (e9o.runValue == 255)
        {
            e9o.outStream[runcodeposition] |= (byte)(3 << 6);
        }
        else if (e9o.runValue > 0)
        {
            e9o.outStream[runcodeposition] |= (byte)(1 << 6);
            e9o.outStream.Add(e9o.runValue);
        }

        // Write run code
        e9o.outStream[runcodeposition] |= (byte)(e9o.currentRunLength & 15);
        // Runs of 16 to 4095 add one byte of higher bits, runs up to 1048575 add two, and runs up
        // to 268435455 add three, with the count marked in bits 4 and 5. For example, 5000 is
        // 0x1388, so it writes nibble 8 and then the bytes 0x01 and 0x38; decoding gives 4096 +
        // 896 + 8 = 5000.
        if (e9o.currentRunLength > (15))
        {
            if (e9o.currentRunLength <= 4095)
            {
                e9o.outStream[runcodeposition] |= (byte)(1 << 4);
                e9o.outStream.Add((byte)(e9o.currentRunLength >> 4));
            }
            else if (e9o.currentRunLength <= 1048575)
            {
                e9o.outStream[runcodeposition] |= (byte)(2 << 4);
                e9o.outStream.Add((byte)(e9o.currentRunLength >> 12));
                e9o.outStream.Add((byte)(e9o.currentRunLength >> 4));
            }
            else if (e9o.currentRunLength <= 268435455)
            {
                e9o.outStream[runcodeposition] |= (byte)(3 << 4);
                e9o.outStream.Add((byte)(e9o.currentRunLength >> 20));
                e9o.outStream.Add((byte)(e9o.currentRunLength >> 12));
                e9o.outStream.Add((byte)(e9o.currentRunLength >> 4));
            }
        }
    }

    /// <summary>
    /// Encoder state passed by ref, so one run value and length are kept across calls while
    /// outStream collects the encoded image.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    struct RleRunState
    {
        public uint currentRunLength;               // Length of a run of a specific color
        public List<byte> outStream;          // Byte storage
        public byte runValue;               // Currently set color of a pixel
    };
}
