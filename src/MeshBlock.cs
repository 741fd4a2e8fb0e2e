/*
 * Holds one layer of a zip-based job in one of two forms, chosen once in the constructor from the
 * entry name: a run-encoded image, or binary outline segments when the name ends with the suffix
 * from the string table. Deserialize turns the entry's bytes into either raw encoded data or
 * header fields plus outlines, which it hands to AssignItems. Serialize first recomputes the
 * header summary from the current chunk list and then writes the same layout back. For image
 * layers, EncodeLayer stores encoded bytes for Serialize to write, and CreateBuffer expands them
 * into a pixel buffer sized by the job's settings manifest.
 */
using System.Linq;

internal sealed class MeshBlock : LayerWriter {
    /// <summary>
    /// When the chunk list is not empty, Serialize recomputes totalValue and the four bounds from
    /// it. Otherwise the values read by Deserialize, or zero, are written back.
    /// </summary>
    private float scale, tolerance, originX, originY, rotation, totalValue, minX, minY, maxX, maxY;
    /// <summary>
    /// Serialize sets revision to the outline count and polygonCount to the number of segment
    /// records, which is one per outline point. extraCount is only carried through.
    /// </summary>
    private uint flags, revision, polygonCount, extraCount;
    private string label;
    private bool structured;
    /// <summary>
    /// The getters return these arrays themselves, not copies, so changing the returned bytes
    /// changes what Serialize writes.
    /// </summary>
    private byte[] header = new byte[4], tag = new byte[4], digest = new byte[8], trailer = new byte[8];
    /// <summary>
    /// One layer entry of the Anycubic zip job. z is the layer's bottom; entries named with the
    /// vector suffix hold outlines instead of an image. Lift height and speed stay in the job's
    /// layer manifest.
    /// </summary>
    public MeshBlock(string entryName, int index, float exposureSeconds, float zBottomMm, float thicknessMm, float liftHeight, float liftSpeed)
        : base(index, zBottomMm + 0.5f * thicknessMm, thicknessMm, entryName) {
        // Seconds become milliseconds, so 2.5 s gives 2500. The base gets the layer's mid-height:
        // a 0.05 mm layer starting at 1.00 mm gets z 1.025.
        ExposureTimeMs = exposureSeconds * 1000f;
        SetLabel(entryName);
        // A null name gives an image layer. The mode chosen here decides which branch both
        // Deserialize and Serialize take.
        SetStructured(entryName != null && entryName.EndsWith(EncodedStringTable.LookupString(-2032627247)));
    }
    public float GetScale() { return scale; }
    public void SetScale(float value) { scale = value; }
    public uint GetFlags() { return flags; }
    public void SetFlags(uint value) { flags = value; }
    public float GetTolerance() { return tolerance; }
    public void SetTolerance(float value) { tolerance = value; }
    public float GetOriginX() { return originX; }
    public void SetOriginX(float value) { originX = value; }
    public float GetOriginY() { return originY; }
    public void SetOriginY(float value) { originY = value; }
    public float GetRotation() { return rotation; }
    public void SetRotation(float value) { rotation = value; }
    private string GetLabel() { return label; }
    private void SetLabel(string value) { label = value; }
    private bool GetStructured() { return structured; }
    private void SetStructured(bool value) { structured = value; }
    public byte[] GetHeader() { return header; }
    public void SetHeader(byte[] value) { header = value; }
    public float GetTotalValue() { return totalValue; }
    public void SetTotalValue(float value) { totalValue = value; }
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
    public uint GetRevision() { return revision; }
    public void SetRevision(uint value) { revision = value; }
    public byte[] GetDigest() { return digest; }
    public void SetDigest(byte[] value) { digest = value; }
    public uint GetPolygonCount() { return polygonCount; }
    public void SetPolygonCount(uint value) { polygonCount = value; }
    public uint GetExtraCount() { return extraCount; }
    public void SetExtraCount(uint value) { extraCount = value; }
    public byte[] GetTrailer() { return trailer; }
    public void SetTrailer(byte[] value) { trailer = value; }
    public override void Deserialize(System.IO.Stream stream, SliceBase job) {
        if (GetStructured()) {
            using (var reader = new System.IO.BinaryReader(stream)) {
                // The fixed part is 52 bytes: a 4-byte header, five floats, a 4-byte tag, the
                // revision, an 8-byte digest and two counts. The segment records follow it.
                SetHeader(reader.ReadBytes(4));
                SetTotalValue(reader.ReadSingle());
                SetMinX(reader.ReadSingle());
                SetMinY(reader.ReadSingle());
                SetMaxX(reader.ReadSingle());
                SetMaxY(reader.ReadSingle());
                SetTag(reader.ReadBytes(4));
                SetRevision(reader.ReadUInt32());
                SetDigest(reader.ReadBytes(8));
                SetPolygonCount(reader.ReadUInt32());
                SetExtraCount(reader.ReadUInt32());
                var spans = new System.Collections.Generic.List<Span2>();
                // polygonCount counts segment records of 17 bytes each: four floats and one
                // direction byte.
                for (var i = 0; i < GetPolygonCount(); i++) {
                    var x1 = reader.ReadSingle();
                    var y1 = reader.ReadSingle();
                    var x2 = reader.ReadSingle();
                    var y2 = reader.ReadSingle();
                    // A zero direction byte means the segment is stored end first, and the swap
                    // puts its start into Start. Serialize always writes 1, so its own output is
                    // never swapped.
                    if (reader.ReadByte() == 0) {
                        (x1, x2) = (x2, x1);
                        (y1, y2) = (y2, y1);
                    }
                    spans.Add(new Span2(new Vector33(x1, y1, LayerZ), new Vector33(x2, y2, LayerZ)));
                }
                // Serialize writes each outline as its run of segments, the last one ending on the
                // outline's first point, so each such run becomes one of the layer's outlines again,
                // carrying the layer's thickness as the slicer's outlines do (the volume is their area
                // times it).
                var outlines = new System.Collections.Generic.List<Chunk>();
                var points = new System.Collections.Generic.List<DoublePoint>();
                foreach (var span in spans) {
                    points.Add(new DoublePoint(span.Start.X, span.Start.Y));
                    // A run closes only on exact float equality. Serialize writes the closing
                    // point with the same float values as the first point, so its output closes
                    // here. Segments after the last closing one form no outline and are dropped.
                    if (span.End.X == points[0].X && span.End.Y == points[0].Y) {
                        outlines.Add(new Chunk(points, LayerZ, 0, false, LayerIndex, false, Guid.Empty, Guid.Empty, ThicknessMm));
                        points = new System.Collections.Generic.List<DoublePoint>();
                    }
                }
                // The rebuilt outlines become the layer's items, which Serialize later reads back
                // as the chunk list.
                AssignItems(outlines);
                // The trailer is read only after all segment records, so where it is read from
                // depends on polygonCount.
                SetTrailer(reader.ReadBytes(8));
            }
        } else using (var buffer = new System.IO.MemoryStream()) { stream.CopyTo(buffer); SetEncodedData(buffer.ToArray()); };
    }
    public override void Serialize(System.IO.Stream stream, SliceBase job) {
        // The cast throws InvalidCastException for any job that is not an AnycubicZipJob, and its
        // result is discarded.
        _ = (AnycubicZipJob)job;
        if (GetStructured()) {
            // Min and Max throw on an empty sequence, so with no outlines the summary fields keep
            // their current values.
            if (GetChunkList().Count > 0) {
                // Each chunk's volume is summed, which by the comment above is its area times the
                // layer thickness.
                SetTotalValue((float)GetChunkList().Sum(chunk => chunk.GetVolume()));
                SetMinX((float)GetChunkList().Min(chunk => chunk.Min.X));
                SetMinY((float)GetChunkList().Min(chunk => chunk.Min.Y));
                SetMaxX((float)GetChunkList().Max(chunk => chunk.Max.X));
                SetMaxY((float)GetChunkList().Max(chunk => chunk.Max.Y));
                SetRevision((uint)GetChunkList().Count);
                SetPolygonCount((uint)GetChunkList().Sum(chunk => chunk.PointList.Count));
            }
            using (var writer = new System.IO.BinaryWriter(stream)) {
                // Field order and byte lengths must match Deserialize: header and tag take 4
                // bytes, digest and trailer 8 (zero-filled in a new layer: the code gives no text).
                writer.Write(GetHeader());
                writer.Write(GetTotalValue());
                writer.Write(GetMinX());
                writer.Write(GetMinY());
                writer.Write(GetMaxX());
                writer.Write(GetMaxY());
                writer.Write(GetTag());
                writer.Write(GetRevision());
                writer.Write(GetDigest());
                writer.Write(GetPolygonCount());
                writer.Write(GetExtraCount());
                foreach (var chunk in GetChunkList())
                    for (var n = 0; n < chunk.PointList.Count; n++) {
                        // The modulo wraps the last point to the first, so a triangle writes 0 to
                        // 1, 1 to 2 and 2 to 0. That gives one record per point, matching
                        // polygonCount.
                        var next = (n + 1) % chunk.PointList.Count;
                        writer.Write((float)chunk.PointList[n].X);
                        writer.Write((float)chunk.PointList[n].Y);
                        writer.Write((float)chunk.PointList[next].X);
                        writer.Write((float)chunk.PointList[next].Y);
                        writer.Write((byte)1);
                    }
                writer.Write(GetTrailer());
            }
        } else {
            // The encoded bytes from EncodeLayer or Deserialize are written unchanged.
            using (var writer = new System.IO.BinaryWriter(stream)) writer.Write(GetEncodedData());
        }
    }
    public override byte[] CreateBuffer(SliceBase job, byte[] data = null) {
        var zipJob = (AnycubicZipJob)job;
        // With CompactNames set, the buffer is blank: aued times auee zero bytes, so 4 by 3 gives
        // 12, and the stored data is not decoded.
        if (zipJob.CompactNames) return new byte[(int)(zipJob.GetSettingsManifest().audt.aued * zipJob.GetSettingsManifest().audt.auee)];
        // Otherwise the stored runs are expanded, with aued and auee passed as the two dimensions.
        return PixelRunCodec.DecodeNibbleRuns((int)zipJob.GetSettingsManifest().audt.aued, (int)zipJob.GetSettingsManifest().audt.auee, GetEncodedData());
    }
    public override void EncodeLayer(byte[] data, SliceBase job) {
        _ = (AnycubicZipJob)job;
        // The raw image is run-encoded and stored, and Serialize writes it as it is for image
        // layers.
        SetEncodedData(PixelRunCodec.EncodeNibbleRuns(data));
    }
}
