/*
 * Turns a layer's contours into LayerSlice segments, each holding one outline and the holes it
 * directly encloses, then runs whole-list passes over them and writes them out as a report.
 * BuildSegments must come first: it creates the segment list, which stays null until then, and
 * every other method loops over that list calling one LayerSlice method per segment. The colour
 * lists, edge values and pixel size given to the constructor are handed to every LayerSlice it
 * builds. SeelnoDor marks the builder completed, and WriteReport flags each segment it writes with
 * SetIsBottomLayer(true).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal sealed class SegmentBuilder
{
    /// <summary>
    /// Input contours, read twice by BuildSegments: once to split outlines from hole candidates and
    /// once to build the segments.
    /// </summary>
    private List<Contour> parts;

    private double pixelSize;

    /// <summary>
    /// Holds the lineThickness constructor argument; only the public getter and setter use it here.
    /// </summary>
    private double margin;

    /// <summary>
    /// Colour values given to segments built from contours without supportFlag; colorsE goes to
    /// those with it.
    /// </summary>
    private List<float> colorsA;

    private List<float> colorsE;

    private float edgeColorValue;

    /// <summary>
    /// Null until BuildSegments runs; each call to BuildSegments replaces it with a fresh list.
    /// </summary>
    private List<LayerSlice> segments;

    private int edgeColorIndex;

    /// <summary>
    /// Set true by SeelnoDor after every segment has its paths built.
    /// </summary>
    private bool completed;

    private StringBuilder output;

    /// <summary>
    /// Comes from the isSubmodel argument; when true, BuildSegments makes no segment from
    /// supportFlag contours.
    /// </summary>
    private bool includeLinked;

    #region Constructor

    /// <summary>
    /// The lists are kept by reference, not copied, so later caller changes to them reach segments
    /// built afterwards.
    /// </summary>
    public SegmentBuilder(List<Contour> partIds, double pixelSize, double lineThickness, List<float> LDrawColorValuesA, List<float> LDrawColorValuesE, float lDrawEdgeColorValue, int lDrawEdgeColorIndex, bool isSubmodel)
    {
        this.pixelSize = pixelSize;
        this.margin = lineThickness;
        this.edgeColorValue = lDrawEdgeColorValue;
        this.colorsA = LDrawColorValuesA;
        this.colorsE = LDrawColorValuesE;
        this.edgeColorIndex = lDrawEdgeColorIndex;
        this.parts = partIds;
        this.includeLinked = isSubmodel;
        this.output = new StringBuilder();
    }
    #endregion
    #region Getters and Setters
    private List<Contour> GetParts()
    {
        return this.parts;
    }

    private void SetParts(List<Contour> value)
    {
        this.parts = value;
    }

    private double GetPixelSize()
    {
        return this.pixelSize;
    }

    private void SetPixelSize(double value)
    {
        this.pixelSize = value;
    }

    public double GetMargin()
    {
        return this.margin;
    }

    public void SetMargin(double value)
    {
        this.margin = value;
    }

    private List<float> GetColorsA()
    {
        return this.colorsA;
    }

    private void SetColorsA(List<float> value)
    {
        this.colorsA = value;
    }

    private List<float> GetColorsE()
    {
        return this.colorsE;
    }

    private void SetColorsE(List<float> value)
    {
        this.colorsE = value;
    }

    private float GetEdgeColorValue()
    {
        return this.edgeColorValue;
    }

    private void SetEdgeColorValue(float value)
    {
        this.edgeColorValue = value;
    }

    public List<LayerSlice> GetSegments()
    {
        return this.segments;
    }

    public void SetSegments(List<LayerSlice> value)
    {
        this.segments = value;
    }

    private int GetEdgeColorIndex()
    {
        return this.edgeColorIndex;
    }

    private void SetEdgeColorIndex(int value)
    {
        this.edgeColorIndex = value;
    }

    public bool GetCompleted()
    {
        return this.completed;
    }

    public void SetCompleted(bool value)
    {
        this.completed = value;
    }

    public StringBuilder GetOutput()
    {
        return this.output;
    }

    public void SetOutput(StringBuilder value)
    {
        this.output = value;
    }

    public bool GetIncludeLinked()
    {
        return this.includeLinked;
    }

    public void SetIncludeLinked(bool value)
    {
        this.includeLinked = value;
    }
    #endregion
    #region Methods
    /// <summary>
    /// Each contour where IsSupportOutline() is true becomes a segment. Each other contour is attached as a hole
    /// to an enclosing IsSupportOutline() contour only when no other IsSupportOutline() contour lies between them.
    /// </summary>
    public void BuildSegments()
    {
        // Point list of the outline currently being built; it is compared by reference against
        // higherPrimitiveMethodsVert below.
        List<Point2D> lowerPrimitiveMethods;
        List<List<Point2D>> higherPrimitiveMethodsVert = new List<List<Point2D>>();
        List<List<Point2D>> lowerPrimitiveMethodsVert = new List<List<Point2D>>();

        // Outline point lists go to the higher list and all other point lists become hole
        // candidates, both in GetParts() order.
        foreach (Contour currentPart in this.GetParts())
        {
            if (currentPart.IsSupportOutline())
            {
                higherPrimitiveMethodsVert.Add(currentPart.PointList);
            }
            else
            {
                lowerPrimitiveMethodsVert.Add(currentPart.PointList);
            }
        }

        this.SetSegments(new List<LayerSlice>());

        // Ordered by PartGuid. WriteReport's groups keep the order in which each SliceId() key first
        // appears here.
        foreach (Contour brickLinkElement in this.GetParts().Where(e => e.IsSupportOutline()).OrderBy(e => e.PartGuid))
        {
            // With includeLinked set, supportFlag contours are not made into segments. They still count as
            // enclosing outlines below, since the higher list was filled from all parts.
            if (brickLinkElement.supportFlag && this.GetIncludeLinked())
            {
                continue;
            }

            lowerPrimitiveMethods = brickLinkElement.PointList;
            // supportFlag selects colorsE instead of colorsA, and pixelSize is narrowed to float
            // for the segment.
            LayerSlice newLDrawObject = new LayerSlice(lowerPrimitiveMethods, brickLinkElement.supportFlag ? this.GetColorsE() : this.GetColorsA(), this.GetEdgeColorValue(), (float)this.GetPixelSize(), this.GetEdgeColorIndex(), brickLinkElement.PartGuid, brickLinkElement.supportFlag);

            foreach (List<Point2D> lowerPrimitiveMethodsVertLine in lowerPrimitiveMethodsVert)
            {
                // Only each candidate's first point is tested, so a hole counts as enclosed when
                // that point is classified 'i' against this outline.
                if (GeometryUtil.ClassifyPoint(lowerPrimitiveMethods, lowerPrimitiveMethodsVertLine[0]) == 'i')
                {
                    bool hasIntersections = false;

                    foreach (List<Point2D> higherPrimitiveMethodsVertLine in higherPrimitiveMethodsVert)
                    {
                        // A blocking outline must be a different list, hold the hole's first
                        // point, and have its own first point inside this outline. For example,
                        // with outline A around outline B around hole H, B blocks H for A, so H is
                        // attached to B only.
                        if (lowerPrimitiveMethods != higherPrimitiveMethodsVertLine &&
                            GeometryUtil.ClassifyPoint(higherPrimitiveMethodsVertLine, lowerPrimitiveMethodsVertLine[0]) == 'i' &&
                            GeometryUtil.ClassifyPoint(lowerPrimitiveMethods, higherPrimitiveMethodsVertLine[0]) == 'i')
                        {
                            hasIntersections = true;
                            break;
                        }
                    }

                    if (!hasIntersections)
                    {
                        newLDrawObject.Holes().Add(lowerPrimitiveMethodsVertLine);
                    }
                }
            }

            // The segment is added even when it received no holes.
            this.GetSegments().Add(newLDrawObject);
        }
    }

    /// <summary>
    /// Calls BuildShells on each segment in list order.
    /// </summary>
    public void FinishSegments()
    {
        foreach (LayerSlice newObject in this.GetSegments())
        {
            newObject.BuildShells();
        }
    }

    /// <summary>
    /// Hands both builder arguments unchanged to every segment's ComputeSkins.
    /// </summary>
    public void ApplyAdjustments(SegmentBuilder previousNode, SegmentBuilder nextNode)
    {
        foreach (LayerSlice newObject in this.GetSegments())
        {
            newObject.ComputeSkins(previousNode, nextNode);
        }
    }

    /// <summary>
    /// ShellBands() is read at Offsets()'s last index, so Offsets() must not be empty.
    /// </summary>
    public void MergeTrailingRuns()
    {
        // Example: with three offsets, ShellBands()[2] is appended to SkinRegions, and an empty
        // band is skipped. Each call appends again, since SkinRegions is not cleared here.
        foreach (LayerSlice currentObject in this.GetSegments())
        {
            if (currentObject.ShellBands()[currentObject.Offsets().Count - 1].Count > 0)
            {
                currentObject.SkinRegions().AddRange(currentObject.ShellBands()[currentObject.Offsets().Count - 1]);
            }
        }
    }

    /// <summary>
    /// Repeats MergeTrailingRuns' steps exactly, with the same non-empty Offsets() requirement.
    /// </summary>
    public void MergeTrailingRunsCopy()
    {
        foreach (LayerSlice currentObject in this.GetSegments())
        {
            if (currentObject.ShellBands()[currentObject.Offsets().Count - 1].Count > 0)
            {
                currentObject.SkinRegions().AddRange(currentObject.ShellBands()[currentObject.Offsets().Count - 1]);
            }
        }
    }

    /// <summary>
    /// Calls has() on each segment in list order.
    /// </summary>
    public void ProcessSegments()
    {
        foreach (LayerSlice newObject in this.GetSegments())
        {
            newObject.has();
        }
    }

    /// <summary>
    /// BuildInfillPaths() runs only when edgeColorIndex + 1 differs from the argument, while BuildSkinPaths() runs for
    /// every segment. Completed is set only after all segments are done.
    /// </summary>
    public void SeelnoDor(int part1LDUFactor)
    {
        LayerSlice newObject = default;
        foreach (LayerSlice oObject in this.GetSegments())
        {
            newObject = oObject;
            // Example: with edgeColorIndex 2, an argument of 3 skips infill paths, and any other
            // value builds them.
            if (this.GetEdgeColorIndex() + 1 != part1LDUFactor)
            {
                newObject.BuildInfillPaths();
            }
            newObject.BuildSkinPaths();
        }

        this.SetCompleted(true);
    }

    /// <summary>
    /// Names the part with the loaded model's ModelName, replaced by a linked copy's DisplayName
    /// when both lists hold the id, or an empty string when neither does.
    /// </summary>
    private void WritePartHeader(StreamWriter writer, Guid BLId)
    {
        string partNo = string.Empty;
        var model = AppSettings.LoadedModels.FirstOrDefault(w => w.Id.Equals(BLId));
        if (model != null)
            partNo = model.ModelName;
        var copy = AppSettings.LinkedCopies.FirstOrDefault(w => w.Id.Equals(BLId));
        if (copy != null)
            partNo = copy.DisplayName;
        // The header line is two resource strings around the id, followed by the name.
        writer.WriteLine(ResourceStrings.GetString(1582408189) + BLId.ToString() + ResourceStrings.GetString(1582503020) + partNo);
    }


    /// <summary>
    /// Segments whose IsBottomLayer() is already true on entry are left out of both loops and are
    /// not written.
    /// </summary>
    public void WriteReport(StreamWriter writer)
    {
        // GroupBy reads the filtered list once, when the loop starts, so marking parts with
        // SetIsBottomLayer(true) inside the loop does not change the groups.
        foreach (IGrouping<Guid, LayerSlice> partGroup in this.GetSegments().Where(m => !m.IsBottomLayer()).GroupBy(m => m.SliceId()))
        {
            // One header is written per distinct SliceId(), before that group's segments.
            this.WritePartHeader(writer, partGroup.Key);


            foreach (LayerSlice part in partGroup)
            {
                // Each segment is preceded by one of two resource lines, chosen by IsDraft().
                if (part.IsDraft())
                    writer.WriteLine(ResourceStrings.GetString(1582408177));
                else
                    writer.WriteLine(ResourceStrings.GetString(1582408162));

                part.WriteLayer(writer);
                part.SetIsBottomLayer(true);
            }
        }

        // Writes, in SliceId() order and without a header, any segment still unreported. The loop ends
        // only if SetIsBottomLayer(true) makes IsBottomLayer() return true.
        while (this.GetSegments().Count(m => !m.IsBottomLayer()) > 0)
        {
            LayerSlice firstPart = null;

            // Picks the unreported segment with the smallest SliceId(); the count is taken afresh
            // on each pass.
            firstPart = this.GetSegments().Where(m => !m.IsBottomLayer()).OrderBy(m => m.SliceId()).ToList().ElementAtOrDefault(0);

            if (firstPart != null)
            {
                firstPart.WriteLayer(writer);
                firstPart.SetIsBottomLayer(true);
            }
        }
    }

    /// <summary>
    /// Calls DrawDebug() on each segment in list order; BuildSegments must have run first.
    /// </summary>
    public void ResetSegments()
    {
        foreach (LayerSlice newObject in this.GetSegments())
        {
            newObject.DrawDebug();
        }
    }
    #endregion
}
