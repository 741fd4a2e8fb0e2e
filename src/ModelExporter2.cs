/*
 * Writes sliced layer contours to a layer file and holds a few smaller types used around it.
 * ModelExporter2 either writes every layer into one file or creates a directory with one file per
 * sliceable part and linked copy, each optionally split into model and support files; every path
 * ends in WriteModels, which picks the text or binary writer from the shared export settings.
 * ShapeNestingPair aligns two polygon regions and builds fit polygons from Minkowski sums of whole
 * outlines or of triangle pairs. ViewportControl forwards a transform, position and scale to its
 * shader inputs, ConfigOption2 is a plain property bag, and ExportSelectedCommand checks that
 * something is exportable before asking for an output directory.
 */
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

#nullable enable

#region Classes

internal sealed class ModelExporter2 : ExportTask
{
    #region Fields
    /// <summary>
    /// Full layer list given at construction; single-file export writes it as is, and per-part
    /// export passes it through PartContourFilter.ForPart.
    /// </summary>
    private List<BuildLayer> layers;

    /// <summary>
    /// Export settings read once at construction; ExportModelFile may write a default support
    /// suffix back into it, so later parts in the same run see that value.
    /// </summary>
    private FExportCliSettings exportSettings;
    #endregion Fields

    #region Constructors
    public ModelExporter2(ExportContext2 context, LogCallback log, string outputPath, List<BuildLayer> layerList) : base(context, log, outputPath, false)
    {
        layers = layerList;
        exportSettings = SceneState.GetSettings().ExportCliSettings;
        // Parts and linked copies are read here, once; the separate-files branch of ExecuteExport
        // loops over these two collections, one model file per entry.
        SliceParts = SceneState.GetSliceableParts(false);
        LinkedCopyList = SceneState.GetSliceableLinkedCopies();
    }
    #endregion Constructors

    #region Methods

    protected override void ExecuteExport()
    {
        // An empty or null output path stops the export with ArgumentNullException before
        // BeginExport runs.
        if (string.IsNullOrEmpty(GetSourcePath()))
        {
            throw new ArgumentNullException(EncodedStringTable.LookupString(-2032615471));
        }
        BeginExport();
        if (exportSettings.SeperateFiles)
        {
            // In separate-files mode the output path becomes a directory, so a plain file already
            // at that path is deleted first to make room for it.
            if (File.Exists(GetSourcePath()))
            {
                File.Delete(GetSourcePath());
            }
            if (!Directory.Exists(GetSourcePath()))
            {
                Directory.CreateDirectory(GetSourcePath());
            }
            foreach (ObjectGroup item in SliceParts)
            {
                ExportModelFile(item.Id, item.Label);
            }
            foreach (FLinkedCopy copy in LinkedCopyList)
            {
                ExportModelFile(copy.Id, copy.CopyName);
            }
        }
        else
        {
            using (Stream stream = File.Create(GetSourcePath()))
            {
                WriteModels(stream, layers);
            }
        }

        EndExport();
        // The callback, if set, is told of the finish only after EndExport, with false and null as
        // its arguments.
        callback?.Invoke(false, null);
    }

    private void ExportModelFile(Guid id, string path)
    {
        string extension = EncodedStringTable.LookupString(-2032650155);
        // Any occurrence of the extension inside the safe name is removed and it is appended
        // exactly once, so a label that already ends with the extension does not get it twice.
        string fileName = FileSystemHelper.ToSafeFileName(path).Replace(extension, string.Empty) + extension;
        if (exportSettings.SeperateSupportFiles)
        {
            // An empty support suffix is replaced with a default before use, so the support file
            // name always differs from the model file name.
            if (string.IsNullOrEmpty(exportSettings.SeperateSupportFilesSuffix))
            {
                exportSettings.SeperateSupportFilesSuffix = EncodedStringTable.LookupString(-2032641109);
            }
        }
        // The suffix goes just before the extension: with a suffix of _sup, Bracket plus extension
        // becomes Bracket_sup plus extension.
        string supportFileName = fileName.Replace(extension, exportSettings.SeperateSupportFilesSuffix + extension);
        if (exportSettings.SeperateSupportFiles)
        {
            // Model and support outputs are two filterings of the same layers for the same part
            // id; the two boolean flags passed to ForPart are what separate them.
            using (FileStream modelStream = File.Create(GetSourcePath() + FileSystemHelper.GetSeparator() + fileName))
            {
                WriteModels(modelStream, PartContourFilter.ForPart(id, false, true, layers));
            }

            // The support name is passed through ToSafeFileName again because the suffix comes
            // from settings and may hold characters unfit for a file name.
            using (FileStream supportStream = File.Create(GetSourcePath() + FileSystemHelper.GetSeparator() + FileSystemHelper.ToSafeFileName(supportFileName)))
            {
                WriteModels(supportStream, PartContourFilter.ForPart(id, true, false, layers));
            }
        }
        else
        {
            // Without support separation the part gets a single file, filtered with both flags
            // false.
            using (FileStream modelStream = File.Create(GetSourcePath() + FileSystemHelper.GetSeparator() + fileName))
            {
                WriteModels(modelStream, PartContourFilter.ForPart(id, false, false, layers));
            }
        }
    }

