/*
 * Stores one slice layer as PNG bytes in the base class's encoded data and converts between that
 * and a flat pixel buffer using Pngcs. EncodeLayer turns a row-major pixel array into an 8-bit
 * grayscale PNG, and ReadPixels decodes it back into the same layout. ReadFromStream and
 * WriteToStream move the encoded bytes to and from streams unchanged. Dimensions and bit depth
 * come from the slice, cast to PngImage.
 */
using System;
using System.IO;
using Hjg.Pngcs;

internal sealed class PngLayerImage : LayerWriter {
    public PngLayerImage(int layerIndex, float zMm, float thicknessMm, string filename) : base(layerIndex, zMm, thicknessMm, filename) { }

    private byte[] pngData;
    private byte[] rawPixels;
    private bool useFilter;
    private bool preserveMetadata;

    public byte[] GetPngData() {
        return pngData;
    }

    public void SetPngData(byte[] data) {
        pngData = data;
    }

    public byte[] GetRawPixels() {
        return rawPixels;
    }

    public void SetRawPixels(byte[] data) {
        rawPixels = data;
    }

    public bool GetUseFilter() {
        return useFilter;
    }

    public void SetUseFilter(bool value) {
        useFilter = value;
    }

    public bool GetPreserveMetadata() {
        return preserveMetadata;
    }

    public void SetPreserveMetadata(bool value) {
        preserveMetadata = value;
    }

    public override string DecorateName(string name, PrintJob job) {
        return base.DecorateName(name, job) + EncodedStringTable.LookupString(-2032513189);
    }

    protected override BaseEncoder CreateImageInfo(SliceBase slice, ItemPool pool) {
        PngImage image = (PngImage)slice;
        return new PngImageEncoder(slice.GetImageSize(), slice.GetPixelsPerInch(), image.GetBitsPerPixel(), false);
    }

    public override void ReadFromStream(Stream stream, SliceBase slice) {
        // The whole stream is buffered in memory and its bytes replace the encoded data; nothing
        // is decoded here.
        using (MemoryStream buffer = new MemoryStream()) {
            stream.CopyTo(buffer);
            SetEncodedData(buffer.ToArray());
        }
    }

    public override void WriteToStream(Stream stream, SliceBase slice) {
        stream.Write(GetEncodedData(), 0, GetEncodedData().Length);
    }

    public override byte[] ReadPixels(SliceBase slice, byte[] pixels = null) {
        PngImage image = (PngImage)slice;
        using (MemoryStream stream = new MemoryStream(GetEncodedData())) {
            PngReader reader = new PngReader(stream);
            ImageInfo info = reader.ImgInfo;
            int columns = info.Cols;
            int rows = info.Rows;
            if (pixels == null) {
                // Allocated only when the caller passes no buffer: width times height bytes, taken
                // from the slice rather than from the PNG header.
                pixels = new byte[image.GetImageSize().First * image.GetImageSize().Second];
            }

            // The row length is bytes per pixel times the PNG column count. For example, 8 bits
            // and 1440 columns give 1440 bytes, and row y lands at offset y*1440.
            byte[] row = new byte[image.GetBitsPerPixel() / 8 * columns];
            for (int y = 0; y < rows; y++) {
                reader.ReadRowByte(row, y);
                // Rows are copied out only for 8-bit slices. At other depths the rows are read,
                // but the buffer is returned as allocated or passed in.
                if (image.GetBitsPerPixel() == 8) {
                    Array.Copy(row, 0, pixels, y * columns, row.Length);
                }
            }

            reader.End();
            return pixels;
        }
    }

    public override void EncodeLayer(byte[] pixels, SliceBase slice) {
        PngImage image = (PngImage)slice;
        int width = image.GetImageSize().First;
        int height = image.GetImageSize().Second;
        using (MemoryStream stream = new MemoryStream()) {
            // Pngcs ImageInfo arguments: width, height, 8-bit depth, no alpha, grayscale, not
            // indexed.
            ImageInfo info = new ImageInfo(width, height, 8, false, true, false);
            PngWriter writer = new PngWriter(stream, info);
            byte[] row = new byte[image.GetBitsPerPixel() / 8 * width];
            for (int y = 0; y < height; y++) {
                // Row y starts at y*width in the source, which is the same layout ReadPixels
                // writes.
                Array.Copy(pixels, y * width, row, 0, row.Length);
                writer.WriteRowByte(row, y);
            }

            writer.End();
            SetEncodedData(stream.ToArray());
        }
    }

    public override Tuple<Vector2, IntPair> GetImageSize(SliceBase slice) {
        _ = (SliceImageExporter)slice;
        using (MemoryStream stream = new MemoryStream(GetEncodedData())) {
            ImageInfo info = new PngReader(stream).ImgInfo;
            IntPair size = new IntPair(info.Cols, info.Rows);
            // The physical size comes from the machine's SizeX and SizeY, and the pixel size comes
            // from the PNG header.
            return new Tuple<Vector2, IntPair>(new Vector2(SceneState.GetMachine().SizeX, SceneState.GetMachine().SizeY), size);
        }
    }
}
