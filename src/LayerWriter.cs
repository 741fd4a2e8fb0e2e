using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A raster layer of a PrintJob-side job (SliceBase): it rasterises its contours into the job's
/// pixel grid, keeps the layer as the job's own encoded bytes (GetEncodedData) plus optional level images
/// (GetLevelImageList, the anti-aliasing masks of some formats), and reads, writes, decodes and encodes them
/// through four steps each format overrides. The format classes override each step under one of
/// several names; each name's default passes on to the next, so whichever one a format overrides
/// is reached:
/// read ReadFrom -> ReadLayer -> ReadData/Deserialize/ReadContent/ReadStream/
/// ReadFromStream/ReadBody/Load; write WriteTo -> WriteLayer -> WriteData/Serialize/...;
/// decode RenderBytes -> DecodeLayer -> DecodeRleImage/Decode/RenderPixels/...;
/// encode EncodeBytes -> EncodeLayer -> SetDecodedPixels/SaveValuesInPNG/....
/// </summary>
public abstract class LayerWriter : BuildLayer
{
    private byte[] data;

    private List<byte[]> levelImages = new List<byte[]>();

    /// <summary>Exposed (white) pixels of the last rasterisation.</summary>
    public int ExposedPixelCount;

    /// <summary>Unexposed (black) pixels of the last rasterisation.</summary>
    public int UnexposedPixelCount;

    /// <summary>All pixels of the layer image.</summary>
    public int TotalPixelCount;

    protected LayerWriter(int layerIndex, float zMm, float thicknessMm, string filename = null)
        : base(layerIndex, zMm, thicknessMm, filename)
    {
    }

    // ---- the layer's values under the names the formats use ----

    public int LayerNo => LayerIndex;

    public int Index => LayerIndex;

    public float LayerZ => ZPositionMm;

    public float TopZ => ZTop;

    public string LayerFileName => Filename;

    public int WhitePixelCount => ExposedPixelCount;

    public List<Chunk> GetChunkList() => GetItems();

    public List<Chunk> GetChunks() => GetItems();

    // ---- encoded data ----

    /// <summary>The layer in the job's own encoding.</summary>
    public byte[] GetEncodedData() => data;

    public void SetEncodedData(byte[] value) => data = value;

    /// <summary>Further encoded images of the layer (anti-aliasing levels).</summary>
    public List<byte[]> GetLevelImageList() => levelImages;

    public void SetLevelImageList(List<byte[]> value) => levelImages = value;

    public byte[] GetData() => GetEncodedData();

    public void SetData(byte[] value) => SetEncodedData(value);

    public byte[] GetImageData() => GetEncodedData();

    public void SetImageData(byte[] value) => SetEncodedData(value);

    public byte[] GetRawData() => GetEncodedData();

    public void SetRawData(byte[] value) => SetEncodedData(value);

    public List<byte[]> GetLevelImages() => GetLevelImageList();

    /// <summary>Takes bytes an encoder already finished (filtered and encoded).</summary>
    public void SetBytes(byte[] value) => SetEncodedData(value);

    /// <summary>Length of the encoded layer with its level images.</summary>
    public virtual long GetEncodedSize()
    {
        long size = data != null ? data.Length : 0;
        if (levelImages != null)
        {
            foreach (byte[] image in levelImages)
            {
                size += image != null ? image.Length : 0;
            }
        }
        return size;
    }

    public override long GetEstimatedSize() => GetEncodedSize();

    /// <summary>Drops the encoded data, after which GetEstimatedSize reports zero.</summary>
    public override void Dispose()
    {
        data = null;
        levelImages = new List<byte[]>();
    }

    // ---- file name ----

    public override string ExpandFilenamePattern(string pattern, PrintJob job) => AppendSuffix(pattern, job);

    public virtual string AppendSuffix(string name, PrintJob job) => DecorateName(name, job);

    public virtual string DecorateName(string name, PrintJob job) => base.ExpandFilenamePattern(name, job);

    // ---- reading ----

    /// <summary>Reads the layer from stream (the job's layer record or file).</summary>
    public void ReadFrom(Stream stream, SliceBase job) => ReadLayer(stream, job);