    /// <summary>
    /// Text and binary headers share every line except the second, and the text header adds two
    /// closing lines; the bounds span all layers in layerList, and the count is layerList.Count,
    /// empty layers included.
    /// </summary>
    private List<string> BuildHeader(List<BuildLayer> layerList, bool isText)
    {
        BoundingBox2 bounds = new BoundingBox2(layerList);
        List<string> lines = new List<string>();
        lines.Add(EncodedStringTable.LookupString(-2032615934));
        if (isText)
        {
            lines.Add(EncodedStringTable.LookupString(-2032615826));
        }
        else
        {
            lines.Add(EncodedStringTable.LookupString(-2032615812));
        }
        lines.Add(EncodedStringTable.LookupString(-2032615821) + exportSettings.Units.ToString(EncodedStringTable.LookupString(-2032615870)));
        lines.Add(EncodedStringTable.LookupString(-2032615845));
        lines.Add(EncodedStringTable.LookupString(-2032615769));
        lines.Add(EncodedStringTable.LookupString(-2032615793) + DateTime.Now.ToString(EncodedStringTable.LookupString(-2032615779)));
        // Six values go into the format: the minimum X, Y and Z, then the maximum X, Y and Z of
        // the bounding box.
        lines.Add(EncodedStringTable.LookupString(-2032615790) + string.Format(EncodedStringTable.LookupString(-2032615683), bounds.GetMin().X, bounds.GetMin().Y, bounds.GetMin().Z, bounds.GetMax().X, bounds.GetMax().Y, bounds.GetMax().Z));
        lines.Add(EncodedStringTable.LookupString(-2032616147) + layerList.Count.ToString());
        if (isText)
        {
            lines.Add(EncodedStringTable.LookupString(-2032616131));
            lines.Add(EncodedStringTable.LookupString(-2032616177));
        }

        return lines;
    }

    /// <summary>
    /// Returns the index of the first layer whose item list is non-null and non-empty; when none
    /// qualifies it returns the last index, and 0 for an empty list.
    /// </summary>
    private int FindFirstNonEmptyLayer(List<BuildLayer> layerList)
    {
        int index = 0;
        for (int i = 0; i < layerList.Count; i++)
        {
            index = i;
            if (layerList[i].GetItems() != null && layerList[i].GetItems().Count > 0)
            {
                break;
            }
        }

        return index;
    }

    /// <summary>
    /// Converts a length to export units by dividing by Units before formatting: 2.5 with Units 0.5
    /// gives 5.
    /// </summary>
    private string FormatLength(float value)
    {
        return (value / exportSettings.Units).ToString(EncodedStringTable.LookupString(-2032654084));
    }

    /// <summary>
    /// Same division as FormatLength but kept as a float, for the binary writer.
    /// </summary>
    private float ScaleLength(float value)
    {
        float scaled = value;
        scaled /= exportSettings.Units;
        return scaled;
    }

    public void WriteModels(Stream stream, List<BuildLayer> layerList)
    {
        if (exportSettings.Binary)
        {
            WriteBinary(stream, layerList);
        }
        else
        {
            WriteText(stream, layerList);
        }
    }

