/*
 * Stores a raster layer's start height, extent, depth and where its image bytes sit in a stream.
 * One override reads a 36-byte definition entry and then follows its offset to the image bytes;
 * the other writes the entry into the definitions table at this layer's index and puts the image
 * bytes at the stream's current position. The last two overrides convert between stored bytes and
 * pixel data through PixelRunCodec at the context's resolution.
 */
using System;
using System.IO;

internal sealed class GeometryRecord : RasterLayer
{
	public float Start;

	public float Extent;

	public float Depth;

	public int DataOffset;

	public int DataLength;

	public byte[] HeaderBytes;

	public GeometryRecord(int index, float height, float thickness, float extent, float depth)
		: base(index, height, thickness, null)
	{
		// Half the thickness below the height, clamped at zero: height 0.1 and thickness 0.05 give
		// 0.075, while height 0.01 gives 0.
		Start = Math.Max(0f, height - 0.5f * thickness);
		Extent = extent;
		Depth = depth;
	}

	public override void Serialize(Stream stream, ElementContext context)
	{
		BinaryReader binaryReader = new BinaryReader(stream);
		Start = binaryReader.ReadSingle();
		Extent = binaryReader.ReadSingle();
		Depth = binaryReader.ReadSingle();
		DataOffset = binaryReader.ReadInt32();
		DataLength = binaryReader.ReadInt32();
		HeaderBytes = binaryReader.ReadBytes(16);
		// The position just past the 36-byte entry is saved and restored, so the caller can go on
		// reading entries after the jump to DataOffset.
		long position = binaryReader.BaseStream.Position;
		binaryReader.BaseStream.Position = DataOffset;
		SetImageData(binaryReader.ReadBytes(DataLength));
		binaryReader.BaseStream.Position = position;
	}

	public override void Deserialize(Stream stream, ElementContext context)
	{
		ShapeDataContext shapeContext = (ShapeDataContext)(object)context;
		// The image bytes go wherever the stream stands on entry; the entry for Index 2 is written
		// at LayerDefinitionsOffset + 72.
		DataOffset = (int)stream.Position;
		stream.Position = shapeContext.LayerDefinitionsOffset + Index * 36;
		BinaryWriter binaryWriter = new BinaryWriter(stream);
		binaryWriter.Write(Start);
		binaryWriter.Write(Extent);
		binaryWriter.Write(Depth);
		binaryWriter.Write(DataOffset);
		binaryWriter.Write(GetImageData().Length);
		// These four zero ints fill the 16 bytes that the reading method takes as HeaderBytes,
		// keeping every entry 36 bytes long.
		binaryWriter.Write(0);
		binaryWriter.Write(0);
		binaryWriter.Write(0);
		binaryWriter.Write(0);
		stream.Position = DataOffset;
		// A positive context value sends the image bytes through ApplyKeystream with this layer's
		// index; otherwise they are written as they are.
		if (shapeContext.GetDataOffset() > 0)
		{
			byte[] value = KeystreamGenerator.ApplyKeystream(shapeContext.GetDataOffset(), (uint)Index, GetImageData());
			binaryWriter.Write(value);
		}
		else
		{
			binaryWriter.Write(GetImageData());
		}
	}

	public override byte[] ProcessBytes(ElementContext context, byte[] data = null)
	{
		ShapeDataContext shapeContext = (ShapeDataContext)(object)context;
		return PixelRunCodec.DecodeAlphaRuns(shapeContext.ResolutionX, shapeContext.ResolutionY, GetImageData());
	}

	public override void LoadBytes(byte[] data, ElementContext context)
	{
		ShapeDataContext shapeContext = (ShapeDataContext)(object)context;
		SetImageData(PixelRunCodec.EncodeHalvedRuns(data, shapeContext.ResolutionX, shapeContext.ResolutionY));
	}
}
