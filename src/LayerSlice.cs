/*
 * Turns one slice of a layer, an outline with its holes, into wall contours, skin and solid
 * regions and diagonal hatch paths, and writes them as motion lines to a StreamWriter. The
 * constructor creates one band per offset. BuildShells fills the bands, ComputeSkins compares the
 * innermost band with slices of two neighbouring layers, ComputeSolidRegions splits that band into
 * solid and skin parts, and BuildInfillPaths and BuildSkinPaths hatch them, so these run in that
 * order. WriteLayer then emits the original contour, walls, infill and skin. All output goes
 * through WritePoint, which reads and updates shared SceneState values: the last two points
 * written, the last feed value, a one-shot Z flag and running totals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ClipperLib;
using SkiaSharp;

internal sealed partial class LayerSlice
{
    #region Variables

    /// <summary>
    /// Outside perimeter points
    /// </summary>
    private List<DoublePoint> _outline;

    /// <summary>
    /// Hole contours inside the outline
    /// </summary>
    private List<List<DoublePoint>> _holes;

    /// <summary>
    /// Regions that are not covered by the neighbouring layers
    /// </summary>
    private List<List<DoublePoint>> _skinRegions;

    /// <summary>
    /// Regions that are filled with the normal infill
    /// </summary>
    private List<List<DoublePoint>> _solidRegions;

    /// <summary>
    /// Hatch paths of the infill
    /// </summary>
    private List<OverhangRecord> _wallPaths;

    /// <summary>
    /// Hatch paths of the skins
    /// </summary>
    private List<OverhangRecord> _skinPaths;

    /// <summary>
    /// Contours of each wall band, one entry per offset
    /// </summary>
    private List<List<DoublePoint>>[] _shellBands;

    /// <summary>
    /// Offset applied for each wall band
    /// </summary>
    private List<float> _offsets;

    /// <summary>
    /// Width of a line
    /// </summary>
    private float _lineWidth;

    /// <summary>
    /// Z position of this layer
    /// </summary>
    private float _layerZ;

    /// <summary>
    /// Index of layer we are on
    /// </summary>
    private int _layerIndex;

    /// <summary>
    /// This layer is a bottom layer
    /// </summary>
    private bool _isBottomLayer;

    /// <summary>
    /// Bounds of the outline
    /// </summary>
    private RangeBounds _settings;

    /// <summary>
    /// Identifier of the slice
    /// </summary>
    private Guid _sliceId;

    /// <summary>
    /// This layer is a draft layer
    /// </summary>
    private bool _isDraft;

    #endregion

    /// <summary>
    /// Constructor that takes the outline and the wall offsets
    /// </summary>
    public LayerSlice(List<DoublePoint> outline, List<float> offsets, float lineWidth, float layerZ, int layerIndex, Guid sliceId, bool isDraft)
    {
        // Fields are set so that SetOffsets comes before the band array, which gets one slot per
        // offset. Each slot starts as an empty list, so later code can index any band, including
        // the last, before BuildShells runs. Settings holds the outline's bounds with zero margin,
        // and IsNeighbour compares these bounds.
        SetSliceId(sliceId);
        SetOutline(outline);
        SetLayerIndex(layerIndex);
        SetHoles(new List<List<DoublePoint>>());
        SetSkinRegions(new List<List<DoublePoint>>());
        SetWallPaths(new List<OverhangRecord>());
        SetSkinPaths(new List<OverhangRecord>());
        SetSolidRegions(new List<List<DoublePoint>>());
        SetDraft(isDraft);
        SetOffsets(offsets);
        SetShellBands(new List<List<DoublePoint>>[offsets.Count]);
        for (int bandIndex = 0; bandIndex < ShellBands().Length; bandIndex++)
        {
            ShellBands()[bandIndex] = new List<List<DoublePoint>>();
        }
        SetLineWidth(lineWidth);
        SetLayerZ(layerZ);
        SetSettings(GeometryHelpers2.ComputeBounds(outline, 0d));
    }

    #region Accessors

    public List<DoublePoint> Outline()
    {
        return _outline;
    }

    public void SetOutline(List<DoublePoint> outline)
    {
        _outline = outline;
    }

    public List<List<DoublePoint>> Holes()
    {
        return _holes;
    }

    public void SetHoles(List<List<DoublePoint>> holes)
    {
        _holes = holes;
    }

    public List<List<DoublePoint>> SkinRegions()
    {
        return _skinRegions;
    }

    public void SetSkinRegions(List<List<DoublePoint>> skinRegions)
    {
        _skinRegions = skinRegions;
    }

    public List<List<DoublePoint>> SolidRegions()
    {
        return _solidRegions;
    }

    public void SetSolidRegions(List<List<DoublePoint>> solidRegions)
    {
        _solidRegions = solidRegions;
    }

    public List<OverhangRecord> WallPaths()
    {
        return _wallPaths;
    }

    public void SetWallPaths(List<OverhangRecord> wallPaths)
    {
        _wallPaths = wallPaths;
    }

    public List<OverhangRecord> SkinPaths()
    {
        return _skinPaths;
    }

    public void SetSkinPaths(List<OverhangRecord> skinPaths)
    {
        _skinPaths = skinPaths;
    }

    /// <summary>
    /// Returns the stored array itself, so the constructor and BuildShells write bands through it
    /// in place.
    /// </summary>
    public List<List<DoublePoint>>[] ShellBands()
    {
        return _shellBands;
    }

    public void SetShellBands(List<List<DoublePoint>>[] shellBands)
    {
        _shellBands = shellBands;
    }

    public List<float> Offsets()
    {
        return _offsets;
    }

    public void SetOffsets(List<float> offsets)
    {
        _offsets = offsets;
    }

    public float LineWidth()
    {
        return _lineWidth;
    }

    public void SetLineWidth(float lineWidth)
    {
        _lineWidth = lineWidth;
    }

    public float LayerZ()
    {
        return _layerZ;
    }

    public void SetLayerZ(float layerZ)
    {
        _layerZ = layerZ;
    }

    private int LayerIndex()
    {
        return _layerIndex;
    }

    private void SetLayerIndex(int layerIndex)
    {
        _layerIndex = layerIndex;
    }

    public bool IsBottomLayer()
    {
        return _isBottomLayer;
    }

    public void SetBottomLayer(bool isBottomLayer)
    {
        _isBottomLayer = isBottomLayer;
    }

    public RangeBounds Settings()
    {
        return _settings;
    }

    public void SetSettings(RangeBounds settings)
    {
        _settings = settings;
    }

    public Guid SliceId()
    {
        return _sliceId;
    }

    public void SetSliceId(Guid sliceId)
    {
        _sliceId = sliceId;
    }

    public bool IsDraft()
    {
        return _isDraft;
    }

    public void SetDraft(bool isDraft)
    {
        _isDraft = isDraft;
    }

    #endregion

    #region Shells

    /// <summary>
    /// Offsets the outline and holes once per band to create the wall contours
    /// </summary>
    public void BuildShells()
    {
        // The outline goes first, followed by every hole, so one offset call moves all contours of
        // the slice together.
        List<List<DoublePoint>> contours = new List<List<DoublePoint>> { Outline() };
        contours.AddRange(Holes());
        List<List<IntPoint>> paths = GeometryHelpers2.ToIntPathList(contours);
        // Each pass offsets the result of the previous pass, not the original contours, so each
        // entry of Offsets is a step from the band before. Offsets 0.5 and 0.5 put the second band
        // a total of 1.0 from the outline.
        for (int bandIndex = 0; bandIndex < ShellBands().Length; bandIndex++)
        {
            // Once an offset has removed every contour, later passes stop and the remaining bands
            // keep the lists they already held.
            if (paths.Count == 0)
            {
                return;
            }
            float offset = Offsets()[bandIndex];
            paths = GeometryHelpers2.OffsetPaths(paths, offset, true);
            List<List<DoublePoint>> bandContours = GeometryHelpers2.ToDoublePaths(paths);
            ShellBands()[bandIndex] = new List<List<DoublePoint>>();
            foreach (List<DoublePoint> contour in bandContours)
            {
                List<DoublePoint> reduced = contour;
                //Inner bands may be simplified
                if (bandIndex > 0 && SceneState.GetPrintProfile().CurveReductionEpsilon > 0f)
                {
                    reduced = PolylineMath.SimplifyDouglasPeucker(contour, SceneState.GetPrintProfile().CurveReductionEpsilon);
                }
                ShellBands()[bandIndex].Add(reduced);
            }
        }
    }

    /// <summary>
    /// Collects the outlines and holes of the overlapping slices of a neighbouring layer
    /// </summary>
    private List<List<IntPoint>> GetNeighbourContours(LayoutBuilder layer)
    {
        // Only slices of the neighbouring layer whose bounds overlap this slice's, as judged by
        // IsNeighbour, take part; slices with an empty outline are skipped below.
        List<LayerSlice> neighbours = layer.GetGroups().Where(IsNeighbour).ToList();
        List<List<IntPoint>> contours = new List<List<IntPoint>>();
        foreach (LayerSlice neighbour in neighbours.Where(slice => slice.Outline().Count > 0))
        {
            // Outlines and holes are added to one flat list, without marking which is which.
            List<IntPoint> outline = GeometryHelpers2.ToIntPoints(neighbour.Outline());
            contours.Add(outline);
            foreach (List<DoublePoint> hole in neighbour.Holes())
            {
                List<IntPoint> holePoints = GeometryHelpers2.ToIntPoints(hole);
                contours.Add(holePoints);
            }
        }
        return contours;
    }

    #endregion

    #region Skins

    /// <summary>
    /// Finds the parts of the innermost band that the neighbouring layers don't cover
    /// </summary>
    public void ComputeSkins(LayoutBuilder firstNeighbour, LayoutBuilder secondNeighbour)
    {
        // Does nothing when the innermost band is empty. This method and the later region methods
        // index the last band, so they expect at least one offset.
        if (ShellBands()[ShellBands().Length - 1].Count == 0)
        {
            return;
        }
        List<List<IntPoint>> innerBand = GeometryHelpers2.ToIntPathList(ShellBands()[ShellBands().Length - 1]);
        List<List<IntPoint>> firstContours = GetNeighbourContours(firstNeighbour);
        List<List<IntPoint>> secondContours = GetNeighbourContours(secondNeighbour);
        // Each neighbour is subtracted separately. The parts of the innermost band not covered by
        // the first layer and those not covered by the second both become skin, so an area exposed
        // on either side counts. Results with zero total area are dropped.
        List<List<IntPoint>> uncoveredByFirst = GeometryHelpers2.SubtractPaths(innerBand, firstContours);
        List<List<IntPoint>> uncoveredBySecond = GeometryHelpers2.SubtractPaths(innerBand, secondContours);
        if (GeometryHelpers2.ComputeTotalArea(uncoveredBySecond) > 0d)
        {
            List<List<DoublePoint>> skin = GeometryHelpers2.ToDoublePaths(uncoveredBySecond);
            SkinRegions().AddRange(skin);
        }
        if (GeometryHelpers2.ComputeTotalArea(uncoveredByFirst) > 0d)
        {
            List<List<DoublePoint>> skin = GeometryHelpers2.ToDoublePaths(uncoveredByFirst);
            SkinRegions().AddRange(skin);
        }
    }

    /// <summary>
    /// Splits the innermost band into solid regions and skin regions
    /// </summary>
    public void ComputeSolidRegions()
    {
        // The skin regions collected by ComputeSkins can overlap, since both neighbours add their
        // own, so they are unioned first.
        List<List<IntPoint>> skins = GeometryHelpers2.UnionPaths(GeometryHelpers2.ToIntPathList(SkinRegions()));
        // When the innermost band is empty, the method returns with SkinRegions and SolidRegions
        // unchanged.
        if (ShellBands()[ShellBands().Length - 1].Count == 0)
        {
            return;
        }
        // Solid is the innermost band minus the skins. Skin is then recomputed as the band minus
        // solid, which clips the skins to the band and replaces the earlier SkinRegions list.
        List<List<IntPoint>> solid = GeometryHelpers2.SubtractPaths(GeometryHelpers2.ToIntPathList(ShellBands()[ShellBands().Length - 1]), skins);
        List<List<IntPoint>> skin = GeometryHelpers2.SubtractPaths(GeometryHelpers2.ToIntPathList(ShellBands()[ShellBands().Length - 1]), solid);
        SetSolidRegions(GeometryHelpers2.ToDoublePaths(solid));
        SetSkinRegions(GeometryHelpers2.ToDoublePaths(skin));
    }

    #endregion

    #region Infill

    /// <summary>
    /// Creates the infill hatch paths
    /// </summary>
    public void BuildInfillPaths()
    {
        // With skins present, only the solid part gets SLAInfillPct hatching and the skin is left
        // to BuildSkinPaths. Without skins, the whole innermost band is hatched. Either way the
        // result replaces WallPaths.
        if (SkinRegions().Count > 0)
        {
            if (ShellBands()[ShellBands().Length - 1].Count == 0 || SolidRegions().Count == 0)
            {
                return;
            }
            SetWallPaths(CreateHatchPaths(SolidRegions(), SceneState.GetPrintProfile().SLAInfillPct));
            return;
        }
        if (ShellBands()[ShellBands().Length - 1].Count == 0)
        {
            return;
        }
        SetWallPaths(CreateHatchPaths(ShellBands()[ShellBands().Length - 1], SceneState.GetPrintProfile().SLAInfillPct));
    }

    /// <summary>
    /// Creates the skin hatch paths
    /// </summary>
    public void BuildSkinPaths()
    {
        // Skins are hatched at SLAInfillPctTopBottomSkin density, independently of the infill
        // hatching.
        if (SkinRegions().Count == 0)
        {
            return;
        }
        SetSkinPaths(CreateHatchPaths(SkinRegions(), SceneState.GetPrintProfile().SLAInfillPctTopBottomSkin));
    }

    /// <summary>
    /// Creates diagonal hatch lines inside the given regions. Counter clockwise contours are outer contours, the others are holes
    /// </summary>
    public List<OverhangRecord> CreateHatchPaths(List<List<DoublePoint>> regions, float density)
    {
        // A single list is returned in which printed segments and disabled travel segments follow
        // one another in drawing order, across all outer contours in turn.
        List<OverhangRecord> paths = new List<OverhangRecord>();
        List<List<DoublePoint>> outerContours = new List<List<DoublePoint>>();
        List<List<DoublePoint>> innerContours = new List<List<DoublePoint>>();
        foreach (List<DoublePoint> region in regions)
        {
            // Contours with fewer than three points are skipped, which also makes sure inner[0]
            // and inner[1] exist below.
            if (region.Count < 3)
            {
                continue;
            }
            if (GeometryHelpers2.IsCounterClockwise(region))
            {
                outerContours.Add(region);
                continue;
            }
            innerContours.Add(region);
        }

        foreach (List<DoublePoint> outer in outerContours)
        {
            //Find the holes that belong to this outer contour and not to another one nested inside it
            List<List<DoublePoint>> holes = new List<List<DoublePoint>>();
            foreach (List<DoublePoint> inner in innerContours)
            {
                // A contour counts as a hole of this outer one when its first point is inside. It
                // is left to a nested outer contour instead when its second point lies inside
                // another outer contour that itself starts inside this one.
                if (GeometryHelpers2.ClassifyPointInPolygon(outer, inner[0]) != 'i')
                {
                    continue;
                }
                bool insideOther = false;
                foreach (List<DoublePoint> other in outerContours)
                {
                    if ((object)other != (object)outer && GeometryHelpers2.ClassifyPointInPolygon(other, inner[1]) == 'i' && GeometryHelpers2.ClassifyPointInPolygon(outer, other[0]) == 'i')
                    {
                        insideOther = true;
                    }
                }
                if (!insideOther)
                {
                    holes.Add(inner);
                }
            }

            // Spacing grows as density falls. Line width 0.1 at density 20 gives 0.1 × 100 / 20 =
            // 0.5 between rows; at density 100, rows sit one line width apart.
            double spacing = LineWidth() * (100f / density);
            //Alternate hatch direction every layer
            double angle = 45d;
            // Even layer indices get -45 degrees and odd ones keep 45.
            if (LayerIndex() % 2 == 0)
            {
                angle = -45d;
            }
            // The contour is transformed with ScalePoints by the angle so rows can be laid in that
            // frame. Every emitted point is mapped back with ListUtil.RotatePoint by -angle.
            List<DoublePoint> rotatedOuter = GeometryHelpers2.ScalePoints(outer, angle);
            // The oriented box gets half a spacing as margin. Top minus Left gives the row
            // direction. The Right minus Left span divided by spacing and truncated gives the row
            // count: a span of 2.3 with spacing 0.5 gives 4 rows.
            Bounds2 bounds = GeometryHelpers2.ComputeOrientedBoundingBox(rotatedOuter, 0d, 0.5 * spacing);
            DoublePoint lineDirection = (bounds.Top - bounds.Left).Normalized();
            DoublePoint across = bounds.Right - bounds.Left;
            int rowCount = (int)(across.Length() / spacing);
            // Segment ends are shifted along the row by SLAWallOverlap. The sign depends on the
            // row direction and on whether the segment prints, and the start and end of one
            // segment move opposite ways.
            DoublePoint overlap = lineDirection * -1d * (double)SceneState.GetPrintProfile().SLAWallOverlap;
            // When earlier outer contours already produced paths, the first segment of this one is
            // preceded by a disabled link from the last end point.
            bool linkToPrevious = paths.Count > 0;
            double startX = bounds.Left.X;

            List<List<DoublePoint>> rows = new List<List<DoublePoint>>();
            for (int rowIndex = 0; rowIndex < rowCount + 1; rowIndex++)
            {
                rows.Add(new List<DoublePoint>());
            }
            // CollectContourCrossings fills one list per row with the points where the outer
            // contour, and then each hole, crosses the rows starting at startX.
            rows = PolylineMath.CollectContourCrossings(rotatedOuter, startX, spacing, rows);
            foreach (List<DoublePoint> hole in holes)
            {
                rows = PolylineMath.CollectContourCrossings(GeometryHelpers2.ScalePoints(hole, angle), startX, spacing, rows);
            }

            // Odd rows are re-sorted by descending Y, so rows are walked back and forth in a
            // serpentine order.
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                List<DoublePoint> crossings = rows[rowIndex].OrderBy(point => point.Y).ToList();
                int direction = 1;
                if (rowIndex % 2 != 0)
                {
                    crossings = crossings.OrderByDescending(point => point.Y).ToList();
                    direction = -1;
                }
                if (crossings.Count > 1)
                {
                    // Consecutive crossings are paired. Even pairs (0–1, 2–3) are treated as
                    // inside the region and printed, and odd pairs (1–2) as disabled travel over a
                    // hole or gap. Four crossings give printed, travel, printed.
                    for (int crossingIndex = 0; crossingIndex < crossings.Count - 1; crossingIndex++)
                    {
                        bool enabled = true;
                        int side = 1;
                        if (crossingIndex % 2 != 0)
                        {
                            enabled = false;
                            side = -1;
                        }
                        DoublePoint start = ListUtil.RotatePoint(crossings[crossingIndex] + (double)(direction * side) * overlap, -angle);
                        DoublePoint end = ListUtil.RotatePoint(crossings[crossingIndex + 1] + (double)(direction * -side) * overlap, -angle);
                        if (linkToPrevious)
                        {
                            linkToPrevious = false;
                            OverhangRecord link = new OverhangRecord();
                            link.SetEnabled(false);
                            link.SetStartPoint(paths.Last().GetEndPoint());
                            link.SetEndPoint(start);
                            link.SetLength(spacing);
                            paths.Add(link);
                        }
                        // The first segment of every row, when any path exists, is preceded by a
                        // disabled link from the previous end, so the list stays continuous from
                        // row to row.
                        if (crossingIndex == 0 && paths.Count > 0)
                        {
                            OverhangRecord rowLink = new OverhangRecord();
                            rowLink.SetEnabled(false);
                            rowLink.SetStartPoint(paths.Last().GetEndPoint());
                            rowLink.SetEndPoint(start);
                            rowLink.SetLength(spacing);
                            paths.Add(rowLink);
                        }
                        OverhangRecord segment = new OverhangRecord();
                        segment.SetEnabled(enabled);
                        segment.SetStartPoint(start);
                        segment.SetEndPoint(end);
                        // Every record stores the spacing as its length, and WriteSmoothSegment
                        // compares that value with the actual segment length.
                        segment.SetLength(spacing);
                        paths.Add(segment);
                    }
                }
            }
        }
        return paths;
    }

    #endregion

    #region Output

    /// <summary>
    /// Writes the whole layer
    /// </summary>
    public void WriteLayer(StreamWriter writer)
    {
        // The original contour is written for every slice. A draft slice stops after it when
        // SlaGCodeExporter.SkipSupports is set; otherwise walls, infill and skin follow in that
        // order.
        WriteOriginalContour(writer);
        if (SlaGCodeExporter.SkipSupports)
        {
            if (IsDraft())
            {
                return;
            }
        }
        WriteWalls(writer);
        WriteInfill(writer);
        WriteSkin(writer);
    }

    private void WriteOriginalContour(StreamWriter writer)
    {
        if (!SlaGCodeExporter.OutputOriginalContour)
        {
            return;
        }
        if (Outline() == null || Outline().Count == 0)
        {
            return;
        }
        // Only the outline gets a label line; holes are written with a null label.
        WriteContour(writer, Outline(), EncodedStringTable.LookupString(-2032616284));
        foreach (List<DoublePoint> hole in Holes())
        {
            WriteContour(writer, hole, null);
        }
    }

    /// <summary>
    /// Writes the wall contours, each starting near the end of the previous one
    /// </summary>
    private void WriteWalls(StreamWriter writer)
    {
        int outerCount = 0;
        int innerCount = 0;
        // Band 0 contours come first in the collected list, so the first outerCount entries are
        // the outer wall.
        List<List<DoublePoint>> contours = CollectWallContours(out outerCount, out innerCount);
        int written = 0;
        DoublePoint lastPoint = DoublePoint.Zero;
        if (SlaGCodeExporter.WallsStartFromInside)
        {
            // With WallsStartFromInside the list is reversed, which puts the inner bands first and
            // the outer wall last.
            contours.Reverse();
        }
        while (contours.Count > 0)
        {
            List<DoublePoint> contour = contours.First();
            int startIndex = 0;
            if (SlaGCodeExporter.WallsStartFromInside)
            {
                // Inside first: while inner contours remain, the next contour is chosen by
                // FindNearestPoint from lastPoint, which also gives the index to start at; after
                // that the list order is kept. Outside first: band 0 goes in list order, then each
                // later contour is chosen by nearness.
                if (written < innerCount)
                {
                    contour = PolylineMath.FindNearestPoint(lastPoint, contours, out startIndex, outerCount);
                }
            }
            else if (written > 0 && written >= outerCount)
            {
                contour = PolylineMath.FindNearestPoint(lastPoint, contours, out startIndex, 0);
            }
            // If no contour comes back, the first remaining one is used with start index 0.
            if (contour == null)
            {
                contour = contours.First();
            }
            // Removing the chosen contour makes the loop end once every contour has been taken.
            // Empty contours are removed without being written or counted.
            contours.Remove(contour);
            if (contour.Count != 0)
            {
                // The start point is kept because a closed contour returns to it, so the next
                // contour can begin near it.
                lastPoint = contour[startIndex];
                contour = ReorderFromIndex(startIndex, contour);
                // The first outerCount written contours get one label and the rest get another.
                // When starting from inside, the test uses innerCount, so the outer contours,
                // written last, get the first label.
                string label = written < outerCount ? EncodedStringTable.LookupString(-2032616299) : EncodedStringTable.LookupString(-2032616306);
                if (SlaGCodeExporter.WallsStartFromInside)
                {
                    label = written >= innerCount ? EncodedStringTable.LookupString(-2032616299) : EncodedStringTable.LookupString(-2032616306);
                }
                WriteContour(writer, contour, label);
                written++;
            }
        }
    }

    /// <summary>
    /// Collects all non empty wall contours. The outer count is the number of contours in the first band
    /// </summary>
    private List<List<DoublePoint>> CollectWallContours(out int outerCount, out int innerCount)
    {
        List<List<DoublePoint>> contours = new List<List<DoublePoint>>();
        outerCount = 0;
        if (ShellBands().Length != 0)
        {
            List<List<DoublePoint>> firstBand = ShellBands()[0];
            // Only non-empty contours of band 0 are counted, matching the non-empty filter below,
            // so innerCount is the number of non-empty contours in all later bands.
            outerCount = firstBand.Count(contour => contour.Count > 0);
        }
        for (int bandIndex = 0; bandIndex < ShellBands().Length; bandIndex++)
        {
            if (ShellBands()[bandIndex].Count > 0)
            {
                for (int contourIndex = 0; contourIndex < ShellBands()[bandIndex].Count; contourIndex++)
                {
                    if (ShellBands()[bandIndex][contourIndex].Count > 0)
                    {
                        contours.Add(ShellBands()[bandIndex][contourIndex]);
                    }
                }
            }
        }
        innerCount = contours.Count - outerCount;
        return contours;
    }

    /// <summary>
    /// Returns the contour so that it starts at the given index
    /// </summary>
    private List<DoublePoint> ReorderFromIndex(int startIndex, List<DoublePoint> contour)
    {
        // Rotates the list: for 5 points and startIndex 3, the order becomes 3, 4, 0, 1, 2. Only
        // one wrap is applied, so startIndex is expected to be below the count.
        List<DoublePoint> reordered = new List<DoublePoint>(contour.Count);
        for (int i = 0; i < contour.Count; i++)
        {
            int index = i + startIndex;
            if (index > contour.Count - 1)
            {
                index -= contour.Count;
            }
            reordered.Add(contour[index]);
        }
        return reordered;
    }

    private void WriteInfill(StreamWriter writer)
    {
        if (!SlaGCodeExporter.InfillEnabled)
        {
            return;
        }
        if (WallPaths() == null)
        {
            return;
        }
        if (WallPaths().Count == 0)
        {
            return;
        }
        // A line from EncodedStringTable is written before the points.
        writer.WriteLine(EncodedStringTable.LookupString(-2032616196));
        for (int i = 0; i < WallPaths().Count; i++)
        {
            OverhangRecord path = WallPaths()[i];
            // The first record's start is reached with a non-printing move. After that only end
            // points are written, since each record starts where the previous one ended.
            if (i == 0)
            {
                WritePoint(writer, path.GetStartPoint(), false, SceneState.offsetY);
            }
            // Printed records, and every record when SLAHatchSmoothing is off, become one move to
            // the end point. A disabled record followed by another goes through
            // WriteSmoothSegment, and a disabled last record falls back to a plain move.
            if (path.GetEnabled() || !SceneState.GetPrintProfile().SLAHatchSmoothing)
            {
                WritePoint(writer, path.GetEndPoint(), path.GetEnabled(), SceneState.offsetY);
            }
            else if (WallPaths().Count > i + 1)
            {
                WriteSmoothSegment(writer, path, WallPaths()[i + 1]);
            }
            else
            {
                WritePoint(writer, path.GetEndPoint(), path.GetEnabled(), SceneState.offsetY);
            }
        }
    }

    private void WriteSkin(StreamWriter writer)
    {
        // Mirrors WriteInfill for SkinPaths with its own leading line, and is also gated by
        // InfillEnabled.
        if (!SlaGCodeExporter.InfillEnabled)
        {
            return;
        }
        if (SkinPaths() == null)
        {
            return;
        }
        if (SkinPaths().Count == 0)
        {
            return;
        }
        writer.WriteLine(EncodedStringTable.LookupString(-2032616243));
        for (int i = 0; i < SkinPaths().Count; i++)
        {
            OverhangRecord path = SkinPaths()[i];
            if (i == 0)
            {
                WritePoint(writer, path.GetStartPoint(), false, SceneState.offsetY);
            }
            if (path.GetEnabled() || !SceneState.GetPrintProfile().SLAHatchSmoothing)
            {
                WritePoint(writer, path.GetEndPoint(), path.GetEnabled(), SceneState.offsetY);
            }
            else if (SkinPaths().Count > i + 1)
            {
                WriteSmoothSegment(writer, path, SkinPaths()[i + 1]);
            }
            else
            {
                WritePoint(writer, path.GetEndPoint(), path.GetEnabled(), SceneState.offsetY);
            }
        }
    }

    /// <summary>
    /// Writes a loop around a sharp corner so the corner is not cut
    /// </summary>
    public void WriteCornerSmoothing(StreamWriter writer, DoublePoint previous, DoublePoint corner, DoublePoint next)
    {
        // Only corners whose edges meet at more than 1 and less than 120 degrees get a loop; other
        // corners produce no output here.
        if (!SceneState.GetPrintProfile().SLACornerSmoothing)
        {
            return;
        }
        DoublePoint toPrevious = (previous - corner).Normalized();
        DoublePoint toNext = (next - corner).Normalized();
        float angle = MathUtil.AngleBetween(toPrevious, toNext);
        if (angle < 120f)
        {
            if (angle > 1f)
            {
                // Which side of previous→corner the next point lies on decides whether the loop
                // turns by positive or negative steps.
                bool isLeft = GeometryHelpers2.IsLeftOf(previous, corner, next);
                float turn = 1f;
                if (isLeft)
                {
                    turn = -1f;
                }
                // The radius is 2.5 line widths divided by sin(half angle), and the arc starts
                // radius·cos(half angle) from the corner. At 90 degrees with line width 0.1, the
                // radius is 0.25 / 0.7071 ≈ 0.354 and the tangent distance is 0.25.
                float radius = LineWidth() * 2.5f / (float)Math.Sin((double)(MathUtil.DegToRad * (angle / 2f)));
                float tangentDistance = radius * (float)Math.Cos((double)(MathUtil.DegToRad * (angle / 2f)));
                DoublePoint arcStart = corner - (double)tangentDistance * toPrevious;
                // The loop sweeps 180 degrees plus the corner angle in steps of at most 36
                // degrees. At 90 degrees, 270 / 36 = 7.5 truncates to 7, plus one gives 8 steps of
                // 33.75.
                float sweep = 180f + angle;
                int steps = (int)(sweep / 36f) + 1;
                float stepAngle = sweep / steps;
                DoublePoint bisector = (toPrevious + toNext).Normalized();
                DoublePoint centre = corner - bisector * (double)radius;
                // Every loop point is a non-printing move, and the loop ends back on the corner.
                WritePoint(writer, arcStart, false, SceneState.offsetY);
                DoublePoint radial = arcStart - centre;
                for (int step = 0; step < steps; step++)
                {
                    radial = ListUtil.RotatePoint(radial, (double)(stepAngle * turn));
                    DoublePoint arcPoint = radial + centre;
                    WritePoint(writer, arcPoint, false, SceneState.offsetY);
                }
                WritePoint(writer, corner, false, SceneState.offsetY);
            }
        }
    }

    /// <summary>
    /// Writes a half circle between two hatch lines when the travel turns back
    /// </summary>
    public void WriteSmoothSegment(StreamWriter writer, OverhangRecord current, OverhangRecord next)
    {
        // WritePoint stores the last two points written, so this is the vector of the most recent
        // move. A following step more than 170 degrees away from it counts as turning back.
        DoublePoint travel = SceneState.primaryAxis - SceneState.secondaryAxis;
        DoublePoint step = next.GetEndPoint() - current.GetEndPoint();
        if (MathUtil.AngleBetween(travel, step) > 170f)
        {
            DoublePoint segment = current.GetEndPoint() - current.GetStartPoint();
            float segmentAngle = MathUtil.AngleBetween(segment, travel);
            double shift = 0d;
            // Length holds the row spacing. When the segment is longer, shift is the leftover: a
            // segment of 1.3 with length 0.5 gives sqrt(1.69 − 0.25) = 1.2. With a difference of
            // 1e-6 or less, shift stays zero.
            if (segment.LengthSquared() - current.GetLength() * current.GetLength() > 1e-06)
            {
                shift = Math.Sqrt(segment.LengthSquared() - current.GetLength() * current.GetLength());
            }
            DoublePoint arcStart = current.GetStartPoint();
            DoublePoint arcEnd = current.GetEndPoint() + travel.Normalized() * shift;
            bool finishAtEnd = true;
            // When the segment points roughly along the last move, the shifted start is written
            // first and the arc ends at the segment's end. Otherwise the arc runs from the segment
            // start to a shifted end, and a final move returns to the real end.
            if (segmentAngle <= 90f)
            {
                arcStart = current.GetStartPoint() + travel.Normalized() * shift;
                arcEnd = current.GetEndPoint();
                WritePoint(writer, arcStart, false, SceneState.offsetY);
                finishAtEnd = false;
            }
            // The arc is a half circle about the midpoint: five steps of 180 / 5 = 36 degrees by
            // integer division. Its turning direction depends on which side of the last move the
            // segment end lies.
            DoublePoint centre = (arcEnd + arcStart) / 2d;
            DoublePoint radial = arcStart - centre;
            int turn = 1;
            if (GeometryHelpers2.IsRightOf(SceneState.secondaryAxis, SceneState.primaryAxis, current.GetEndPoint()))
            {
                turn = -1;
            }
            int steps = 5;
            for (int stepIndex = 0; stepIndex < steps; stepIndex++)
            {
                radial = ListUtil.RotatePoint(radial, (double)(180 / steps * turn));
                DoublePoint arcPoint = radial + centre;
                WritePoint(writer, arcPoint, false, SceneState.offsetY);
            }
            if (finishAtEnd)
            {
                WritePoint(writer, current.GetEndPoint(), false, SceneState.offsetY);
                return;
            }
        }
        else
        {
            // Without a turn back, the record is written as a plain move that prints or not
            // according to its flag.
            WritePoint(writer, current.GetEndPoint(), current.GetEnabled(), SceneState.offsetY);
        }
    }

    /// <summary>
    /// Writes a single move to the given point
    /// </summary>
    public void WritePoint(StreamWriter writer, DoublePoint point, bool extrude, float speed)
    {
        float value = 0f;
        string zWord = string.Empty;
        // The Z word is added once. While SceneState.useSystemCulture is set and the exporter has
        // a Z move, the layer Z is formatted with ZWord and the flag is cleared, so later points
        // carry no Z.
        if (SceneState.useSystemCulture)
        {
            if (SlaGCodeExporter.HasZMove)
            {
                string zPrefix = EncodedStringTable.LookupString(-2032599365);
                value = LayerZ();
                zWord = zPrefix + value.ToString(SlaGCodeExporter.ZWord);
                SceneState.useSystemCulture = false;
            }
        }
        string feedWord = string.Empty;
        // SceneState.offsetX holds the last value written as feed. A feed word, speed × 60
        // formatted with FeedWord, is added only when the speed differs and HasFeedRate is set;
        // speed 20 gives 1200.
        if (SceneState.offsetX != speed && SlaGCodeExporter.HasFeedRate)
        {
            string feedPrefix = EncodedStringTable.LookupString(-2032616226);
            value = speed * 60f;
            feedWord = feedPrefix + value.ToString(SlaGCodeExporter.FeedWord);
            SceneState.offsetX = speed;
        }
        // Distance is measured from the previous point in SceneState.primaryAxis. For every move,
        // that distance divided by the current SceneState.offsetX is added to
        // SceneState.modelWeight.
        DoublePoint move = SceneState.primaryAxis - point;
        double distance = move.Length();
        SceneState.modelWeight += distance / SceneState.offsetX;
        // Coordinates are written relative to the machine origin and converted to decimal before
        // formatting with XWord and YWord.
        double x = point.X - SceneState.GetMachine().OriginX;
        double y = point.Y - SceneState.GetMachine().OriginY;
        decimal xValue = Convert.ToDecimal(x);
        decimal yValue = Convert.ToDecimal(y);
        if (extrude)
        {
            // For printing moves the distance is added to SceneState.modelCost. When HasExtrusion
            // is set, that running total is written as the extrusion value, so the value grows
            // with every printed move.
            SceneState.modelCost += (decimal)distance;
            writer.Write(EncodedStringTable.LookupString(-2032616233));
            writer.Write(feedWord);
            writer.Write(EncodedStringTable.LookupString(-2032599383));
            writer.Write(xValue.ToString(SlaGCodeExporter.XWord));
            writer.Write(EncodedStringTable.LookupString(-2032599390));
            writer.Write(yValue.ToString(SlaGCodeExporter.YWord));
            writer.Write(zWord);
            if (SlaGCodeExporter.HasExtrusion)
            {
                writer.Write(EncodedStringTable.LookupString(-2032616664));
                writer.Write(SceneState.modelCost.ToString(SlaGCodeExporter.MoveWord));
            }
        }
        else
        {
            writer.Write(EncodedStringTable.LookupString(-2032616671));
            writer.Write(feedWord);
            writer.Write(EncodedStringTable.LookupString(-2032599383));
            writer.Write(xValue.ToString(SlaGCodeExporter.XWord));
            writer.Write(EncodedStringTable.LookupString(-2032599390));
            writer.Write(yValue.ToString(SlaGCodeExporter.YWord));
            writer.Write(zWord);
        }
        writer.WriteLine();
        // The previous point moves into secondaryAxis and this point becomes primaryAxis;
        // WriteSmoothSegment reads both to get the last move's direction.
        SceneState.secondaryAxis = SceneState.primaryAxis;
        SceneState.primaryAxis = point;
    }

    #endregion

    #region Debug

    /// <summary>
    /// Draws the wall contours and hatch paths when a debugger is attached
    /// </summary>
    public void DrawDebug()
    {
        // Nothing is drawn unless a debugger is attached.
        if (!Debugger.IsAttached)
        {
            return;
        }
        // Each band contour is drawn as a closed loop at the layer's Z, with the last point joined
        // back to the first.
        for (int bandIndex = 0; bandIndex < ShellBands().Length; bandIndex++)
        {
            foreach (List<DoublePoint> contour in ShellBands()[bandIndex])
            {
                for (int i = 0; i < contour.Count; i++)
                {
                    int nextIndex = i + 1;
                    if (i == contour.Count - 1)
                    {
                        nextIndex = 0;
                    }
                    Vector33 from = new Vector33((float)contour[i].X, (float)contour[i].Y, LayerZ());
                    Vector33 to = new Vector33((float)contour[nextIndex].X, (float)contour[nextIndex].Y, LayerZ());
                    DebugDraw.AddSegment(new ArrowSegment(from, to, SKColors.Purple, null, 1f, false, false));
                }
            }
        }
        // Infill records are red when disabled and sky blue when printed; skin records below use
        // medium purple and pink in the same way.
        foreach (OverhangRecord path in WallPaths())
        {
            SKColor colour = SKColors.Red;
            if (path.GetEnabled())
            {
                colour = SKColors.SkyBlue;
            }
            Vector33 from = new Vector33((float)path.GetStartPoint().X, (float)path.GetStartPoint().Y, LayerZ());
            Vector33 to = new Vector33((float)path.GetEndPoint().X, (float)path.GetEndPoint().Y, LayerZ());
            DebugDraw.AddSegment(new ArrowSegment(from, to, colour, null, 1f, true, false));
        }
        foreach (OverhangRecord path in SkinPaths())
        {
            SKColor colour = SKColors.MediumPurple;
            if (path.GetEnabled())
            {
                colour = SKColors.Pink;
            }
            Vector33 from = new Vector33((float)path.GetStartPoint().X, (float)path.GetStartPoint().Y, LayerZ());
            Vector33 to = new Vector33((float)path.GetEndPoint().X, (float)path.GetEndPoint().Y, LayerZ());
            DebugDraw.AddSegment(new ArrowSegment(from, to, colour, null, 1f, true, false));
        }
    }

    /// <summary>
    /// Draws a closed polygon
    /// </summary>
    public void DrawPolygon(List<IntPoint> polygon)
    {
        // The IntPoint polygon is converted to doubles and drawn closed at the layer's Z with
        // width 4.
        List<DoublePoint> points = GeometryHelpers2.ToDoublePoints(polygon);
        for (int i = 0; i < points.Count; i++)
        {
            int nextIndex = i + 1;
            if (i == points.Count - 1)
            {
                nextIndex = 0;
            }
            Vector33 from = new Vector33((float)points[i].X, (float)points[i].Y, LayerZ());
            Vector33 to = new Vector33((float)points[nextIndex].X, (float)points[nextIndex].Y, LayerZ());
            DebugDraw.AddSegment(new ArrowSegment(from, to, SKColors.Moccasin, null, 4f, false, false));
        }
    }

    #endregion

    private bool IsNeighbour(LayerSlice other)
    {
        // The other slice's bounds are tested against this slice's bounds, with this slice's layer
        // index passed to Overlaps.
        return other.Settings().Overlaps(Settings(), LayerIndex());
    }
}