    /// <summary>
    /// Output order is header, one line giving the bottom height of the first non-empty layer, then
    /// for each layer a line with its top height followed by one line per polygon, then a closing
    /// line.
    /// </summary>
    public void WriteText(Stream stream, List<BuildLayer> layerList)
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);
        // Line endings come from the settings, so the same data can be written with different
        // end-of-line characters.
        writer.NewLine = FileSystemHelper.GetLineEndingName(exportSettings.EndOfLineChar);
        foreach (string line in BuildHeader(layerList, true))
        {
            writer.WriteLine(line);
        }

        string separator = EncodedStringTable.LookupString(-2032505045);
        int firstLayer = FindFirstNonEmptyLayer(layerList);
        // Only the first non-empty layer contributes its bottom height; every later layer
        // contributes its top height in the loop.
        writer.WriteLine(EncodedStringTable.LookupString(-2032616171) + FormatLength(layerList[firstLayer].ZBottom));
        int progress = 0;
        for (int layerIndex = firstLayer; layerIndex < layers.Count; layerIndex++)
        {
            BuildLayer layer = layerList[layerIndex];
            writer.WriteLine(EncodedStringTable.LookupString(-2032616171) + FormatLength(layerList[layerIndex].ZTop));
            foreach (Chunk chunk in layer.GetItems())
            {
                // Chunks with a null or empty point list write nothing, so a layer can end up as a
                // height line with no polygons.
                if (chunk.PointList == null)
                {
                    continue;
                }

                List<DoublePoint> points = chunk.PointList;
                if (points.Count != 0)
                {
                    // Each polygon line carries a direction flag, 1 for counterclockwise and 0
                    // otherwise, then the point count, then the coordinates.
                    int direction = (chunk.IsCounterClockwise() ? 1 : 0);
                    // The count is one more than the stored points because the first point is
                    // written again at the end to close the outline: a triangle is written as 4
                    // coordinate pairs.
                    int pointCount = points.Count + 1;
                    writer.Write(EncodedStringTable.LookupString(-2032616092) + direction + separator + pointCount + separator);
                    foreach (DoublePoint item in points)
                    {
                        // Coordinates are shifted by the machine origin before unit scaling, so
                        // they are relative to the origin.
                        writer.Write(FormatLength((float)item.X - SceneState.GetMachine().OriginX) + separator);
                        writer.Write(FormatLength((float)item.Y - SceneState.GetMachine().OriginY) + separator);
                    }

                    writer.Write(FormatLength((float)points.First().X - SceneState.GetMachine().OriginX) + separator);
                    // The closing point has no trailing separator, unlike the pairs before it.
                    writer.Write(FormatLength((float)points.First().Y - SceneState.GetMachine().OriginY));
                    writer.WriteLine(string.Empty);
                }
            }

            // Progress is reported once per written layer, against the total layer count.
            ProgressReporter.Log(progress, layerList.Count, LocalizedStrings.ResourceText1562());
            progress++;
        }

        writer.WriteLine(EncodedStringTable.LookupString(-2032616080));
        // Disposing the StreamWriter also closes the stream it wraps, which flushes the buffered
        // text into the file.
        writer.Dispose();
        stopwatch.Stop();
        OnFinishedInMs(stopwatch.ElapsedMilliseconds);
    }

    /// <summary>
    /// Binary layout mirrors WriteText: ASCII header lines, a raw marker string, then records led
    /// by a 2-byte command, 127 for a layer height and 130 for a polygon.
    /// </summary>
    public void WriteBinary(Stream stream, List<BuildLayer> layerList)
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        BinaryWriter writer = new BinaryWriter(stream, Encoding.ASCII);
        foreach (string line in BuildHeader(layerList, false))
        {
            // Header lines are written as raw ASCII bytes with no length prefix, each followed by
            // the configured line ending.
            writer.Write(Encoding.ASCII.GetBytes(line));
            FileSystemHelper.WriteLineEnding(writer, exportSettings.EndOfLineChar);
        }

        // This marker string is the same one the text header puts in its closing lines, but here
        // it is written with no line ending after it.
        writer.Write(Encoding.ASCII.GetBytes(EncodedStringTable.LookupString(-2032616131)));
        ushort layerCommand = 127;
        ushort polygonCommand = 130;
        int firstLayer = FindFirstNonEmptyLayer(layerList);
        // A layer record is 6 bytes: the ushort command and one float height.
        writer.Write(layerCommand);
        writer.Write(ScaleLength(layerList[firstLayer].ZBottom));
        int progress = 0;
        for (int layerIndex = firstLayer; layerIndex < layers.Count; layerIndex++)
        {
            BuildLayer layer = layerList[layerIndex];
            writer.Write(layerCommand);
            writer.Write(ScaleLength(layerList[layerIndex].ZTop));
            foreach (Chunk chunk in layer.GetItems())
            {
                if (chunk.PointList == null)
                {
                    continue;
                }

                List<DoublePoint> points = chunk.PointList;
                if (points.Count != 0)
                {
                    int direction = (chunk.IsCounterClockwise() ? 1 : 0);
                    int pointCount = points.Count + 1;
                    // A polygon record is the ushort command, three ints (the constant 1, the
                    // direction flag and the point count), then float X and Y pairs: a triangle
                    // takes 2 + 12 + 4 x 8 = 46 bytes.
                    writer.Write(polygonCommand);
                    writer.Write(1);
                    writer.Write(direction);
                    writer.Write(pointCount);
                    foreach (DoublePoint item in points)
                    {
                        writer.Write(ScaleLength((float)item.X - SceneState.GetMachine().OriginX));
                        writer.Write(ScaleLength((float)item.Y - SceneState.GetMachine().OriginY));
                    }

                    // The first point is repeated to close the outline, matching the point count
                    // written above.
                    writer.Write(ScaleLength((float)points.First().X - SceneState.GetMachine().OriginX));
                    writer.Write(ScaleLength((float)points.First().Y - SceneState.GetMachine().OriginY));
                }
            }

            ProgressReporter.Log(progress, layerList.Count, LocalizedStrings.ResourceText1562());
            progress++;
        }

        // Disposing the BinaryWriter closes the wrapped stream as well, so nothing more can be
        // written to it afterwards.
        writer.Dispose();
        stopwatch.Stop();
        OnFinishedInMs(stopwatch.ElapsedMilliseconds);
    }
    #endregion Methods
}

