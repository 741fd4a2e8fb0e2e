/*
 * Reads, writes, renders and encodes one layer of a resin slice file, where each layer record is a
 * 32-byte header that points at run-encoded image data stored elsewhere in the stream. Deserialize
 * reads the header, pulls the whole image block from DataOffset and splits it into a base mask
 * plus level masks, then leaves the stream at the next header. Serialize writes the header into
 * its fixed slot, then writes the masks at the position the stream had on entry. EncodeLayer fills
 * the header from the file settings and builds the masks; RenderPixels stacks them back into grey
 * levels.
 */
using System.IO;
using System.Linq;

internal sealed class LayeredImageData : LayerWriter
{
    /// <summary>
    /// Absolute stream position of this layer's image data; Serialize sets it to the stream
    /// position on entry.
    /// </summary>
    public int DataOffset;
    /// <summary>
    /// Byte count of the image block, reset from GetEncodedSize after decoding or encoding.
    /// </summary>
    public int DataLength;
    public float LiftHeight, Bias, Threshold, Gain;
    public byte[] Header;

    /// <summary>
    /// Gain takes radius and LiftHeight takes negative, so callers must follow this parameter order
    /// rather than the field order.
    /// </summary>
    public LayeredImageData(int layerIndex, float floor, float radius, float threshold, float negative, float bias) : base(layerIndex, floor, radius, null)
    {
        Gain = radius;
        Threshold = threshold;
        Bias = bias;
        LiftHeight = negative;
    }

    public override void Deserialize(Stream a, SliceBase k)
    {
        var r = new BinaryReader(a);
        var z = (ResinFile)k;
        var r0 = r.BaseStream.Position;
        int width = z.ResolutionX;
        int height = z.ResolutionY;
        int antiAliasing = z.AntiAliasingLevel;

        // The header is 32 bytes: two ints, four floats and eight raw bytes, in the same order
        // Serialize writes them.
        DataOffset = r.ReadInt32();
        DataLength = r.ReadInt32();
        LiftHeight = r.ReadSingle();
        Bias = r.ReadSingle();
        Threshold = r.ReadSingle();
        Gain = r.ReadSingle();
        Header = r.ReadBytes(8);

        r.BaseStream.Position = DataOffset;
        var b = r.ReadBytes(DataLength);

        // Piece 0 becomes the base mask and any further pieces become level masks, in order.
        var c = PixelRunCodec.SplitRunChunks(width, height, b, antiAliasing);

        SetEncodedData(c[0]);

        if (antiAliasing > 1)
        {
            SetLevelImageList(c.Skip(1).ToList());
        }

        // Return to just past this header so the next layer's header is read in sequence, wherever
        // the image data sat.
        r.BaseStream.Position = r0 + 32;
        DataLength = (int)GetEncodedSize();
    }

    public override void Serialize(Stream a, SliceBase k)
    {
        var z = (ResinFile)k;
        DataOffset = (int)a.Position;
        // Each layer header is a 32-byte slot after a 20-byte lead at LayerSectionOffset, so layer 3 writes at
        // LayerSectionOffset + 20 + 96. The image data goes where the stream stood on entry.
        a.Position = z.LayerSectionOffset + 12 + 4 + 4 + LayerNo * 32;
        var r = new BinaryWriter(a);

        r.Write(DataOffset);
        r.Write(DataLength);
        r.Write(LiftHeight);
        r.Write(Bias);
        r.Write(Threshold);
        r.Write(Gain);
        r.Write(Header);

        // After the header, jump back to the data area and write the base mask, then the level
        // masks back to back, the order Deserialize splits them in.
        a.Position = DataOffset;
        r.Write(GetEncodedData());

        foreach (var item in GetLevelImageList())
            r.Write(item);
    }

    public override byte[] RenderPixels(SliceBase k, byte[] a = null)
    {
        var z = (ResinFile)k;
        // Level 1 has no extra masks, and returning here keeps step below from becoming (byte)256,
        // which is 0.
        if (z.AntiAliasingLevel == 1)
            return PixelRunCodec.DecodeMaskRuns(z.ResolutionX, z.ResolutionY, GetEncodedData(), 1);

        byte[] b;
        var g = new byte[z.ResolutionX * z.ResolutionY];

        var step = (byte)(256 / z.AntiAliasingLevel);

        b = PixelRunCodec.DecodeMaskRuns(z.ResolutionX, z.ResolutionY, GetEncodedData(), 1);

        for (int i = 0; i < b.Length; i++)
        {
            if (b[i] > 0)
                g[i] += step;
        }

        for (int i = 0; i < z.AntiAliasingLevel - 1; i++)
        {
            // Taking 1 off the last increment caps a full pixel at 255: at level 4, base 64 plus
            // 64, 64 and 63 gives 255 instead of wrapping to 0.
            if (i == z.AntiAliasingLevel - 2) step -= 1;
            b = PixelRunCodec.DecodeMaskRuns(z.ResolutionX, z.ResolutionY, GetLevelImageList()[i], 1);

            for (int c = 0; c < b.Length; c++)
            {
                if (b[c] > 0)
                    g[c] += step;
            }
        }

        return g;
    }

    public override void EncodeLayer(byte[] a, SliceBase k)
    {
        var z = (ResinFile)k;
        var baseLevel = 1;

        // Layers below BottomLayers take the bottom exposure time.
        if (LayerNo >= z.BottomLayers)
        {
            Threshold = z.ExposureTime;
        }
        else
        {
            Threshold = z.BottomExposureTime;
        }

        Bias = z.ZDownSpeed;
        LiftHeight = z.ZUpHeight;
        Gain = z.ZThickness;
        Header = new byte[8];

        SetEncodedData(PixelRunCodec.EncodeThresholdRuns(a, (byte)baseLevel));
        // Clearing first keeps a repeated EncodeLayer on the same object from stacking new masks
        // onto old ones.
        GetLevelImageList().Clear();

        if (z.AntiAliasingLevel > 1)
        {
            int step = 256 / z.AntiAliasingLevel;

            for (int i = 1; i < z.AntiAliasingLevel; i++)
            {
                // At level 4 the step is 64, which gives thresholds 67, 131 and 195. Masks are
                // appended to GetLevelImageList(), and RenderPixels reads that list from index 0.
                int level = (i * step) + 3;
                byte[] mask = PixelRunCodec.EncodeThresholdRuns(a, (byte)level);
                GetLevelImageList().Add(mask);
            }
        }

        // DataLength is refreshed from the new encoding so a following Serialize writes the
        // matching length.
        DataLength = (int)GetEncodedSize();
    }
}
