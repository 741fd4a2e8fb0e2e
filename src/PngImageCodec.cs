using System;
using System.IO;

/// <summary>
/// Layer of the PNG-folder job (SliceDocument, CwsPrintFile) in the scene layer, as PngCodec is
/// the AppHost layer's: the rendered layer is encoded at the job's bit depth (8, 24 or 32), packed
/// three bytes to a pixel when the job mirrors X.
/// </summary>
internal sealed class PngImageCodec : RasterLayer
{
    public PngImageCodec(int index, float height, float thickness, string name = null) : base(index, height, thickness, name)
    {
    }

    public override string ReplaceTokens(string a, DataOptions d)
    {
        return base.ReplaceTokens(a, d) + ResourceStrings.GetString(1582502960);
    }

    protected override ILayerData CreateOutput(ElementContext a, ChunkHeader d)
    {
        // The cast throws if the job is not a SliceDocument.
        SliceDocument document = (SliceDocument)a;
        return new PngImageWriter(a.GetImageSize(), a.GetPixelPitch(), document.GetBitDepth(), document.IsMirrorX());
    }

    public override void ReadRecord(Stream a, ElementContext d)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            a.CopyTo(memoryStream);
            SetImageData(memoryStream.ToArray());
        }
    }

    public override void Deserialize(Stream a, ElementContext d) => a.Write(GetImageData(), 0, GetImageData().Length);

    /// <summary>
    /// One byte per pixel, row-major, from the first channel of each PNG pixel; mirrored 24-bit
    /// rows are copied raw, three buffer bytes to a pixel.
    /// </summary>
    public override byte[] ProcessBytes(ElementContext a, byte[] d = null)
    {
        SliceDocument document = (SliceDocument)a;
        using (MemoryStream memoryStream = new MemoryStream(GetImageData()))
        {
            Hjg.Pngcs.PngReader pngReader = new Hjg.Pngcs.PngReader(memoryStream);
            int cols = pngReader.ImgInfo.Cols;
            int rows = pngReader.ImgInfo.Rows;
            int width = document.GetImageSize().Width;
            if (d == null)
                d = new byte[width * document.GetImageSize().Second];
            int step = document.GetBitDepth() / 8;
            byte[] row = new byte[step * cols];
            for (int i = 0; i < rows; i++)
            {
                pngReader.ReadRowByte(row, i);
                if (step == 1 || document.IsMirrorX())
                {
                    Array.Copy(row, 0, d, i * width, row.Length);
                    continue;
                }
                for (int j = 0; j < cols; j++)
                    d[i * width + j] = row[j * step];
            }
            pngReader.End();
            return d;
        }
    }
}