/// <summary>
/// Keeps two shader inputs, one for a position and one for a scale, and hands a model transform to
/// the base class.
/// </summary>
internal sealed class ViewportControl : ToolBase
{
    #region Fields

    public PointWriter viewNavigator = new PointWriter(EncodedStringTable.LookupString(-2032456704));

    public CounterControl scaleIndicator = new CounterControl(EncodedStringTable.LookupString(-2032409289));

    #endregion Fields

    #region Constructors
    public ViewportControl() : base(EncodedStringTable.LookupString(-2032409923))
    {
        // The same looked-up string serves as the fragment shader definition.
        string tip = EncodedStringTable.LookupString(-2032409973);

        DefineVertexShader(EncodedStringTable.LookupString(-2032427221), new string[] { EncodedStringTable.LookupString(-2032457959) });
        DefineFragmentShader(tip);
    }
    #endregion Constructors

    #region Methods

    public void UpdateView(Matrix42 matrix, Vector4 position, float scale)
    {
        // A scale below 5.01 ends the render queue before the new transform and inputs are set;
        // nothing here restarts it, OnActivated being the only place that begins it.
        if (scale < 5.01f)
        {
            RenderQueue.End();
        }

        // The matrix, position and scale arrive together, so the transform and both shader inputs
        // change in one call.
        SetModelTransform(ref matrix);
        viewNavigator.SubmitVertex(ref position);
        scaleIndicator.SetValue(scale);
    }

    public override void OnActivated()
    {
        base.OnActivated();

        // The render queue is begun on activation only when the anti-aliasing setting is nonzero.
        if (SceneState.GetSettings().AntiAliasingInterface != 0)
        {
            RenderQueue.Begin();
        }
    }
    #endregion Methods
}

/// <summary>
/// Plain holder of option values with no checks between them; showlist and valuelist stay null
/// until assigned.
/// </summary>
internal sealed class ConfigOption2
{
    #region Fields

