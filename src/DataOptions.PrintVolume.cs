using SkiaSharp;

/// <summary>
/// Names the slice-file readers use when an opened file states its own print area, resolution and
/// layer count, and for the preview images.
/// </summary>
public abstract partial class DataOptions
{
    /// <summary>Pixel resolution stated by an opened file (0 x 0 until a file sets it).</summary>
    public int FileResolutionX { get; set; }

    public int FileResolutionY { get; set; }

    /// <summary>
    /// Takes the print area (in mm), the pixel resolution and the layer count from an opened
    /// file; the layer count decides how many layers the reader then reads.
    /// </summary>
    public void SetupPrintVolume(float widthMm, float depthMm, int resolutionX, int resolutionY, int layerCount)
    {
        SetSize(new Vector2(widthMm, depthMm));
        FileResolutionX = resolutionX;
        FileResolutionY = resolutionY;
        SetSliceCount(layerCount);
    }

    public void ReadLayerRangeFromFileLW(float widthMm, float depthMm, int resolutionX, int resolutionY, int layerCount) => SetupPrintVolume(widthMm, depthMm, resolutionX, resolutionY, layerCount);

    public void ReadLayers(float widthMm, float depthMm, int resolutionX, int resolutionY, int layerCount) => SetupPrintVolume(widthMm, depthMm, resolutionX, resolutionY, layerCount);

    public List<SKBitmap> GetPreviewImages()
    {
        if (GetPreviewBitmaps() == null)
            SetPreviewBitmaps(new List<SKBitmap>());
        return GetPreviewBitmaps();
    }

    public void SetPreviewImages(List<SKBitmap> images) => SetPreviewBitmaps(images);

    /// <summary>Empties the preview list; with dispose set, the bitmaps are disposed first.</summary>
    public void ClearAllPreviews(bool dispose)
    {
        List<SKBitmap> previews = GetPreviewImages();
        if (dispose)
        {
            foreach (SKBitmap bitmap in previews)
                bitmap?.Dispose();
        }
        previews.Clear();
    }
}
