/// <summary>
/// A class that trims contours against offset copies of their neighbours, based on Clipper calculations.
/// </summary>
internal sealed class OffsetStage : SupportProcessor
{
    private float Offset = 0.05f;
    public OffsetStage(float offset) : base(ResourceStrings2.mgr())
    {
        SetEnabled(true);
        IsProcessed = false;
        Offset = offset;
    }
    /// <summary>
    /// For each group from xma, if it has both supportFlag and IsImportant contours, the supportFlag contours are cut by
    /// offset copies of the rest. The result replaces them.
    /// </summary>
    public override void Process(List<Contour> Contours, int c, List<Layer> SI)
    {
        // The last layer and a non-positive offset leave Contours unchanged.
        if (c == SI.Count - 1) return;
        if (Offset <= 0) return;
        var swNew = StartTimer();
        var holeIndexAndHoles = GroupByKey(Contours);
        foreach (var item in holeIndexAndHoles)
        {
            var value = item.Value;
            if (value.Count(x => x.supportFlag) != 0 && value.Count(x => x.IsImportant()) != 0)
            {
                var clipper = new ClipperLib.Clipper();
                List<Contour> zeroeds = new List<Contour>();
                var holes = new List<List<ClipperLib.IntPoint>>();
                foreach (var poly in item.Value)
                {
                    var path = GeometryUtil.ToClipperPath(poly.PointList);
                    if (poly.supportFlag)
                    {
                        clipper.AddPath(path, ClipperLib.PolyType.ptSubject, true);
                        zeroeds.Add(poly);
                    }
                    else
                        holes.Add(path);
                }
                var ofPolys = GeometryUtil.OffsetPaths(holes, Offset, true);
                clipper.AddPaths(ofPolys, ClipperLib.PolyType.ptClip, true);
                var newerSlices = new List<List<ClipperLib.IntPoint>>();
                clipper.Execute(ClipperLib.ClipType.ctDifference, newerSlices, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
                // An empty difference keeps the original supportFlag contours.
                if (newerSlices.Count > 0)
                {
                    var template = item.Value.Where(x => x.IsImportant()).First();
                    for (int i = 0; i < newerSlices.Count; i++)
                    {
                        // New contours copy their properties from the first IsImportant contour of the
                        // group.
                        var polyslice = new Contour(GeometryUtil.FromClipperPathDouble(newerSlices[i]), template.Z, template.homeLayer, false, template.layerId, true, template.PartGuid, template.GetGroupId(), template.GetThickness());
                        Contours.Add(polyslice);
                    }
                    // Contours can be changed here because the loop walks holeIndexAndHoles, not
                    // Contours.
                    foreach (var aPoly in zeroeds)
                    {
                        Contours.Remove(aPoly);
                    }
                }
            }
        }
        StopTimer(swNew);
    }
}
