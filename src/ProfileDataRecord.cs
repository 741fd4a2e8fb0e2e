/*
 * Stores one raster layer either as encoded image bytes or as vector contours, and moves it to and
 * from a binary stream. The hasVectorData flag picks the branch. Serialize reads the stream into
 * either the image buffer or a header, an edge list and a footer, and Deserialize writes the same
 * shape back. In the vector form, contours are rebuilt from edges that close on their first point,
 * and Deserialize first recomputes the header's area, bounds and counts from the current contours.
 * ProcessBytes and LoadBytes convert between the stored image bytes and a full pixel array through
 * PixelRunCodec.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class ProfileDataRecord : RasterLayer
{
    private float scale;
    private uint version;
    private float offsetX;
    private float offsetY;
    private float rotation;
    private float opacity;
    private string description;
    /// <summary>
    /// Chooses the branch in both Serialize and Deserialize: true means header, edges and footer,
    /// and false means the raw image bytes.
    /// </summary>
    private bool hasVectorData;
    /// <summary>
    /// Signature, tag, checksum and footer are opaque blocks of 4, 4, 8 and 8 bytes. They are read
    /// and written back as they are and are never interpreted here.
    /// </summary>
    private byte[] signature;
    private float ink;
    private float minX;
    private float minY;
    private float maxX;
    private float maxY;
    private byte[] tag;
    private uint strokeCount;
    private byte[] checksum;
    private uint pointCount;
    /// <summary>
    /// Read and written unchanged; nothing in this class updates it.
    /// </summary>
    private uint timestamp;
    private byte[] footer;

    /// <summary>A layer at its index, height and thickness, as the sibling layer records take.</summary>
    public ProfileDataRecord(int index, float height, float thickness) : base(index, height, thickness, null)
    {
    }

    public float GetScale() { return scale; }
    public void SetScale(float value) { scale = value; }

    public uint GetVersion() { return version; }
    public void SetVersion(uint value) { version = value; }

    public float GetOffsetX() { return offsetX; }
    public void SetOffsetX(float value) { offsetX = value; }

    public float GetOffsetY() { return offsetY; }
    public void SetOffsetY(float value) { offsetY = value; }

    public float GetRotation() { return rotation; }
    public void SetRotation(float value) { rotation = value; }

    public float GetOpacity() { return opacity; }
    public void SetOpacity(float value) { opacity = value; }

    private string GetDescription() { return description; }
    private void SetDescription(string value) { description = value; }

    private bool HasVectorData() { return hasVectorData; }
    private void SetHasVectorData(bool value) { hasVectorData = value; }

    public byte[] GetSignature() { return signature; }
    public void SetSignature(byte[] value) { signature = value; }

    public float GetInk() { return ink; }
    public void SetInk(float value) { ink = value; }

    public float GetMinX() { return minX; }
    public void SetMinX(float value) { minX = value; }

    public float GetMinY() { return minY; }
    public void SetMinY(float value) { minY = value; }

    public float GetMaxX() { return maxX; }
    public void SetMaxX(float value) { maxX = value; }

    public float GetMaxY() { return maxY; }
    public void SetMaxY(float value) { maxY = value; }

    public byte[] GetTag() { return tag; }
    public void SetTag(byte[] value) { tag = value; }

    public uint GetStrokeCount() { return strokeCount; }
    public void SetStrokeCount(uint value) { strokeCount = value; }

    public byte[] GetChecksum() { return checksum; }
    public void SetChecksum(byte[] value) { checksum = value; }

    public uint GetPointCount() { return pointCount; }
    public void SetPointCount(uint value) { pointCount = value; }

    public uint GetTimestamp() { return timestamp; }
    public void SetTimestamp(uint value) { timestamp = value; }

    public byte[] GetFooter() { return footer; }
    public void SetFooter(byte[] value) { footer = value; }

    public override void Serialize(Stream stream, ElementContext context)
    {
        if (HasVectorData())
        {
            // The header is 48 bytes: a 4-byte signature, five 4-byte floats, a 4-byte tag, a
            // 4-byte stroke count, an 8-byte checksum, a 4-byte point count and a 4-byte
            // timestamp. Disposing the reader also closes the stream.
            using (var reader = new BinaryReader(stream))
            {
                SetSignature(reader.ReadBytes(4));
                SetInk(reader.ReadSingle());
                SetMinX(reader.ReadSingle());
                SetMinY(reader.ReadSingle());
                SetMaxX(reader.ReadSingle());
                SetMaxY(reader.ReadSingle());
                SetTag(reader.ReadBytes(4));
                SetStrokeCount(reader.ReadUInt32());
                SetChecksum(reader.ReadBytes(8));
                SetPointCount(reader.ReadUInt32());
                SetTimestamp(reader.ReadUInt32());

                var segments = new List<PointPair>();
                // Each of the pointCount records is 17 bytes: start x, start y, end x and end y as
                // floats, plus one flag byte. A pointCount of 3 gives 51 bytes before the 8-byte
                // footer.
                for (int i = 0; i < GetPointCount(); i++)
                {
                    float x1 = reader.ReadSingle();
                    float y1 = reader.ReadSingle();
                    float x2 = reader.ReadSingle();
                    float y2 = reader.ReadSingle();
                    // A flag of 0 marks an edge stored end-first, so its ends are swapped to
                    // restore its direction; Deserialize always writes 1.
                    if (reader.ReadByte() == 0)
                    {
                        float swapX = x1;
                        x1 = x2;
                        x2 = swapX;
                        float swapY = y1;
                        y1 = y2;
                        y2 = swapY;
                    }
                    // Both ends take the layer's own Z, since the stream holds only x and y.
                    segments.Add(new PointPair(new Vector3(x1, y1, Z), new Vector3(x2, y2, Z)));
                }

                // Deserialize writes each contour as a run of edges; a run ends with the edge that
                // returns to its first point, and that run becomes one contour again.
                var contours = new List<Contour>();
                var outline = new List<Point2D>();
                foreach (PointPair segment in segments)
                {
                    // Only each edge's start point is kept, and the end point serves just to
                    // detect closure by exact float equality. Edges A→B, B→C, C→A give the outline
                    // A, B, C, and the third edge ends on A, which closes it. Edges after the last
                    // closing edge stay in outline and are not added.
                    outline.Add(new Point2D(segment.Start.X, segment.Start.Y));
                    if (segment.End.X == outline[0].X && segment.End.Y == outline[0].Y)
                    {
                        contours.Add(new Contour(outline, Z, 0, false, LayerIndex, false, System.Guid.Empty, System.Guid.Empty, Thickness));
                        outline = new List<Point2D>();
                    }
                }
                // Replaces the layer's contours with the rebuilt list, which is empty when
                // pointCount is 0.
                SetContours(contours);

                SetFooter(reader.ReadBytes(8));
            }
        }
        else
        {
            // A layer without vector data takes the rest of the stream verbatim as its encoded
            // image bytes.
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                SetImageData(buffer.ToArray());
            }
        }
    }

    public override void Deserialize(Stream stream, ElementContext context)
    {
        if (!HasVectorData())
        {
            using (var writer = new BinaryWriter(stream))
            {
                // The image bytes are written with no length prefix, to match Serialize, which
                // reads to the end of the stream.
                writer.Write(GetImageData());
            }
            return;
        }

        // With no contours, the header keeps whatever values were last read or set, so an empty
        // layer writes its old area, bounds and counts.
        if (GetContours().Count > 0)
        {
            SetInk((float)GetContours().Sum(c => c.GetArea()));
            SetMinX((float)GetContours().Min(c => c.Min.X));
            SetMinY((float)GetContours().Min(c => c.Min.Y));
            SetMaxX((float)GetContours().Max(c => c.Max.X));
            SetMaxY((float)GetContours().Max(c => c.Max.Y));
            SetStrokeCount((uint)GetContours().Count);
            // The point count equals the number of edges written below, because each contour
            // writes one edge per point.
            SetPointCount((uint)GetContours().Sum(c => c.Points.Count));
        }

        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(GetSignature());
            writer.Write(GetInk());
            writer.Write(GetMinX());
            writer.Write(GetMinY());
            writer.Write(GetMaxX());
            writer.Write(GetMaxY());
            writer.Write(GetTag());
            writer.Write(GetStrokeCount());
            writer.Write(GetChecksum());
            writer.Write(GetPointCount());
            writer.Write(GetTimestamp());

            foreach (Contour contour in GetContours())
            {
                for (int i = 0; i < contour.Points.Count; i++)
                {
                    // The modulo wraps the last point back to the first. A contour of n points
                    // therefore writes n edges, and the last edge ends on the start, which is what
                    // Serialize looks for to close the contour.
                    int next = (i + 1) % contour.Points.Count;
                    writer.Write((float)contour.Points[i].X);
                    writer.Write((float)contour.Points[i].Y);
                    writer.Write((float)contour.Points[next].X);
                    writer.Write((float)contour.Points[next].Y);
                    writer.Write((byte)1);
                }
            }

            writer.Write(GetFooter());
        }
    }

    public override byte[] ProcessBytes(ElementContext context, byte[] data = null)
    {
        // The printer's resolution is the job's machine's pixel grid; a layer without image data
        // is blank.
        var printer = context.GetMachine();
        // The blank array has one byte per pixel, so a 1920 by 1080 machine gives 2,073,600 zero
        // bytes.
        if (GetImageData() == null)
            return new byte[printer.PixelsX * printer.PixelsY];

        return PixelRunCodec.DecodeNibbleRuns(printer.PixelsX,
            printer.PixelsY, GetImageData());
    }

    public override void LoadBytes(byte[] data, ElementContext context)
    {
        // Stores the pixels encoded by PixelRunCodec; ProcessBytes later decodes them using the
        // machine's pixel width and height.
        SetImageData(PixelRunCodec.EncodeNibbleRuns(data));
    }
}
