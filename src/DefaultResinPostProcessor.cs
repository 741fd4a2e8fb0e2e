using System.Collections.Generic;
using System.Threading;

/// <summary>
/// The resin post-processor every slice job runs: adds up the lit pixels of all raster layers
/// (the resin actually cured) and reports a job in which no layer has a lit pixel.
/// </summary>
internal sealed class DefaultResinPostProcessor : LayerSetting
{
    private long exposedPixels;
    private int layers;

    /// <summary>Lit pixels over all layers.</summary>
    public long GetExposedPixels() => Interlocked.Read(ref exposedPixels);

    public override void CollectLayer(Layer layer, int layerIndex, int layerCount)
    {
        Interlocked.Increment(ref layers);
        if (layer is RasterLayer raster)
        {
            Interlocked.Add(ref exposedPixels, raster.ExposedArea);
        }
    }

    public override void ReportProblems(List<string> problems)
    {
        if (layers > 0 && GetExposedPixels() == 0)
        {
            problems.Add(ResourceStrings2.affectedLayerIndices + " 0-" + (layers - 1));
        }
    }
}