    public virtual void ReadLayer(Stream stream, SliceBase job) => ReadData(stream, job);

    public virtual void ReadData(Stream stream, SliceBase job) => Deserialize(stream, job);

    public virtual void Deserialize(Stream stream, SliceBase job) => ReadContent(stream, job);

    public virtual void ReadContent(Stream stream, SliceBase job) => ReadStream(stream, job);

    public virtual void ReadStream(Stream stream, SliceBase job) => ReadFromStream(stream, job);

    public virtual void ReadFromStream(Stream stream, SliceBase job) => ReadBody(stream, job);

    public virtual void ReadBody(Stream stream, SliceBase job) => Load(stream, job);

    public virtual void Load(Stream stream, SliceBase job) => throw new NotSupportedException(GetType().Name + " does not read layers");

    // ---- writing ----

    /// <summary>Writes the layer to stream (the job's layer record or file).</summary>
    public void WriteTo(Stream stream, SliceBase job) => WriteLayer(stream, job);

    public virtual void WriteLayer(Stream stream, SliceBase job) => WriteData(stream, job);

    public virtual void WriteData(Stream stream, SliceBase job) => Serialize(stream, job);

    public virtual void Serialize(Stream stream, SliceBase job) => WriteContent(stream, job);

    public virtual void WriteContent(Stream stream, SliceBase job) => WriteStream(stream, job);

    public virtual void WriteStream(Stream stream, SliceBase job) => WriteToStream(stream, job);

    public virtual void WriteToStream(Stream stream, SliceBase job) => WriteBody(stream, job);

    public virtual void WriteBody(Stream stream, SliceBase job) => Save(stream, job);

    public virtual void Save(Stream stream, SliceBase job) => throw new NotSupportedException(GetType().Name + " does not write layers");

    // ---- decoding: encoded layer -> one byte per pixel ----

    /// <summary>The layer image, one byte per pixel, row-major; buffer is reused when given.</summary>
    public byte[] RenderBytes(SliceBase job, byte[] buffer) => DecodeLayer(job, buffer);

    public virtual byte[] DecodeLayer(SliceBase job, byte[] buffer = null) => DecodeRleImage(job, buffer);

    public virtual byte[] DecodeRleImage(SliceBase job, byte[] buffer = null) => Decode(job, buffer);

    public virtual byte[] Decode(SliceBase job, byte[] buffer = null) => RenderPixels(job, buffer);

    public virtual byte[] RenderPixels(SliceBase job, byte[] buffer = null) => GetDecodedPixels(job, buffer);

    public virtual byte[] GetDecodedPixels(SliceBase job, byte[] buffer = null) => DecodePixels(job, buffer);

    public virtual byte[] DecodePixels(SliceBase job, byte[] buffer = null) => DecodeImage(job, buffer);

    public virtual byte[] DecodeImage(SliceBase job, byte[] buffer = null) => CreateBuffer(job, buffer);

    public virtual byte[] CreateBuffer(SliceBase job, byte[] buffer = null) => ReadPixels(job, buffer);

    public virtual byte[] ReadPixels(SliceBase job, byte[] buffer = null) => ToBytes(job, buffer);

    public virtual byte[] ToBytes(SliceBase job, byte[] buffer = null) => EncodeImage(job, buffer);

    public virtual byte[] EncodeImage(SliceBase job, byte[] buffer = null) => GetBytes(job, buffer);

    public virtual byte[] GetBytes(SliceBase job, byte[] buffer = null) => throw new NotSupportedException(GetType().Name + " does not decode layers");

    // ---- encoding: one byte per pixel -> encoded layer ----

    /// <summary>Encodes the layer image (one byte per pixel) into the job's encoding.</summary>
    public void EncodeBytes(byte[] pixels, SliceBase job) => EncodeLayer(pixels, job);

    public virtual void EncodeLayer(byte[] pixels, SliceBase job) => SetDecodedPixels(pixels, job);

    public virtual void SetDecodedPixels(byte[] pixels, SliceBase job) => SaveValuesInPNG(pixels, job);

