/*
 * Scans raster layers one at a time and records two kinds of suspect layer index in thread-safe
 * bags, so CollectLayer can be called from several threads at once. ReportProblems then turns
 * whatever was collected into a single HTML-style message with sorted index lists.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

class DefectSummary : LayerSetting
{
    public ConcurrentBag<int> FlaggedLayers = new ConcurrentBag<int>();
    public ConcurrentBag<int> LowResolutionLayers = new ConcurrentBag<int>();
    public override void ReportProblems(List<string> problems)
    {
        string body = string.Empty;

        if (FlaggedLayers.Count > 0)
        {
            body += "<p>" + ResourceStrings2.detectBottomSuspendedRegionErrorDescription;
            body += "<p>" + ResourceStrings2.affectedLayerIndices + " :<br>";
            // Bag order is unspecified, so indices are sorted before joining; for example, a bag
            // holding {7, 2, 5} prints "2, 5, 7".
            body += String.Join(", ", FlaggedLayers.OrderBy(a => a));
            body += "。" + Environment.NewLine;
        }
        if (LowResolutionLayers.Count > 0)
        {
            body += "<p>" + ResourceStrings2.detectSupportingBaseMissingCrossSectionProblem;
            body += "<p>" + ResourceStrings2.affectedLayerIndices + " :<br>";
            body += String.Join(", ", LowResolutionLayers.OrderBy(a => a));
            body += "。" + Environment.NewLine;
        }
        // Both sections go into one entry, and nothing is added when neither bag holds an index.
        if (!String.IsNullOrEmpty(body))
        {
            problems.Add(body);

        }
    }

    public override void CollectLayer(Layer layer, int layerIndex, int layerCount)
    {
        if (layer is RasterLayer)
        {
            var rasterLayer = layer as RasterLayer;
            // The last layer, at index layerCount - 1, is exempt from the zero-exposed-area check.
            if (rasterLayer.ExposedArea == 0 && layerIndex < layerCount - 1)
            {
                FlaggedLayers.Add(layerIndex);
            }
            if (rasterLayer.UnexposedArea < 1000)
            {
                LowResolutionLayers.Add(layerIndex);
            }
        }
    }
}
