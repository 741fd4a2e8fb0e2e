/*
 * Converts pixel buffers to and from several compact run-length byte streams: 16-bit colour words
 * with 5 bits per channel and a run flag in bit 5, one-byte coverage runs with a set/clear top
 * bit, nibble level runs, and grey runs whose length takes one to four bytes. Encoders and
 * decoders that share a layout form pairs: EncodeThresholdRuns with DecodeMaskRuns and
 * SplitRunChunks, EncodeHalvedRuns with DecodeAlphaRuns, EncodeOddFlagRuns with
 * DecodeAlternateRuns, EncodeRowRuns with ExpandRuns, and SplitRuns or SplitRgb555Runs with the
 * list expanders. Every method is static; decoders allocate a zeroed buffer sized from width and
 * heigth, so pixels never written stay zero.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// In the run-coded colour words, bits 11-15 hold the channel the decoders call red, bits 6-10
/// green, bits 0-4 blue, and bit 5 marks a run; decoding shifts each 5-bit field left by 3, so 31
/// becomes 248.
/// </summary>
internal static class PixelRunCodec
{
    /// <summary>
    /// Reads little-endian words; when bit 5 is set, the next two bytes add extra repeats (the
    /// first byte plus the low 4 bits of the second times 256), so one entry covers 1 to 4096
    /// pixels. Example: 0x20 0xF8 0x03 0x30 gives k=0xF820, red 248, green and blue 0, run 1+3=4,
    /// which writes four pixels of B,G,R,A = 0,0,248,255. Decoding stops at an odd trailing byte or
    /// at a run flag missing its two count bytes, and pixels past the buffer are dropped.
    /// </summary>
    public static byte[] DecodeRle16Bgra(byte[] data, int width, int heigth)
    {
        int[] color = new int[width * heigth];
        byte[] _c_RGBA = new byte[color.Length * 4];
        int n = 0;
        for (int i = 0; i < data.Length; i++)
        {
            if (i + 1 >= data.Length)
                break;
            int k2 = data[i] & 0xFF;
            int K = data[++i] & 0xFF;
            int k;
            k = ((k2 | ((K) << 8)));
            int r = ((k >> 11) & 31) << 3;
            int g = ((k >> 6) & 31) << 3;
            int b = (k & 31) << 3;
            int C = (((k & 63488) << 8) | ((k & 1984) << 5) | ((k & 31) << 3));
            int run = 1;
            if ((k & 32) == 32)
            {
                if (i + 2 >= data.Length)
                    break;
                run += data[++i] & 0xFF;
                run += ((data[++i] & 15) << 8);
            }
            while (run > 0 && n < color.Length)
            {
                color[n++] = C;
                _c_RGBA[(n - 1) * 4 + 0] = (byte)b;
                _c_RGBA[(n - 1) * 4 + 1] = (byte)g;
                _c_RGBA[(n - 1) * 4 + 2] = (byte)r;
                _c_RGBA[(n - 1) * 4 + 3] = 255;
                run--;
            }
        }
        return _c_RGBA;
    }

    /// <summary>
    /// Uses the same little-endian word layout, but bit 5 is not a run flag here: every word is
    /// exactly one pixel, written in R,G,B,A order.
    /// </summary>
    public static byte[] DecodeRle16RgbaLe(int width, int heigth, byte[] data)
    {
        byte[] color = new byte[width * heigth * 4];
        int n = 0;
        for (int i = 0; i < data.Length; i++)
        {
            if (i + 1 >= data.Length)
                break;
            int k2 = data[i] & 0xFF;
            int K = data[++i] & 0xFF;
            int k;
            k = (k2 | ((K) << 8));
            int r = ((k >> 11) & 31) << 3;
            int g = ((k >> 6) & 31) << 3;
            int b = (k & 31) << 3;
            int run = 1;

            while (run > 0 && n * 4 < color.Length)
            {
                n++;
                color[(n - 1) * 4 + 0] = (byte)r;
                color[(n - 1) * 4 + 1] = (byte)g;
                color[(n - 1) * 4 + 2] = (byte)b;
                color[(n - 1) * 4 + 3] = 255;
                run--;
            }
        }
        return color;
    }

    /// <summary>
    /// Decodes like DecodeRle16Bgra, including the 12-bit repeat count, and writes B,G,R,A.
    /// </summary>
    public static byte[] DecodeRle16BgraLe(int width, int heigth, byte[] data)
    {
        byte[] color = new byte[width * heigth * 4];
        int n = 0;
        for (int i = 0; i < data.Length; i++)
        {
            if (i + 1 >= data.Length)
                break;
            int k2 = data[i] & 0xFF;
            int K = data[++i] & 0xFF;
            int k;
            k = ((K << 8) | k2);
            int r = ((k >> 11) & 31) << 3;
            int g = ((k >> 6) & 31) << 3;
            int b = (k & 31) << 3;
            int run = 1;
            if ((k & 32) == 32)
            {
                if (i + 2 >= data.Length)
                    break;
                run += data[++i] & 0xFF;
                run += ((data[++i] & 15) << 8);
            }

            while (run > 0 && n * 4 < color.Length)
            {
                n++;
                color[(n - 1) * 4 + 0] = (byte)b;
                color[(n - 1) * 4 + 1] = (byte)g;
                color[(n - 1) * 4 + 2] = (byte)r;
                color[(n - 1) * 4 + 3] = 255;
                run--;
            }
        }
        return color;
    }

    /// <summary>
    /// Reads words high byte first, one pixel per word with no run flag, and writes B,G,R,A. This
    /// is the layout EncodeRgb555 produces, and since that encoder puts input byte 0 in the low
    /// bits, each channel returns to its original byte position.
    /// </summary>
    public static byte[] DecodeRle16RgbaBe(int width, int heigth, byte[] data)
    {
        byte[] color = new byte[width * heigth * 4];
        int n = 0;
        for (int i = 0; i < data.Length; i++)
        {
            if (i + 1 >= data.Length)
                break;
            int k2 = data[i] & 0xFF;
            int K = data[++i] & 0xFF;
            int k;
            k = (k2 << 8) | K;
            int r = ((k >> 11) & 31) << 3;
            int g = ((k >> 6) & 31) << 3;
            int b = (k & 31) << 3;
            int run = 1;

            while (run > 0 && n * 4 < color.Length)
            {
                n++;
                color[(n - 1) * 4 + 0] = (byte)b;
                color[(n - 1) * 4 + 1] = (byte)g;
                color[(n - 1) * 4 + 2] = (byte)r;
                color[(n - 1) * 4 + 3] = 255;
                run--;
            }
        }
        return color;
    }

    /// <summary>
    /// Packs each 4-byte pixel, ignoring alpha, into a little-endian word with bytes 0, 1 and 2 in
    /// bits 11-15, 6-10 and 0-4; Switch swaps which of bytes 0 and 2 goes to the high field.
    /// Without Filtered, every pixel is written as a literal word.
    /// </summary>
    public static byte[] EncodeRgb555Rle(byte[] data, bool Filtered, bool Switch)
    {
        List<byte> ColorTable = new List<byte>();
        int i = 0;

        while (i < data.Length / 4)
        {
            byte r = data[4 * i + 0];
            byte g = data[4 * i + 1];
            byte b = data[4 * i + 2];

            if (Switch)
            {
                r = data[4 * i + 2];
                b = data[4 * i + 0];
            }

            //count repeated pixels
            int n = 0;
            bool run = true;
            if (Filtered)
            {
                // n counts the identical pixels that follow the current one, up to 4095, and
                // leaves i on the last of them.
                while (run && i < data.Length / 4 - 1 && n < 4095)
                {
                    byte R = data[4 * (i + 1) + 0];
                    byte G = data[4 * (i + 1) + 1];
                    if (data[4 * (i + 1) + 2] == b && G == g && R == r)
                    {
                        run = true;
                        n++;
                        i++;
                    }
                    else
                        run = false;
                }
            }
            //reduce depth
            r = (byte)((r >> 3) & 0x1F);
            g = (byte)((g >> 3) & 0x1F);
            b = (byte)((b >> 3) & 0x1F);
            int RGB565 = (((r << 11) & 0xF800) | ((g << 6) & 0x7C0) | (b & 0x1F));

            if (Filtered)
            {
                // A run entry stores n extra pixels, which decoders add to 1. Five equal pixels
                // give n=4, set bit 5, and are followed by count bytes 0x04 and 0x30, where 3 is
                // the high nibble and the count's upper 4 bits sit below it. With n==1, i steps
                // back so the pair goes out as two literals, which take the same four bytes as a
                // run.
                if ((n) > 1)
                {
                    RGB565 |= (1 << 5);
                }
                else if ((n) == 1)
                {
                    i--;
                }
            }

            byte lsb = (byte)RGB565;
            byte hsb = (byte)(RGB565 >> 8);
            ColorTable.Add(lsb);
            ColorTable.Add(hsb);

            if ((n) > 1)
            {
                byte lsb2 = (byte)(n);
                byte hsb2 = (byte)((((n) >> 8) & 15) | 48);
                ColorTable.Add(lsb2);
                ColorTable.Add(hsb2);
            }
            i++;
        }
        return ColorTable.ToArray();
    }

    /// <summary>
    /// Writes one big-endian word per 4-byte pixel, with byte 2 in bits 11-15, byte 1 in bits 6-10
    /// and byte 0 in bits 0-4. No run flag or alpha is stored, and a trailing partial pixel is
    /// skipped.
    /// </summary>
    public static byte[] EncodeRgb555(byte[] data)
    {
        List<byte> color = new List<byte>();
        int i = 0;
        while (i < data.Length / 4)
        {
            byte r = data[4 * i + 0];
            byte g = data[4 * i + 1];
            byte b = data[4 * i + 2];

            //reduce depth
            r = (byte)((r >> 3) & 0x1F);
            g = (byte)((g >> 3) & 0x1F);
            b = (byte)((b >> 3) & 0x1F);
            int RGB565 = (((b << 11) & 0xF800) | ((g << 6) & 0x7E0) | (r & 0x1F));

            byte lsb = (byte)RGB565;
            byte hsb = (byte)(RGB565 >> 8);
            color.Add(hsb);
            color.Add(lsb);
            i++;
        }
        return color.ToArray();
    }

    /// <summary>
    /// Each byte is one run: the low 7 bits give its length, and a set top bit writes 255 while a
    /// clear one leaves the zeros already there. Example: 0x85 0x03 yields five 255 bytes and then
    /// three zeros. The buffer holds width*heigth*depth bytes; the position may run past its end,
    /// where writes are skipped.
    /// </summary>
    public static byte[] DecodeMaskRuns(int width, int heigth, byte[] data, int depth)
    {
        byte[] color = new byte[width * heigth * depth];

        int n = 0;
        foreach (byte b in data)
        {
            int literal_value = (b & 127);
            int run_of_literals = literal_value;

            bool isSet = (b & 128) == 128;

            // Fill 'run_of_literals' pixels, set runs become 255
            for (int j = n; j < (n) + run_of_literals && j < color.Length; j++)
            {
                if (isSet)
                {
                    color[j] = 255;
                }
            }
            n = n + run_of_literals;
        }

        return color;
    }

    /// <summary>
    /// The high nibble is copied into both nibbles to form the level (0x3 gives 0x33), and the low
    /// nibble is the count. Levels 0 and 255 take the next byte as the low 8 bits of a 12-bit
    /// count, so 0xF1 0x02 means 258 pixels of 255, while 0x35 means 5 pixels of 0x33. A run that
    /// would pass the buffer end throws FileLoadException; level 0 runs only advance the pointer.
    /// </summary>
    public static byte[] DecodeNibbleRuns(int width, int heigth, byte[] data)
    {
        int pointer; int i;
        byte Level; int repetitions;
        byte[] color = new byte[width * heigth];

        pointer = 0;
        for (i = 0; i < data.Length; i++)
        {
            Level = (byte)((data[i] & 240) | (data[i] >> 4));
            repetitions = (data[i] & 15);
            if ((Level == 0) || (Level == 255))
            {
                i++;
                repetitions = (repetitions << 8) + data[i];
            }
            if ((pointer + repetitions) > color.Length)
                throw new FileLoadException(ResourceStrings.GetString(1582508500));
            for (int j = pointer; j < (pointer + repetitions); j++)
            {
                if (Level > 0)
                {
                    color[j] = Level;
                }
            }
            pointer += repetitions;
        }

        return color;
    }

    /// <summary>
    /// Keeps only the top nibble of each byte, so encoding loses detail. Levels 0x00 and 0xF0 get a
    /// two-byte entry with a count of up to 4095; other levels get a single byte with a count of up
    /// to 15. Twenty bytes of 0x47 therefore become 0x4F then 0x45 and decode back as 0x44.
    /// </summary>
    public static byte[] EncodeNibbleRuns(byte[] data)
    {
        byte Level; int repetitions;

        List<byte> list = new List<byte>();
        for (int i = 0; i < data.Length; i++)
        {
            Level = (byte)((data[i] & 240));
            repetitions = 15;
            if ((Level == 0) || (Level == 240))
            {
                repetitions = 4095;
            }
            bool run = true;
            int run2 = 1;
            while (run && i < data.Length - 1 && run2 < repetitions)
            {
                if ((byte)(data[i + 1] & 240) == Level)
                {
                    run2++;
                    i++;
                }
                else
                    run = false;
            }

            if (Level == 0 || Level == 240)
            {
                byte half = (byte)((run2 >> 8) | Level);
                byte half2 = (byte)run2;
                list.Add(half);
                list.Add(half2);
            }
            else
            {
                byte half = (byte)((run2) | Level);
                list.Add(half);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Walks a stream of one-byte runs (length in the low 7 bits) and cuts it into pieces, each
    /// covering at least width*heigth pixels; any overshoot at a cut is not carried into the next
    /// piece. It stops once Num_Of_Chr pieces exist, and trailing bytes that never fill a piece are
    /// not returned.
    /// </summary>
    public static List<byte[]> SplitRunChunks(int width, int heigth, byte[] data, int Num_Of_Chr)
    {
        int pointer = 0; int repetitions;
        List<byte[]> list = new List<byte[]>(Num_Of_Chr);
        List<byte> bytes;
        int addPixels = width * heigth;

        pointer = 0;

        bytes = new List<byte>();
        foreach (byte b in data)
        {
            byte level = b;
            repetitions = (level & 127);
            pointer += repetitions;
            bytes.Add(b);
            if (pointer >= addPixels)
            {
                pointer = 0;
                list.Add(bytes.ToArray());
                bytes.Clear();
                if (list.Count == Num_Of_Chr)
                    break;
            }
        }
        return list;
    }

    /// <summary>
    /// Emits one byte per run: the top bit is set for bytes at or above threshold, and the low 7
    /// bits hold the length, at most 125. Clear runs extend only across bytes that are exactly
    /// zero, so a nonzero byte below threshold becomes its own length-1 entry. With threshold 128,
    /// the input 0,0,0,200,200,50 gives 0x03, 0x82, 0x01, which DecodeMaskRuns turns into
    /// 0,0,0,255,255,0.
    /// </summary>
    public static byte[] EncodeThresholdRuns(byte[] data, byte threshold)
    {
        List<byte> bytes = new List<byte>();
        int i; byte level; bool run;
        int repetitions;

        for (i = 0; i < data.Length; i++)
        {
            level = (byte)(0);
            if (data[i] >= threshold)
                level = (byte)(128);
            run = true;
            repetitions = 1;
            while (run && i < data.Length - 1 && repetitions < 0b1111101)
            {
                if (level == 0)
                {
                    if (data[i] == 0 && data[i + 1] == 0)
                    {
                        repetitions++;
                        i++;
                    }
                    else
                    {
                        run = false;
                    }
                }
                else
                {
                    if (data[i] >= threshold && data[i + 1] >= threshold)
                    {
                        repetitions++;
                        i++;
                    }
                    else
                    {
                        run = false;
                    }
                }
            }
            level = (byte)((repetitions & 127) | level);
            bytes.Add(level);
        }
        return bytes.ToArray();
    }

    /// <summary>
    /// The first byte of an entry holds value/2 in its low 7 bits, so decoded values are even, and
    /// a run flag in its top bit. The length byte p selects the size: below 128 it is the length
    /// itself; 128-191 adds one byte for 14 bits; 192-223 two bytes for 21 bits; 224-239 three
    /// bytes for 28 bits; 240 and above gives length 0. Example: 0xE4 0x81 0x2C is 300 pixels of
    /// 200. A truncated entry ends decoding.
    /// </summary>
    public static byte[] DecodeAlphaRuns(int width, int heigth, byte[] data)
    {
        byte[] color = new byte[width * heigth];
        int n = 0;
        for (int i = 0; i < data.Length; i++)
        {
            if (n >= color.Length)
                break;
            int k2 = (data[i] & 127) << 1;
            bool run = (data[i] & 128) == 128;
            // A run byte needs its length byte; a lone final literal is still a pixel.
            if (run && i + 1 >= data.Length)
                break;
            if (!run)
            {
                color[n++] = (byte)k2;
            }
            else
            {
                byte p = data[++i];
                int runLength_j = 0;
                if (p < 128)
                { // Mode: direct length
                    runLength_j = p;
                }
                else if (p < 192)
                { // Mode: 2-byte length
                    if (i + 1 >= data.Length) break; // Boundary check
                    runLength_j = ((p & 0x3F) << 8) | data[++i];
                }
                else if (p < 224)
                { // Mode: 3-byte length
                    if (i + 2 >= data.Length) break; // Boundary check
                    runLength_j = ((p & 0x1F) << 16) | (data[++i] << 8) | data[++i];
                }
                else if (p < 240)
                { // Mode: 4-byte length
                    if (i + 3 >= data.Length) break; // Boundary check
                    runLength_j = ((p & 0x0F) << 24) | (data[++i] << 16) | (data[++i] << 8) | data[++i];
                }
                // Repeat the byte 'k2' for 'runLength_j' times
                for (int l = n; l < n + runLength_j; l++)
                {
                    if (l < color.Length)
                    { // Boundary check
                        color[l] = (byte)k2;
                    }
                }
                n += runLength_j; // Advance the write pointer by the run's length
            }
        }
        return color;
    }

    /// <summary>
    /// Uses bit 0 as the run flag and the other seven bits as the value, adding 1 to any nonzero
    /// value. So 200 and 201 both decode to 201, 0 stays 0 and 255 stays 255. Run lengths use the
    /// same one- to four-byte form as DecodeAlphaRuns.
    /// </summary>
    public static byte[] DecodeAlternateRuns(int width, int heigth, byte[] data)
    {
        byte[] color = new byte[width * heigth];
        int n = 0;

        for (int i = 0; i < data.Length; i++)
        {
            if (n >= color.Length)
                break;

            int k2 = data[i] & 254;
            if (k2 != 0)
                k2++;

            bool run = (data[i] & 1) == 1;
            if (run && i + 1 >= data.Length)
                break;
            if (!run)
            {
                // Copy single byte
                color[n++] = (byte)k2;
            }
            else
            {
                // Repeated byte, decode run-length
                byte p = data[++i];
                int runLength_j = 0;
                if (p < 128)
                {   // Mode: direct length
                    runLength_j = p;
                }
                else if (p < 192)
                { // Mode: 2-byte length
                    if (i + 1 >= data.Length) break; // Need one more byte
                    runLength_j = ((p & 0x3F) << 8) | data[++i];
                }
                else if (p < 224)
                { // Mode: 3-byte length
                    if (i + 2 >= data.Length) break; // Need two more bytes
                    runLength_j = ((p & 0x1F) << 16) | (data[++i] << 8) | (data[++i]);
                }
                else if (p < 240)
                { // Mode: 4-byte length
                    if (i + 3 >= data.Length) break; // Need three more bytes
                    runLength_j = ((p & 0x0F) << 24) | (data[++i] << 16) | (data[++i] << 8) | (data[++i]);
                }

                // Repeat the byte 'k2' for 'runLength_j' times
                for (int l = n; l < n + runLength_j; l++)
                {
                    if (l < color.Length)
                    { // Boundary check
                        color[l] = (byte)k2;
                    }
                }
                n += runLength_j; // Advance the write pointer by the run's length
            }
        }
        return color;
    }

    /// <summary>
    /// Groups equal neighbouring bytes with no length cap and writes the value halved, setting the
    /// top bit to mark a run. A run's length follows in the form DecodeAlphaRuns reads: up to 127
    /// in one byte, then 0x80, 0xC0 or 0xE0 prefixes for 14, 21 and 28 bits. Example: 300 bytes of
    /// 201 give 0xE4 0x81 0x2C, and the value's low bit is lost.
    /// </summary>
    public static byte[] EncodeHalvedRuns(byte[] data, int width, int heigth)
    {
        List<byte> dta = new List<byte>(heigth * 10);
        for (int i = 0; i < data.Length; i++)
        {
            byte val = data[i];
            bool run = true;
            int count = 1;

            while (run && i < data.Length - 1)
            {
                if (data[i + 1] == val)
                {
                    count++;
                    i++;
                }
                else
                    run = false;
            }

            if (count == 1)
            {
                dta.Add((byte)(val >> 1));
            }
            else
            {
                dta.Add((byte)((val >> 1) | 128));
                if (count <= 127)
                    dta.Add((byte)count);
                else if (count <= 16383)
                {
                    dta.Add((byte)((count >> 8) | 128));
                    dta.Add((byte)count);
                }
                else if (count <= 2097151)
                {
                    dta.Add((byte)((count >> 16) | 192));
                    dta.Add((byte)(count >> 8));
                    dta.Add((byte)count);
                }
                else if (count <= 268435455)
                {
                    dta.Add((byte)((count >> 24) | 224));
                    dta.Add((byte)(count >> 16));
                    dta.Add((byte)(count >> 8));
                    dta.Add((byte)count);
                }
            }
        }
        dta.TrimExcess();
        return dta.ToArray();
    }

    /// <summary>
    /// Groups and encodes lengths as EncodeHalvedRuns does, but the value keeps its upper seven
    /// bits and bit 0 carries the run flag, matching DecodeAlternateRuns. It also logs pixelCount
    /// and the output size through DebugDrawing.
    /// </summary>
    public static byte[] EncodeOddFlagRuns(byte[] data, int width, int heigth, int pixelCount)
    {
        List<byte> dta = new List<byte>(heigth * 10);
        for (int i = 0; i < data.Length; i++)
        {
            byte val = data[i];
            bool run = true;
            int count = 1;

            while (run && i < data.Length - 1)
            {
                if (data[i + 1] == val)
                {
                    count++;
                    i++;
                }
                else
                    run = false;
            }

            if (count == 1)
            {
                dta.Add((byte)(val & 254));
            }
            else
            {
                dta.Add((byte)(val | 1));
                if (count <= 127)
                    dta.Add((byte)count);
                else if (count <= 16383)
                {
                    dta.Add((byte)((count >> 8) | 128));
                    dta.Add((byte)count);
                }
                else if (count <= 2097151)
                {
                    dta.Add((byte)((count >> 16) | 192));
                    dta.Add((byte)(count >> 8));
                    dta.Add((byte)count);
                }
                else if (count <= 268435455)
                {
                    dta.Add((byte)((count >> 24) | 224));
                    dta.Add((byte)(count >> 16));
                    dta.Add((byte)(count >> 8));
                    dta.Add((byte)count);
                }
            }
        }
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582508518) + pixelCount.ToString() + ResourceStrings.GetString(1582508437) + dta.Count.ToString());
        dta.TrimExcess();
        return dta.ToArray();
    }

    /// <summary>
    /// A byte with the top bit set is a literal: its low 7 bits, doubled, become the current value
    /// and are written once. Any other byte repeats the current value that many times, and 0 writes
    /// nothing. The current value starts at 0 and carries across bytes, so 0xB2 0x03 gives four
    /// pixels of 100.
    /// </summary>
    public static byte[] ExpandRuns(int width, int heigth, byte[] data)
    {
        byte[] color = new byte[width * heigth];
        int n = 0;
        byte value = 0;
        for (int i = 0; i < data.Length; i++)
        {
            if ((data[i] & 128) == 128)
            {
                value = (byte)(data[i] << 1);
                if (n < color.Length)
                {
                    color[n] = value;
                    n++;
                }
            }
            else
            {
                for (int j = 0; j < data[i]; j++)
                {
                    if (n < color.Length)
                    {
                        color[n] = value;
                        n++;
                    }
                }
            }
        }
        return color;
    }

    /// <summary>
    /// A run starting at 0 or 255 continues only over equal bytes. Any other start byte absorbs
    /// following bytes that either equal it or are neither 0 nor 255 and lie within 4 of it, and
    /// the run keeps the start value. Example: 10,12,14,16,40 gives counts 3,1,1 and values 0x85,
    /// 8, 20, which ExpandRunLists turns into 10,10,10,16,40.
    /// </summary>
    public static Tuple<List<uint>, List<byte>> SplitRuns(byte[] data)
    {
        List<byte> values = new List<byte>(30000);
        List<uint> counts = new List<uint>(30000);
        uint i = 0;
        while (i < data.Length)
        {
            uint start = i;
            byte value = data[i];
            i++;
            while (i < data.Length)
            {
                if (value == 0 || value == 255)
                {
                    if (data[i] != value)
                        break;
                    i++;
                }
                else
                {
                    byte next = data[i];
                    if (value != next && (next == 0 || next == 255 || Math.Abs(next - value) >= 5))
                        break;
                    i++;
                }
            }
            uint count = i - start;
            if (count > 1)
                value = (byte)((value >> 1) | 128);
            else
                value >>= 1;
            counts.Add(count);
            values.Add(value);
        }
        return new Tuple<List<uint>, List<byte>>(counts, values);
    }

    /// <summary>
    /// Packs colours and detects runs as EncodeRgb555Rle does with Filtered set, but returns
    /// parallel lists: each colour word (bit 5 set for runs), and the extra-pixel count n for runs
    /// or 1 otherwise. ExpandRleBgra adds that count to 1, and a pair of equal pixels is split into
    /// two literals by stepping i back.
    /// </summary>
    public static Tuple<List<uint>, List<uint>> SplitRgb555Runs(byte[] data, bool Switch)
    {
        List<uint> counts = new List<uint>();
        List<uint> colors = new List<uint>();
        for (int i = 0; i < data.Length / 4; i++)
        {
            byte r = data[4 * i + 0];
            byte g = data[4 * i + 1];
            byte b = data[4 * i + 2];

            if (Switch)
            {
                r = data[4 * i + 2];
                b = data[4 * i + 0];
            }

            //count repeated pixels
            int n = 0;
            bool run = true;
            while (run && i < data.Length / 4 - 1 && n < 4095)
            {
                byte R = data[4 * (i + 1) + 0];
                byte G = data[4 * (i + 1) + 1];
                if (data[4 * (i + 1) + 2] == b && G == g && R == r)
                {
                    n++;
                    i++;
                }
                else
                    run = false;
            }
            //reduce depth
            r = (byte)((r >> 3) & 0x1F);
            g = (byte)((g >> 3) & 0x1F);
            b = (byte)((b >> 3) & 0x1F);
            int RGB565 = (((r << 11) & 0xF800) | ((g << 6) & 0x7C0) | (b & 0x1F));

            if (n > 1)
            {
                RGB565 |= (1 << 5);
            }
            else if (n == 1)
            {
                i--;
            }

            colors.Add((uint)RGB565);
            if (n > 1)
                counts.Add((uint)n);
            else
                counts.Add(1u);
        }
        return new Tuple<List<uint>, List<uint>>(counts, colors);
    }

    /// <summary>
    /// Decodes the same stream as DecodeRle16BgraLe; the unsigned shift gives the same fields
    /// because the word never exceeds 16 bits.
    /// </summary>
    public static byte[] DecodeRleBgraUnsigned(int width, int heigth, byte[] color)
    {
        byte[] aRGBA = new byte[width * heigth * 4];
        int j = 0;
        for (int i = 0; i < color.Length; i++)
        {
            if (i + 1 >= color.Length)
                break;
            int value = ((color[i] & 0xFF) | ((color[++i] & 0xFF) << 8));
            int r = ((value >>> 11) & 31) << 3;
            int g = ((value >>> 6) & 31) << 3;
            int b = (value & 31) << 3;
            int run1 = 1;
            if ((value & 32) == 32)
            {
                if (i + 2 >= color.Length)
                    break;
                int run17 = ((color[++i] & 0xFF) | (((color[++i] & 15)) << 8));
                run1 = run1 + run17;
            }
            while (run1 > 0 && j * 4 < aRGBA.Length)
            {
                j++;
                aRGBA[(j - 1) * 4 + 0] = (byte)b;
                aRGBA[(j - 1) * 4 + 1] = (byte)g;
                aRGBA[(j - 1) * 4 + 2] = (byte)r;
                aRGBA[(j - 1) * 4 + 3] = (byte)255;
                run1--;
            }
        }
        return aRGBA;
    }

    /// <summary>
    /// Reads four bytes per pixel, so the input length must be a multiple of four. It packs byte 0
    /// &gt;&gt; 3 into bits 0-4, byte 1 &gt;&gt; 2 into bits 5-10 and byte 2 &gt;&gt; 3 into bits
    /// 11-15. The run flag then overwrites bit 5, the low green bit, and decoders read green from
    /// bits 6-10 only.
    /// </summary>
    public static byte[] EncodeRgb24Rle(int width, int heigth, byte[] aRGBA)
    {
        List<byte> bytes = new List<byte>();
        ushort Last_Color = 0;
        uint Same_Count = 0;
        ushort Run_Mask = 1 << 5;
        ushort Max_Count = 4095;
        int i = 0;
        while (i < aRGBA.Length)
        {
            int thisColor = (aRGBA[i++] >> 3) | ((aRGBA[i++] >> 2) << 5) | ((aRGBA[i++] >> 3) << 11);
            i++; //skip alpha
            // Last_Color starts at 0 with Same_Count 0, so a leading black pixel simply starts the
            // count at 1, while a leading pixel of another colour flushes nothing. Reaching 4095
            // flushes a full run and restarts the count at 0 for the same colour.
            if (thisColor == Last_Color)
            {
                Same_Count++;
                if (Same_Count == Max_Count)
                {
                    WriteEntry();
                    Same_Count = 0;
                }
            }
            else
            {
                WriteEntry();
                Last_Color = (ushort)thisColor;
                Same_Count = 1;
            }
        }
        WriteEntry();
        return bytes.ToArray();

        // Same_Count is the total number of pixels; the run entry stores Same_Count-1 because
        // decoders add 1. Three pixels whose byte 0 is 255 and whose bytes 1-2 are 0 give colour
        // 0x001F, written as 0x3F 0x00 then 0x02 0x30, which DecodeRle16Bgra reads as three pixels
        // with 248 in output byte 0. Two pixels go out as two literals, the same four bytes a run
        // would take.
        void WriteEntry()
        {
            if (Same_Count == 0)
            {
                return;
            }
            if (Same_Count == 1)
            {
                bytes.Add((byte)(Last_Color & ~Run_Mask));
                bytes.Add((byte)((Last_Color & ~Run_Mask) >> 8));
                return;
            }
            if (Same_Count == 2)
            {
                for (int k = 0; k < 2; k++)
                {
                    bytes.Add((byte)(Last_Color & ~Run_Mask));
                    bytes.Add((byte)((Last_Color & ~Run_Mask) >> 8));
                }
                return;
            }
            // Color with run flag, followed by the repeat count
            bytes.Add((byte)(Last_Color | Run_Mask));
            bytes.Add((byte)((Last_Color | Run_Mask) >> 8));
            // 12288 is 0x3000, which puts 3 in the high nibble; decoders mask that byte with 15,
            // so only the 12-bit count remains.
            bytes.Add((byte)((Same_Count - 1) | 12288));
            bytes.Add((byte)(((Same_Count - 1) | 12288) >> 8));
        }
    }

    /// <summary>
    /// colors[i] and runs[i] are read in step, so runs needs at least as many entries as colors. A
    /// set bit 5 adds runs[i] extra pixels, and writing stops once width*heigth pixels are filled.
    /// </summary>
    public static byte[] ExpandRleBgra(int width, int heigth, List<uint> colors, List<uint> runs)
    {
        byte[] aRGBA = new byte[width * heigth * 4];
        int pixels = width * heigth;
        int j = 0;
        for (int i = 0; i < colors.Count; i++)
        {
            uint value = colors[i] & 0xFFFF;
            int r = (((int)value >> 11) & 31) << 3;
            int g = (((int)value >> 6) & 31) << 3;
            int b = ((int)value & 31) << 3;
            int run1 = 1;
            if ((value & 32) == 32)
            {
                run1 += (int)runs[i];
            }
            while (run1 > 0)
            {
                j++;
                if (j > pixels)
                    break;
                aRGBA[(j - 1) * 4 + 0] = (byte)b;
                aRGBA[(j - 1) * 4 + 1] = (byte)g;
                aRGBA[(j - 1) * 4 + 2] = (byte)r;
                aRGBA[(j - 1) * 4 + 3] = (byte)255;
                run1--;
            }
        }
        return aRGBA;
    }

    /// <summary>
    /// values[i] holds value/2 with a top-bit run flag, and runs[i] gives the run length. A k2 of
    /// 254 is raised to 255 so that an input of 255 survives the halving. The loop bound is
    /// computed as long so that n plus a large run cannot overflow.
    /// </summary>
    public static byte[] ExpandRunLists(int width, int heigth, List<uint> runs, List<byte> values)
    {
        byte[] color = new byte[width * heigth];
        int n = 0;
        for (int i = 0; i < runs.Count; i++)
        {
            if (n >= color.Length)
                break;
            int k2 = (values[i] & 127) << 1;
            bool single = (values[i] & 128) != 128;
            if (k2 == 254)
                k2++;
            if (single)
            {
                color[n++] = (byte)k2;
            }
            else
            {
                uint run = runs[i];
                for (int l = n; l < n + (long)run; l++)
                {
                    if (l < color.Length)
                    {
                        color[l] = (byte)k2;
                    }
                }
                n += (int)run;
            }
        }
        return color;
    }

    /// <summary>
    /// Reads heigth*2 rows of width/2 bytes each. Every row starts fresh, so its first value is
    /// always a literal: value/2 with the top bit set, with a would-be 255 stored as 252. Repeats
    /// after a literal are counted in bytes of at most 125, which keep the top bit clear so
    /// ExpandRuns can tell them apart. Example: 100,100,100,100 gives 0xB2 0x03.
    /// </summary>
    public static byte[] EncodeRowRuns(byte[] data, int width, int heigth)
    {
        List<byte> result = new List<byte>();
        for (int row = 0; row < heigth * 2; row++)
        {
            byte last = 0;
            byte count = 0;
            List<byte> line = new List<byte>();
            for (int x = 0; x < width / 2; x++)
            {
                byte val = (byte)((data[row * (width / 2) + x] >> 1) | 128);
                if (val == 255)
                    val = 252;
                if (val != last)
                {
                    if (count != 0)
                        line.Add(count);
                    line.Add(val);
                    count = 0;
                    last = val;
                }
                else
                {
                    count++;
                    if (count == 125)
                    {
                        line.Add(count);
                        count = 0;
                    }
                }
            }
            if (count > 0)
                line.Add(count);
            result.AddRange(line);
        }
        return result.ToArray();
    }

    /// <summary>
    /// Counts the bytes greater than zero; an empty array gives 0.
    /// </summary>
    public static int CountNonZero(byte[] data)
    {
        int count = 0;
        for (int i = 0; i < data.Length; i++)
        {
            if (data[i] > 0)
                count++;
        }
        return count;
    }
}
