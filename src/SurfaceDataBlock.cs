/*
 * Holds one layer's header values and run-encoded image bytes for a format whose layer table uses
 * 36-byte records. Each record is three floats, two ints and 16 reserved bytes (12 + 8 + 16).
 * ReadFromStream and WriteToStream move between that record and the data it points to. ToBytes and
 * FromBytes convert between the run encoding and raw pixels.
 */
using System;
using System.IO;
using SkiaSharp;

internal sealed class SurfaceDataBlock : LayerWriter {
    public float MinValue;
    public float MaxValue;
    public float Scale;
    public int DataOffset;
    public int DataLength;
    public byte[] Reserved;

    public SurfaceDataBlock(int index, float position, float height, float maxValue, float scale) : base(index, position, height, null)
    {
        // Bottom of the layer, clamped at zero; position 0.05 with height 0.1 gives 0.
        MinValue = System.Math.Max(0f, position - 0.5f * height);
        MaxValue = maxValue;
        Scale = scale;
    }

    public override void ReadFromStream(System.IO.Stream stream, SliceBase format)
    {
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        MinValue = reader.ReadSingle();
        MaxValue = reader.ReadSingle();
        Scale = reader.ReadSingle();
        DataOffset = reader.ReadInt32();
        DataLength = reader.ReadInt32();
        Reserved = reader.ReadBytes(16);
        // The current position is saved and restored after reading the data, so the caller's next
        // record read continues straight after this header.
        long position = reader.BaseStream.Position;
        // Rejects records whose data range is negative or runs past the end of the stream before
        // seeking.
        if (DataOffset < 0 || DataLength < 0 || (long)DataOffset + DataLength > reader.BaseStream.Length) {
            throw new System.IO.InvalidDataException();
        }
        reader.BaseStream.Position = DataOffset;
        SetData(reader.ReadBytes(DataLength));
        reader.BaseStream.Position = position;
    }

    public override void WriteToStream(System.IO.Stream stream, SliceBase format)
    {
        PhzFormat phz = (PhzFormat)format;
        // Data is placed wherever the stream currently is. The header is then written into this
        // layer's slot, e.g. layer 3 at LayerDefinitionsOffset + 108, and the stream returns to
        // the data position.
        DataOffset = (int)stream.Position;
        stream.Position = phz.LayerDefinitionsOffset + LayerIndex * 36;
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
        writer.Write(MinValue);
        writer.Write(MaxValue);
        writer.Write(Scale);
        writer.Write(DataOffset);
        writer.Write(GetData().Length);
        // The 16 reserved bytes are written as four zero ints, whatever `Reserved` holds.
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
        stream.Position = DataOffset;
        writer.Write(GetData());
    }

    public override byte[] ToBytes(SliceBase format, byte[] buffer = null)
    {
        PhzFormat phz = (PhzFormat)format;
        return PixelRunCodec.DecodeAlphaRuns(phz.ResolutionX, phz.ResolutionY, GetData());
    }

    /// <summary>
    /// Header fields are rebuilt from format settings. MinValue gets index × LayerHeight, MaxValue
    /// gets the exposure time and Scale gets the light-off delay. Layers below BottomLayerCount use
    /// the bottom values.
    /// </summary>
    public override void FromBytes(byte[] data, SliceBase format)
    {
        PhzFormat phz = (PhzFormat)format;
        MinValue = LayerIndex * phz.LayerHeight;
        if (LayerIndex < phz.BottomLayerCount) {
            MaxValue = phz.BottomExposureTime;
            Scale = phz.BottomLightOffDelay;
        } else {
            MaxValue = phz.ExposureTime;
            Scale = phz.LightOffDelay;
        }

        SetData(PixelRunCodec.EncodeHalvedRuns(data, phz.ResolutionX, phz.ResolutionY));
    }
}
