/*
 * Adds extra contours to each slice layer, covering parts of the layer above that this layer does
 * not cover. Process runs once per layer and skips the topmost one. create_base_shell pools this
 * layer's contours with the next layer's contours and groups them with GroupByKey. For each group,
 * it grows and shrinks the next-layer shapes by shell_height and subtracts this layer's shapes.
 * Each remaining polygon is appended to this layer's own contour list.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ClipperLib;
using FCore.objects;

internal class LayerOffsetProcessor : SupportProcessor
{
    /// <summary>
    /// Used as the offset distance, outward first and then back inward.
    /// </summary>
    private float shell_height = 0.1f;
    private float offset_margin = 0.05f;
    /// <summary>
    /// Used as the tolerance when simplifying paths, both on input and on output.
    /// </summary>
    private float join_offset_distance = 0.001f;

    public LayerOffsetProcessor() : base(ResourceStrings2.LayerOffsetToolName())
    {
        EnableToolStatisticsPanel(false);
        IsProcessed = true;
    }

    public override void ApplyPostProcessing(List<RenderContext> objects)
    {
        foreach (RenderContext stl in objects)
        {
        }
    }

    public override void Process(List<Contour> layers, int sliceLayerIndex, List<Layer> slice_layers)
    {
        // The last layer has no layer above it, and slice_layers[sliceLayerIndex + 1] would be out
        // of range.
        if (sliceLayerIndex == slice_layers.Count - 1)
        {
            return;
        }

        Stopwatch stopwatch = StartTimer();

        // layers is passed as base_layers and is extended in place with the new contours.
        create_base_shell(layers, sliceLayerIndex, slice_layers[sliceLayerIndex + 1].GetItems());

        StopTimer(stopwatch);
    }

    private void create_base_shell(List<Contour> base_layers, int layer_index, List<Contour> next_layers)
    {
        // Merge active layers
        List<Contour> paths = new List<Contour>(base_layers.Count + next_layers.Count);
        // Pooling both layers lets a single grouping pair each next-layer contour with the
        // current-layer contours that share its key.
        paths.AddRange(base_layers);
        paths.AddRange(next_layers);

        Dictionary<int, List<Contour>> dict = GroupByKey(paths);

        KeyValuePair<int, List<Contour>> upper = new KeyValuePair<int, List<Contour>>();
        foreach (KeyValuePair<int, List<Contour>> entry in dict)
        {
            upper = entry;

            // Groups with no contour from the layer above have nothing to project downward and are
            // skipped.
            if (upper.Value.Count(a => a.layerId == layer_index + 1) != 0)
            {
                int current_count = upper.Value.Count(a => a.layerId == layer_index);

                List<List<IntPoint>> t1 = new List<List<IntPoint>>();
                IEnumerable<Contour> active_upper = upper.Value.Where(a => a.layerId == layer_index + 1);
                foreach (Contour lu in active_upper)
                {
                    List<Point2D> simplified = PathGeometry.SimplifyPath(lu.coordinates, join_offset_distance);
                    t1.Add(GeometryUtil.ToClipperPath(simplified));
                }

                // The paths are offset outward by shell_height, combined, then offset back inward
                // by the same distance. The resulting outline is close to the original size.
                t1 = GeometryUtil.OffsetPaths(t1, shell_height, true);
                List<List<IntPoint>> t1Lower = GeometryUtil.OffsetPaths(GeometryUtil.IntersectPathsPositive(t1), -shell_height, true);

                List<List<IntPoint>> fil = t1Lower;
                // When the group has no contour on the current layer, the whole processed region
                // above is kept unchanged.
                if (current_count > 0)
                {
                    fil = new List<List<IntPoint>>();
                    Clipper cl = new Clipper();

                    // The subject is the region from the layer above, and the clips are this
                    // layer's contours. The difference leaves the area above that this layer does
                    // not already cover. NonZero fill treats overlapping clip contours as a single
                    // filled area.
                    cl.AddPaths(t1Lower, PolyType.ptSubject, true);
                    IEnumerable<Contour> active_lower = upper.Value.Where(a => a.layerId == layer_index);
                    foreach (Contour lo in active_lower)
                    {
                        List<IntPoint> clip_path = GeometryUtil.ToClipperPath(lo.coordinates);
                        cl.AddPath(clip_path, PolyType.ptClip, true);
                    }
                    cl.Execute(ClipType.ctDifference, fil, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
                }

                if (fil.Count > 0)
                {
                    // The first next-layer contour in the group supplies homeLayer, guid and
                    // priority, so each new contour stays tied to the same object.
                    Contour template = upper.Value.Where(a => a.layerId == layer_index + 1).First();
                    // Height, layerId and slice type come from the first contour of the current
                    // layer. If this layer has no contours, nothing is added even when fil is
                    // non-empty.
                    if (base_layers.Count > 0)
                    {
                        Contour first = base_layers.First();
                        for (int q = 0; q < fil.Count; q++)
                        {
                            Contour gap = new Contour(
                                PathGeometry.SimplifyPath(GeometryUtil.FromClipperPathDouble(fil[q]), join_offset_distance),
                                first.height,
                                template.homeLayer,
                                false,
                                first.layerId,
                                true,
                                template.guid,
                                template.GetPriority(),
                                first.GetSliceType()
                            );
                            // paths was built before this loop, so contours added here do not
                            // change the grouping for later entries in dict.
                            base_layers.Add(gap);
                        }
                    }
                }
            }
        }
    }
}