    private string valueType;
    private int currentValue;
    private int defaultValue;
    private string toolTip;
    private string showName;
    private bool isVisible;
    private bool isEnabled;
    private List<object> showList;
    private List<object> valueList;
    #endregion Fields
    public string ValueType
    {
        get { return valueType; }
        set { valueType = value; }
    }
    public int currentvalue
    {
        get { return currentValue; }
        set { currentValue = value; }
    }
    public int defaultvalue
    {
        get { return defaultValue; }
        set { defaultValue = value; }
    }
    public string tooltip
    {
        get { return toolTip; }
        set { toolTip = value; }
    }
    public string showname
    {
        get { return showName; }
        set { showName = value; }
    }
    public bool visible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }
    public bool enable
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }
    public List<object> showlist
    {
        get { return showList; }
        set { showList = value; }
    }
    public List<object> valuelist
    {
        get { return valueList; }
        set { valueList = value; }
    }
}

/// <summary>
/// Builds fit polygons for placing secondShape against firstShape; Compute fills fitPolygons and
/// binResult and moves secondShape, and Draw shows the result.
/// </summary>
internal sealed class ShapeNestingPair
{
    #region Fields

    public PolygonRegion firstShape;

    public PolygonRegion secondShape;

    public BinResultKind binResult;

    public bool isComputed;

    public bool isAlternate;

    /// <summary>
    /// Starts empty; filled by Compute, and replaced by a new list after a union or after
    /// RemoveLargestArea.
    /// </summary>
    public List<LongPoint[]> fitPolygons = new List<LongPoint[]>();

    #endregion Fields

    #region Constructors
    public ShapeNestingPair(PolygonRegion first, PolygonRegion second)
    {
        firstShape = first;
        secondShape = second;
        // Any mode other than Regular sends Compute down the alternate branch, which picks its
        // method from the mode.
        if (first.Mode != PartState.Regular)
        {
            isAlternate = true;
        }
    }
    #endregion Constructors

    #region Methods

    public void Compute()
    {
        if (isAlternate)
        {
            if (firstShape.Mode == PartState.Rectangular)
            {
                TryAddBridgeQuad();
            }
            else if (firstShape.Mode == PartState.Triangulated)
            {
                AlignSecondShape();
                ComputeTriangleFit();
                RemoveLargestArea();
                // After the largest area is dropped, an empty list means no placement was found
                // and is reported as too small.
                if (fitPolygons.Count == 0)
                {
                    binResult = BinResultKind.BinDimensionsToSmall;
                }
            }
            else
            {
                binResult = BinResultKind.BinTypeUnknown;
            }
        }
        else
        {
            AlignSecondShape();
            // Only when both outlines pass CheckClockwise is one Minkowski sum of the whole
            // outlines used; otherwise the triangle-based fit is built.
            if (firstShape.CheckClockwise() && secondShape.CheckClockwise())
            {
                ComputeDirectFit();
            }
            else
            {
                ComputeTriangleFit();
            }
        }

        // Set on every path, including the ones that only record an error in binResult.
        isComputed = true;
    }

    /// <summary>
    /// Moves secondShape so its TopPoint lands on firstShape's BottomPoint: a bottom point of
    /// (10,0) and a top point of (3,7) give an offset of (7,-7).
    /// </summary>
    public void AlignSecondShape()
    {
        LongPoint offset = firstShape.BottomPoint - secondShape.TopPoint;
        secondShape.Translate(ref offset);
    }

    public bool TryAddBridgeQuad()
    {
        LongPoint firstSize = firstShape.GetSize();
        LongPoint secondSize = secondShape.GetSize();
        // Fails when the second shape is wider or taller than the first, leaving fitPolygons
        // untouched.
        if (firstSize.RefX < secondSize.RefX || firstSize.RefY < secondSize.RefY)
        {
            binResult = BinResultKind.BinDimensionsToSmall;
            return false;
        }

        long height = firstSize.RefY - secondSize.RefY;
        long width = firstSize.RefX - secondSize.RefX;
        // The rectangle traces where the second shape's first point can go: first size 100x50,
        // second 30x20, first MinCorner (0,0) and start offset (5,0) give (5,0), (75,0), (75,30),
        // (5,30).
        LongPoint start = secondShape.Points[0] - secondShape.MinCorner;
        LongPoint[] item = new LongPoint[4];
        item[0] = firstShape.MinCorner + start;
        item[1] = item[0] + new LongPoint(width, 0L);
        item[2] = item[1] + new LongPoint(0L, height);
        item[3] = item[2] + new LongPoint(-width, 0L);
        fitPolygons.Add(item);
        return true;
    }