    public virtual void SaveValuesInPNG(byte[] pixels, SliceBase job) => EncodeImage(pixels, job);

    public virtual void EncodeImage(byte[] pixels, SliceBase job) => FromBytes(pixels, job);

    public virtual void FromBytes(byte[] pixels, SliceBase job) => SetImage(pixels, job);

    public virtual void SetImage(byte[] pixels, SliceBase job) => SetBytes(pixels, job);

    public virtual void SetBytes(byte[] pixels, SliceBase job) => throw new NotSupportedException(GetType().Name + " does not encode layers");

    // ---- image size of a read job ----

    /// <summary>Plate size (mm) and pixel size of the layer image, for jobs read from files.</summary>
    public Tuple<DPointF, IntPair> ReadImageInfo(SliceBase job) => ReadImageMetadata(job);

    public virtual Tuple<MachineSize, IntPair> ReadImageMetadata(SliceBase job) => GetImageSize(job);

    public virtual Tuple<Vector2, IntPair> GetImageSize(SliceBase job)
    {
        Vector3F plate = job.GetResolution();
        return new Tuple<Vector2, IntPair>(new Vector2(plate.X, plate.Y), job.GetImageSize());
    }

    // ---- rasterising ----

    /// <summary>The image the contours are drawn into; the formats with their own encoder override this.</summary>
    protected virtual BaseEncoder CreateImageHeader(SliceBase job, ItemPool pool) => CreateImageInfo(job, pool);

    protected virtual BaseEncoder CreateImageInfo(SliceBase job, ItemPool pool)
    {
        IntPair size = job.GetImageSize();
        return new ByteBuffer(LayerIndex, size.First, size.Second, pool);
    }

    /// <summary>
    /// Draws the layer's contours into a new image of the job's pixel grid (nonzero winding: outer
    /// outlines counter-clockwise, holes clockwise; negative contours subtract), with
    /// sqrt(samples) x sqrt(samples) coverage per pixel when anti-aliasing is on, hands the
    /// encoder the row writers, and counts the exposed pixels (ExposedPixelCount, UnexposedPixelCount, TotalPixelCount).
    /// </summary>
    public BaseEncoder Render(ItemPool pool, List<Chunk> contours, SliceBase job, AntiAliasSamples samples, List<ByteWriterBase> operations)
        => Rasterize(pool, contours, job, samples, operations);

