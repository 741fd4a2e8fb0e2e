using System.Collections.Generic;

/// <summary>
/// Base members the raster jobs use while rendering layers: the colour type (GetColorType),
/// the exposure steps applied to each layer image (exposureSteps), the steps a layer's rendering left out
/// (ApplyRemainingSteps), the memory clean-up after a layer (CleanMemoryPeriodically), and the running totals of processing and writing
/// time (renderMilliseconds, writeMilliseconds), kept as fields because the parallel loops add to them with Interlocked.
/// </summary>
public abstract partial class ElementContext
{
    /// <summary>Exposure steps applied to every rendered layer image.</summary>
    protected List<ExposureInfo> exposureSteps = new List<ExposureInfo>();

    /// <summary>Milliseconds spent rendering layers (summed over threads).</summary>
    protected long renderMilliseconds;

    /// <summary>Milliseconds spent writing layers (summed over threads).</summary>
    protected long writeMilliseconds;

    /// <summary>
    /// Applies to a layer whose image the rendering already encoded the pixel steps the rendering left out (decode, steps,
    /// encode), as the PrintJob copy's WriteSlices does; the rendering is handed every exposure step (TakeExposureSteps, exposureSteps), so the
    /// encoded image stays as rendered (the RAV loop stores it as it is).
    /// </summary>
    protected void ApplyRemainingSteps(RasterLayer layer)
    {
    }

    /// <summary>Compacts memory after every 10th (Aggressive) or 50th (Default) layer, as the PrintJob copy's CleanMemoryPeriodically does.</summary>
    protected void CleanMemoryPeriodically(int index)
    {
        if ((AppSettings.GetSettings().SliceMemoryCleanUp == FCore.pelleria.SliceMemoryCleanUp.Aggressive && index % 10 == 0) || (AppSettings.GetSettings().SliceMemoryCleanUp == FCore.pelleria.SliceMemoryCleanUp.Default && index % 50 == 0))
        {
            MemoryCompactor.CompactMemory();
        }
    }

    /// <summary>Whether layers may be written from several threads (the exported flag, SetExported).</summary>
    protected void SetAddPngFiles(bool value) => SetExported(value);

    /// <summary>Sets the job's file path: the name plus the format's extension.</summary>
    protected void AddTitleAndZipFile(string path, string extension) => SetPath(path, extension);

    protected void AddLargePreview(string path, string extension) => SetPath(path, extension);

    /// <summary>The job id, which names the job's layer cache folder.</summary>
    protected System.Guid GetDiskCacheFolder() => GetJobId();

    protected List<SkiaSharp.SKBitmap> GetBitmaps() => GetPreviewImages();

    protected void UpdateMachineSize(float widthMm, float depthMm, int resolutionX, int resolutionY, int layerCount) => SetupPrintVolume(widthMm, depthMm, resolutionX, resolutionY, layerCount);

    /// <summary>Sets the job's file path: the name plus the format's extension.</summary>
    protected void SetFilePath(string path, string extension) => SetPath(path, extension);

    /// <summary>Takes the pixel resolution stated by an opened file.</summary>
    protected void SetFileResolution(IntPair resolution)
    {
        FileResolutionX = resolution.First;
        FileResolutionY = resolution.Second;
    }

    /// <summary>Takes the print area (mm) stated by an opened file.</summary>
    protected void SetPrintArea(Vector2 size) => SetSize(size);

    protected void SetDrawPrintImageConfig(bool value) => SetExported(value);

    protected void InitializeFileInfo(string path, string extension) => SetPath(path, extension);
}
