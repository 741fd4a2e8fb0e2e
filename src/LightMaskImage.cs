/// <summary>
/// The light-mask picture of a machine: the grid of brightness values (0..255, one per grid point, as text)
/// spread over the display's pixels. It is the machine's HeatmapRenderer under the names the light-mask editor uses.
/// </summary>
internal sealed class LightMaskImage
{
    private readonly HeatmapRenderer heatmap;

    /// <param name="pixelsX">Display width in pixels.</param>
    /// <param name="pixelsY">Display height in pixels.</param>
    /// <param name="pointsX">Grid points across.</param>
    /// <param name="pointsY">Grid points down.</param>
    /// <param name="sizeX">Display width in mm.</param>
    /// <param name="sizeY">Display height in mm.</param>
    /// <param name="byteValues">The grid's brightness values.</param>
    public LightMaskImage(int pixelsX, int pixelsY, int pointsX, int pointsY, float sizeX, float sizeY, string byteValues)
    {
        heatmap = new HeatmapRenderer(pixelsX, pixelsY, pointsX, pointsY, sizeX, sizeY, byteValues);
    }

    /// <summary>Renders the mask at display resolution.</summary>
    public SkiaSharp.SKBitmap Render()
    {
        return heatmap.RenderBitmap();
    }

    /// <summary>The per-machine path a mask file of this name is stored under.</summary>
    public static string GetExportPath(string fileName, Guid machineId)
    {
        return HeatmapRenderer.CreateKey(fileName, machineId);
    }
}

/// <summary>
/// Where light-mask files live for each machine.
/// </summary>
internal static class LightMaskFiles
{
    /// <summary>The per-machine path a mask file of this name is copied to.</summary>
    public static string GetMachineFilePath(string fileName, Guid machineId)
    {
        return HeatmapRenderer.CreateKey(fileName, machineId);
    }
}
