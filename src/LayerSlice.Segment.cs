using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClipperLib;

/// <summary>
/// LayerSlice under the names SegmentBuilder (the G-code exporter's layer, twin of LayoutBuilder)
/// uses for it as its mc segments.
/// </summary>
internal sealed partial class LayerSlice
{

    public void has() => ComputeSolidRegions();

    public void SetIsBottomLayer(bool value) => SetBottomLayer(value);

    /// <summary>
    /// ComputeSkins with SegmentBuilder layers as the neighbours: the parts of the innermost band
    /// that either neighbouring layer does not cover become skin.
    /// </summary>
    public void ComputeSkins(SegmentBuilder firstNeighbour, SegmentBuilder secondNeighbour)
    {
        if (ShellBands()[ShellBands().Length - 1].Count == 0)
        {
            return;
        }
        List<List<IntPoint>> innerBand = GeometryHelpers2.ToIntPathList(ShellBands()[ShellBands().Length - 1]);
        List<List<IntPoint>> uncoveredByFirst = GeometryHelpers2.SubtractPaths(innerBand, GetNeighbourContours(firstNeighbour.GetSegments()));
        List<List<IntPoint>> uncoveredBySecond = GeometryHelpers2.SubtractPaths(innerBand, GetNeighbourContours(secondNeighbour.GetSegments()));
        if (GeometryHelpers2.ComputeTotalArea(uncoveredBySecond) > 0d)
        {
            SkinRegions().AddRange(GeometryHelpers2.ToDoublePaths(uncoveredBySecond));
        }
        if (GeometryHelpers2.ComputeTotalArea(uncoveredByFirst) > 0d)
        {
            SkinRegions().AddRange(GeometryHelpers2.ToDoublePaths(uncoveredByFirst));
        }
    }

    /// <summary>Outlines and holes of the neighbouring layer's slices of the same part.</summary>
    private List<List<IntPoint>> GetNeighbourContours(List<LayerSlice> slices)
    {
        List<List<IntPoint>> contours = new List<List<IntPoint>>();
        foreach (LayerSlice neighbour in slices.Where(IsNeighbour).Where(slice => slice.Outline().Count > 0))
        {
            contours.Add(GeometryHelpers2.ToIntPoints(neighbour.Outline()));
            foreach (List<DoublePoint> hole in neighbour.Holes())
            {
                contours.Add(GeometryHelpers2.ToIntPoints(hole));
            }
        }
        return contours;
    }
}
