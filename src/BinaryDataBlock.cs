/// <summary>
/// Holds one slice's 36-byte table entry (three floats, image offset, image length, 16-byte
/// checksum) and its run-encoded image. It reads the entry and seeks to the image, writes both
/// back, and converts between raw pixels and runs through PixelRunCodec, using the resolution and
/// timing values of the LayerImageFile passed as context.
/// </summary>
internal sealed class BinaryDataBlock:RasterLayer {
  public float BaseHeight;
  public float TopOffset;
  public float Height;
  public int DataOffset;
  public int DataLength;
  public byte[] Checksum;

  public BinaryDataBlock(int index,float position,float thickness,float topOffset,float height):base(index,position,thickness,null) {
    // Clamped at zero: position 0.05 with thickness 0.1 gives 0, and position 0.15 gives 0.1.
    BaseHeight = System.Math.Max(0.0f,position-0.5f*thickness);
    TopOffset = topOffset;
    Height = height;
  }


  public override void ReadRecord(System.IO.Stream stream,ElementContext context) {
    var reader = new System.IO.BinaryReader(stream);
    BaseHeight = reader.ReadSingle();
    TopOffset = reader.ReadSingle();
    Height = reader.ReadSingle();
    DataOffset = reader.ReadInt32();
    DataLength = reader.ReadInt32();
    Checksum = reader.ReadBytes(16);
    // The long cast keeps offset plus length from overflowing int, so a span past the end of the
    // stream is rejected before any seek.
    if(DataOffset<0 || DataLength<0 || (long)DataOffset+DataLength>reader.BaseStream.Length) {
      throw new System.IO.InvalidDataException();
    }
    // The position is restored afterwards so the caller can read the next table entry straight
    // after this one.
    var position = reader.BaseStream.Position;
    reader.BaseStream.Position = DataOffset;
    SetImageData(reader.ReadBytes(DataLength));
    reader.BaseStream.Position = position;
  }


  public override void Deserialize(System.IO.Stream stream,ElementContext context) {
    var file = (LayerImageFile)context;
    // Image bytes go at the current stream position. The header goes in table slot LayerTableOffset + SliceIndex *
    // 36. Afterwards the stream is left at the end of the image data.
    DataOffset = (int)stream.Position;
    stream.Position = file.LayerTableOffset + SliceIndex * 36;
    var writer = new System.IO.BinaryWriter(stream);
    writer.Write(BaseHeight);
    writer.Write(TopOffset);
    writer.Write(Height);
    writer.Write(DataOffset);
    writer.Write(GetImageData().Length);
    // Four zero ints fill the 16 checksum bytes, which brings the entry to exactly 36 bytes.
    writer.Write(0);
    writer.Write(0);
    writer.Write(0);
    writer.Write(0);
    stream.Position = DataOffset;
    writer.Write(GetImageData());
  }


  public override byte[] ProcessBytes(ElementContext context,byte[] data = null) {
    var file = (LayerImageFile)context;
    return(PixelRunCodec.ExpandRuns(file.ResolutionX,file.ResolutionY,GetImageData()));
  }


  public override void EncodePixels(byte[] data,ElementContext context) {
    var file = (LayerImageFile)context;
    // Bottom slices take the bottom timings. With 4 bottom layers, slices 0 to 3 do, and slice 3
    // at layer height 0.05 gets base height 0.15.
    BaseHeight = SliceIndex * file.LayerHeight;
    if(SliceIndex<file.BottomExposureLayers) {
      TopOffset = file.ExposureTimeBottom;
      Height = file.BottomLightOffDelay;
    } else {
      TopOffset = file.ExposureTimeSeconds;
      Height = file.LightOffDelay;
    }
    SetImageData(PixelRunCodec.EncodeRowRuns(data,file.ResolutionX,file.ResolutionY));
  }
}