    /// <summary>
    /// Drops the polygon with the largest absolute area, keeping the first one on ties, and
    /// reverses the rest in place, keeping their order; if every area is zero none is dropped and
    /// all are reversed.
    /// </summary>
    public void RemoveLargestArea()
    {
        int largestIndex = -1;
        long largestArea = 0L;
        for (int i = 0; i < fitPolygons.Count; i++)
        {
            long area = Geometry.Area(fitPolygons[i]);
            if (Math.Abs(area) > largestArea)
            {
                largestArea = Math.Abs(area);
                largestIndex = i;
            }
        }

        List<LongPoint[]> list = new List<LongPoint[]>();
        for (int i = 0; i < fitPolygons.Count; i++)
        {
            if (largestIndex != i)
            {
                Geometry.ReverseInPlace(fitPolygons[i]);
                list.Add(fitPolygons[i]);
            }
        }

        fitPolygons = list;
    }

    private void ComputeDirectFit()
    {
        NestingPlanner.StartTimer(PerfStage.MinkowskiSum);
        LongPoint[] sum = ComputeMinkowskiSum(firstShape.Points, secondShape.Points);
        // Subtracting the zero point leaves the first point itself, so the sum is translated by
        // secondShape's first point.
        LongPoint offset = secondShape.Points[0] - new LongPoint(0L, 0L);
        for (int i = 0; i < sum.Length; i++)
        {
            sum[i] += offset;
        }

        fitPolygons.Add(sum);
        NestingPlanner.StopTimer(PerfStage.MinkowskiSum);
    }

    /// <summary>
    /// Annotations hold vertex-index triples; every triangle of the first shape is paired with
    /// every triangle of the second, so 4 and 3 triangles give 12 sums, then one union.
    /// </summary>
    private void ComputeTriangleFit()
    {
        NestingPlanner.StartTimer(PerfStage.TriangleMinkowski);
        LongPoint[] firstTriangle = new LongPoint[3];
        LongPoint[] secondTriangle = new LongPoint[3];
        List<LongPoint[]> sums = new List<LongPoint[]>();
        foreach (RgbTriple item in firstShape.Annotations)
        {
            foreach (RgbTriple item2 in secondShape.Annotations)
            {
                firstTriangle[0] = firstShape.Points[item.Red];
                firstTriangle[1] = firstShape.Points[item.Green];
                firstTriangle[2] = firstShape.Points[item.Blue];
                secondTriangle[0] = secondShape.Points[item2.Red];
                secondTriangle[1] = secondShape.Points[item2.Green];
                secondTriangle[2] = secondShape.Points[item2.Blue];
                LongPoint[] sum = ComputeMinkowskiSum(firstTriangle, secondTriangle);
                int firstIndex = Geometry.FindBottomLeftIndex(firstTriangle);
                int secondIndex = Geometry.FindTopRightIndex(secondTriangle);
                LongPoint firstCorner = firstTriangle[firstIndex];
                LongPoint secondCorner = secondTriangle[secondIndex];
                // The offset places each sum relative to secondShape's first point, from the first
                // triangle's bottom-left corner and the second triangle's top-right corner.
                LongPoint offset = secondShape.Points[0] + firstCorner - secondCorner;
                for (int i = 0; i < sum.Length; i++)
                {
                    sum[i] += offset;
                }

                sums.Add(sum);
            }
        }
        NestingPlanner.StopTimer(PerfStage.TriangleMinkowski);
        NestingPlanner.StartTimer(PerfStage.PolygonUnion);
        fitPolygons = Geometry.Union(sums);
        NestingPlanner.StopTimer(PerfStage.PolygonUnion);
    }

