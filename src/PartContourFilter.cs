using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Picks the contours of one part out of sliced layers, for the per-part contour export
/// (ModelExporter2 in ModelExporter2.cs).
/// </summary>
internal static class PartContourFilter
{
    /// <summary>
    /// New layers (same index, height, thickness, file name and exposure) holding only the contours
    /// of the part with the given id: supportsOnly keeps only its support contours, modelOnly only
    /// its model contours, and with both false every contour of the part is kept.
    /// </summary>
    public static List<BuildLayer> ForPart(Guid objectId, bool supportsOnly, bool modelOnly, List<BuildLayer> layers)
    {
        List<BuildLayer> result = new List<BuildLayer>(layers.Count);
        foreach (BuildLayer layer in layers)
        {
            MemorySizeEstimator copy = new MemorySizeEstimator(layer.LayerIndex, layer.ZPositionMm, layer.ThicknessMm, layer.Filename);
            copy.ExposureTimeMs = layer.ExposureTimeMs;
            copy.SetItems(layer.GetItems()
                .Where(c => c.ObjectId == objectId && (!supportsOnly || c.IsSupport) && (!modelOnly || !c.IsSupport))
                .ToList());
            result.Add(copy);
        }
        return result;
    }
}
