/*
 * Holds one sliced layer as run-encoded masks: a base mask plus one more for each anti-aliasing
 * level above one. ReadRecord parses a 32-byte layer-table record and loads the masks it points
 * to. Deserialize writes the record and the masks back. ProcessBytes merges the masks into a
 * greyscale image, and LoadBytes builds them from one. Each method casts the context to
 * SlicerFileHeader, whose resolution and AntiAliasingLevel must match the masks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Layer image stored as run-length encoded masks, one per anti-aliasing level.
/// </summary>
internal sealed class BitmapSlice : RasterLayer
{
    public int dataOffset;
    public int dataLength;
    public float zUpHeight;
    public float zDownSpeed;
    public float exposureTime;
    public float layerThickness;
    public byte[] header;

    public BitmapSlice(int layerIndex, float positionZ, float layerThickness, float exposureTime, float zUpHeight, float zDownSpeed)
        : base(layerIndex, positionZ, layerThickness, null)
    {
        this.layerThickness = layerThickness;
        this.exposureTime = exposureTime;
        this.zDownSpeed = zDownSpeed;
        this.zUpHeight = zUpHeight;
    }

    public override void ReadRecord(Stream stream, ElementContext context)
    {
        var fileHeader = (SlicerFileHeader)context;
        var reader = new BinaryReader(stream);
        long start = reader.BaseStream.Position;
        int resX = fileHeader.ResX;
        int resY = fileHeader.ResY;
        int levels = fileHeader.AntiAliasingLevel;

        dataOffset = reader.ReadInt32();
        dataLength = reader.ReadInt32();
        zUpHeight = reader.ReadSingle();
        zDownSpeed = reader.ReadSingle();
        exposureTime = reader.ReadSingle();
        layerThickness = reader.ReadSingle();
        header = reader.ReadBytes(8);

        if (levels < 1)
        {
            throw new InvalidDataException("Anti-aliasing level must be at least 1.");
        }
        // The end is checked as dataOffset > Length - dataLength rather than by adding the two
        // ints, so a large pair cannot overflow into a value that passes.
        if (dataOffset < 0 || dataLength < 0 || dataOffset > reader.BaseStream.Length - dataLength)
        {
            throw new InvalidDataException("Layer data lies outside the file.");
        }

        reader.BaseStream.Position = dataOffset;
        byte[] data = reader.ReadBytes(dataLength);
        // The data is split into AntiAliasingLevel chunks; the first becomes the base mask and the
        // rest become the auxiliary buffers in order.
        List<byte[]> chunks = PixelRunCodec.SplitRunChunks(resX, resY, data, levels);
        SetImageData(chunks[0]);
        if (levels > 1)
        {
            SetAuxiliaryBuffers(chunks.Skip(1).ToList());
        }

        // Seeks back to just past this 32-byte record so the next record reads in sequence;
        // dataLength is then recomputed from the loaded buffers.
        reader.BaseStream.Position = start + 32L;
        dataLength = (int)GetMemorySize();
    }

    public override void Deserialize(Stream stream, ElementContext context)
    {
        var fileHeader = (SlicerFileHeader)context;
        // The caller must place the stream where this layer's masks go, since that position
        // becomes dataOffset; dataLength must already be current, as ReadRecord and LoadBytes
        // leave it.
        dataOffset = (int)stream.Position;
        // Records are 32 bytes each and start 20 bytes past LayerTableOffset, so layer 3 is
        // written at LayerTableOffset + 116.
        stream.Position = fileHeader.LayerTableOffset + 12u + 4u + 4u + LayerIndex * 32;

        var writer = new BinaryWriter(stream);
        writer.Write(dataOffset);
        writer.Write(dataLength);
        writer.Write(zUpHeight);
        writer.Write(zDownSpeed);
        writer.Write(exposureTime);
        writer.Write(layerThickness);
        writer.Write(header);

        stream.Position = dataOffset;
        writer.Write(GetImageData());
        foreach (byte[] buffer in GetAuxiliaryBuffers())
        {
            writer.Write(buffer);
        }
    }

    public override byte[] ProcessBytes(ElementContext context, byte[] buffer = null)
    {
        var fileHeader = (SlicerFileHeader)context;
        if (fileHeader.AntiAliasingLevel == 1)
        {
            return PixelRunCodec.DecodeMaskRuns(fileHeader.ResX, fileHeader.ResY, GetImageData(), 1);
        }

        byte[] pixels = new byte[fileHeader.ResX * fileHeader.ResY];
        // Each mask adds step to every pixel it covers. With 4 levels step is 64, so a pixel
        // covered by all four masks gets 64 + 64 + 64 + 63 = 255.
        byte step = (byte)(256 / fileHeader.AntiAliasingLevel);

        byte[] mask = PixelRunCodec.DecodeMaskRuns(fileHeader.ResX, fileHeader.ResY, GetImageData(), 1);
        for (int i = 0; i < mask.Length; i++)
        {
            if (mask[i] > 0)
            {
                pixels[i] += step;
            }
        }

        for (int level = 0; level < fileHeader.AntiAliasingLevel - 1; level++)
        {
            // The last auxiliary mask adds one less, so a fully covered pixel stops at 255 instead
            // of wrapping the byte to 0; with 2 levels that is 128 + 127.
            if (level == fileHeader.AntiAliasingLevel - 2)
            {
                step--;
            }
            mask = PixelRunCodec.DecodeMaskRuns(fileHeader.ResX, fileHeader.ResY, GetAuxiliaryBuffers()[level], 1);
            for (int i = 0; i < mask.Length; i++)
            {
                if (mask[i] > 0)
                {
                    pixels[i] += step;
                }
            }
        }
        return pixels;
    }

    public override void LoadBytes(byte[] pixels, ElementContext context)
    {
        var fileHeader = (SlicerFileHeader)context;
        byte minValue = 1;
        if (LayerIndex < fileHeader.BottomLayers)
        {
            exposureTime = fileHeader.BottomExposureTime;
        }
        else
        {
            exposureTime = fileHeader.ExposureTime;
        }
        zDownSpeed = fileHeader.ZDownSpeed;
        zUpHeight = fileHeader.ZUpHeight;
        layerThickness = fileHeader.ZThickness;
        header = new byte[8];

        SetImageData(PixelRunCodec.EncodeThresholdRuns(pixels, minValue));
        // Old auxiliary buffers are cleared first so that repeated calls do not append to them.
        GetAuxiliaryBuffers().Clear();
        if (fileHeader.AntiAliasingLevel > 1)
        {
            int step = 256 / fileHeader.AntiAliasingLevel;
            for (int level = 1; level < fileHeader.AntiAliasingLevel; level++)
            {
                // Thresholds rise by 256 / AntiAliasingLevel with an offset of 3; with 4 levels
                // the masks are cut at 67, 131 and 195.
                int threshold = level * step + 3;
                byte[] buffer = PixelRunCodec.EncodeThresholdRuns(pixels, (byte)threshold);
                GetAuxiliaryBuffers().Add(buffer);
            }
        }
        dataLength = (int)GetMemorySize();
    }
}