    /// <summary>
    /// Reverses inputs as needed so the first ends counterclockwise and the second clockwise, then
    /// collects the edge vectors of both, sorts them by angle and chains them with CumulativeSums.
    /// </summary>
    private LongPoint[] ComputeMinkowskiSum(LongPoint[] first, LongPoint[] second)
    {
        bool firstReversed = false;
        bool secondReversed = false;
        if (Geometry.IsClockwise(first))
        {
            Geometry.ReverseInPlace(first);
            firstReversed = true;
        }

        if (Geometry.IsCounterClockwise(second))
        {
            Geometry.ReverseInPlace(second);
            secondReversed = true;
        }

        List<LongPoint> edges = new List<LongPoint>(second.Length + first.Length);
        for (int i = 0; i < first.Length; i++)
        {
            // The modulo closes each outline by taking the edge from the last point back to the
            // first.
            int next = (i + 1) % first.Length;
            LongPoint.Subtract(ref first[next], ref first[i], out LongPoint edge);
            edges.Add(edge);
        }

        for (int i = 0; i < second.Length; i++)
        {
            int next = (i + 1) % second.Length;
            LongPoint.Subtract(ref second[next], ref second[i], out LongPoint edge);
            edges.Add(edge);
        }

        Geometry.SortByAngle(edges);
        LongPoint[] result = Geometry.CumulativeSums(edges);
        // Any input changed by ReverseInPlace above gets ReverseInPlace again before return, because callers keep using
        // these arrays.
        if (firstReversed)
        {
            Geometry.ReverseInPlace(first);
        }

        if (secondReversed)
        {
            Geometry.ReverseInPlace(second);
        }

        return result;
    }

    /// <summary>
    /// Draws the first shape in green, each fit polygon in orange and the second shape's first
    /// point in black, converting with the first shape's resolution.
    /// </summary>
    public void Draw()
    {
        DebugDraw.AddOffsetPolygonOutline(Geometry.ToPoints(firstShape.Points, firstShape.Resolution).ToList(), 0.1f, SkiaSharp.SKColors.Green, 0f, 0f);
        foreach (LongPoint[] polygon in fitPolygons)
        {
            DebugDraw.AddOffsetPolygonOutline(Geometry.ToPoints(polygon, firstShape.Resolution).ToList(), 0.1f, SkiaSharp.SKColors.Orange, 0f, 0f);
        }

        DebugDraw.AddPoint(new Vector33(Geometry.ToFloat(secondShape.Points[0], (int)secondShape.Resolution), 0.1f), false, SkiaSharp.SKColors.Black, 13f, null);
    }
    #endregion Methods
}

[ToolbarHint("Export selected", CommandCategory.File, "Will export the selected models to any of the available file formats.", 0)]
internal sealed class ExportSelectedCommand : ElementBase2
{
    /// <summary>
    /// Sets the category, description, element type and help text that the command shows.
    /// </summary>
    public ExportSelectedCommand() : base(EncodedStringTable.LookupString(-2032531956))
    {
        SetCategory(EncodedStringTable.LookupString(-2032478642));
        SetDescription(EncodedStringTable.LookupString(-2032499916));
        SetElementType(typeof(ExportSelectedModel));
        SetHelpText(LocalizedStrings.LocalizedText2032478615());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2032478642();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032499916();
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // When CountExportItems(true) returns zero, only the error is reported and no dialog is opened.
        if (ExportTask.CountExportItems(true) == 0)
        {
            AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText2952(), LocalizedStrings.LocalizedText2902());
        }
        else
        {
            // The session is disposed when the block ends, whether or not a directory was chosen.
            using (IReportWriter folderDialog = AppStartup.dialogFactory.CreateSession())
            {
                folderDialog.SetTag(LocalizedStrings.LocalizedText2032478642());
                folderDialog.WriteEntries(AppStartup.GetMachineLinks(), false);
                if (folderDialog.IsOpen())
                {
                    // The chosen name is handed to ConfigLoader.Save as the output directory, with
                    // readFile false and inputFiles true.
                    string outputDirectory = folderDialog.GetName();
                    bool readFile = false;
                    bool inputFiles = true;
                    ConfigLoader.Save(outputDirectory, readFile, inputFiles);
                }
            }
        }
    }
}
#endregion Classes