    public BaseEncoder Rasterize(ItemPool pool, List<Chunk> contours, SliceBase job, AntiAliasSamples samples, List<ByteWriterBase> operations)
    {
        BaseEncoder image = CreateImageHeader(job, pool);
        image.SetRowFilters(operations, LayerIndex);
        IntPair size = job.GetImageSize();
        long exposed = 0;
        long valueSum = 0;
        int width = size.First;
        int height = size.Second;
        DPointF pixel = job.GetPixelSize();
        Vector3F plate = job.GetResolution();
        int perAxis = Math.Max(1, (int)Math.Round(Math.Sqrt((int)samples)));
        // The encoders pack a coverage level (0..MaxLevel of the job's sample mode) into the pixel byte.
        PixelPacker.SetMode(samples);

        // Edges in pixel units: x to the right, y down the image rows.
        List<double[]> edges = new List<double[]>();
        if (contours != null)
        {
            foreach (Chunk contour in contours)
            {
                if (contour == null || !contour.Enabled || contour.Points == null || contour.Points.Count < 3)
                {
                    continue;
                }
                int count = contour.Points.Count;
                // A negative contour (cut-out) counts against the winding of what it covers.
                double sign = contour.IsNegative ? -1.0 : 1.0;
                for (int i = 0; i < count; i++)
                {
                    DoublePoint a = contour.Points[i];
                    DoublePoint b = contour.Points[(i + 1) % count];
                    double ax = ToColumn(a.X, plate.X, pixel.X, width, job.FlipX);
                    double bx = ToColumn(b.X, plate.X, pixel.X, width, job.FlipX);
                    double ay = ToRow(a.Y, plate.Y, pixel.Y, height, job.FlipY);
                    double by = ToRow(b.Y, plate.Y, pixel.Y, height, job.FlipY);
                    if (ay != by)
                    {
                        edges.Add(new[] { ax, ay, bx, by, sign });
                    }
                }
            }
        }

        float[] coverage = new float[width];
        byte[] row = new byte[width];
        List<KeyValuePair<double, int>> crossings = new List<KeyValuePair<double, int>>();
        float weight = 1f / (perAxis * perAxis);
        for (int y = 0; y < height; y++)
        {
            Array.Clear(coverage, 0, width);
            bool any = false;
            for (int s = 0; s < perAxis; s++)
            {
                double sampleY = y + (s + 0.5) / perAxis;
                crossings.Clear();
                foreach (double[] e in edges)
                {
                    double y0 = e[1];
                    double y1 = e[3];
                    if ((sampleY >= y0 && sampleY < y1) || (sampleY >= y1 && sampleY < y0))
                    {
                        double x = e[0] + (sampleY - y0) * (e[2] - e[0]) / (y1 - y0);
                        crossings.Add(new KeyValuePair<double, int>(x, (y1 > y0 ? 1 : -1) * (int)e[4]));
                    }
                }
                if (crossings.Count < 2)
                {
                    continue;
                }
                crossings.Sort((p, q) => p.Key.CompareTo(q.Key));
                int winding = 0;
                for (int c = 0; c < crossings.Count - 1; c++)
                {
                    winding += crossings[c].Value;
                    if (winding == 0)
                    {
                        continue;
                    }
                    any = true;
                    AddSpan(coverage, crossings[c].Key, crossings[c + 1].Key, perAxis, weight);
                }
            }
            if (!any)
            {
                continue;
            }
            image.BeginRow(y);
            for (int x = 0; x < width; x++)
            {
                row[x] = (byte)Math.Min(PixelPacker.MaxLevel, (int)Math.Round(coverage[x] * PixelPacker.MaxLevel));
            }
            int start = 0;
            while (start < width)
            {
                int end = start;
                while (end + 1 < width && row[end + 1] == row[start])
                {
                    end++;
                }
                if (row[start] != 0)
                {
                    image.WriteRepeat(start, y, end, row[start], perAxis > 1, ref exposed, ref valueSum);
                }
                start = end + 1;
            }
            image.EndRow(y);
        }
        TotalPixelCount = width * height;
        ExposedPixelCount = (int)exposed;
        UnexposedPixelCount = TotalPixelCount - ExposedPixelCount;
        return image;
    }

    private static double ToColumn(double x, float plateWidth, float pixelWidth, int width, bool flip)
    {
        // The plate's centre is the origin; column 0 is its left edge.
        double column = (x + plateWidth / 2.0) / pixelWidth;
        return flip ? width - column : column;
    }

    private static double ToRow(double y, float plateHeight, float pixelHeight, int height, bool flip)
    {
        // Row 0 is the plate's far (top) edge unless the machine flips Y.
        double row = (y + plateHeight / 2.0) / pixelHeight;
        return flip ? row : height - row;
    }

    /// <summary>Adds the covered part of each pixel of the span from x0 to x1 on one sub-row.</summary>
    private static void AddSpan(float[] coverage, double x0, double x1, int perAxis, float weight)
    {
        int width = coverage.Length;
        if (perAxis == 1)
        {
            // Without anti-aliasing a pixel is set when its centre lies inside.
            int first = Math.Max(0, (int)Math.Ceiling(x0 - 0.5));
            int last = Math.Min(width - 1, (int)Math.Ceiling(x1 - 0.5) - 1);
            for (int x = first; x <= last; x++)
            {
                coverage[x] = 1f;
            }
            return;
        }
        for (int s = 0; s < perAxis; s++)
        {
            double offset = (s + 0.5) / perAxis;
            int first = Math.Max(0, (int)Math.Ceiling(x0 - offset));
            int last = Math.Min(width - 1, (int)Math.Ceiling(x1 - offset) - 1);
            for (int x = first; x <= last; x++)
            {
                coverage[x] += weight;
            }
        }
    }
}
