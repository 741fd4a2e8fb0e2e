/*
 * Turns each layer's closed outlines into arcs on concentric circles around the origin, one circle
 * per slice. ComputeSegments fills `segments`. SaveSegments writes them as text and can also write
 * a grayscale PNG. LoadSegments reads that text back. RebuildGeometry draws the arcs. Arcs are
 * stored as Point3D values with X as the start angle, Y as the end angle (both radians from Atan2)
 * and Z as the circle radius. An arc whose start angle exceeds its end angle wraps through ±π, and
 * every consumer handles that case.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class ArcMapLayer : BuildLayer {
    /// <summary>
    /// Slice index mapped to that slice's arcs (X = start angle, Y = end angle, Z = radius);
    /// ComputeSegments gives every slice an entry, even when it holds no arcs.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Point3D>> segments;
    /// <summary>
    /// Point markers at arc start angles; created lazily in RebuildGeometry and released in
    /// Dispose.
    /// </summary>
    private MeshBufferRenderer startPointRenderer;
    private MeshBufferRenderer endPointRenderer;
    /// <summary>
    /// Polyline that approximates every arc; like the two point renderers, it is built only when
    /// the start renderer is missing or has lost its handle.
    /// </summary>
    private PathRenderer2 arcRenderer;

    public ArcMapLayer(int index, float position, float height, string filename = null) : base(index, position, height, filename)
    {
        segments = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Point3D>>();
    }

    /// <summary>
    /// Appends a fixed suffix to the base name; SaveSegments replaces that same suffix in Filename
    /// to derive the PNG name.
    /// </summary>
    public override string ExpandFilenamePattern(string pattern, PrintJob job)
    {
        return base.ExpandFilenamePattern(pattern, job) + EncodedStringTable.LookupString(-2032470066);
    }

    public void SaveSegments(System.IO.Stream stream, InkjetPrintJob job)
    {
        // Disposing the StreamWriter also closes the caller's stream, so the text must be complete
        // before the optional PNG step. Line order is a header with LayerIndex, then per slice a
        // slice line followed by one line per arc as radius, start, end.
        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(stream)) {
            writer.WriteLine(EncodedStringTable.LookupString(-2032470079), LayerIndex);
            foreach (int layer in segments.Keys) {
                writer.WriteLine(EncodedStringTable.LookupString(-2032470061), layer);
                foreach (Point3D arc in segments[layer]) {
                    writer.WriteLine(EncodedStringTable.LookupString(-2032470466), arc.Z, arc.X, arc.Y);
                }
            }
        }

        if (job.OutputPng) {
            // Radius of the outer edge of the last slice; e.g. StartRadius 10, SliceCount 5,
            // RadiusStep 1 gives 10 + 4.5 = 14.5.
            double outerRadius = job.StartRadius + (job.SliceCount - 0.5f) * job.RadiusStep;
            // Image width is that circumference in pixels, so one column spans the same arc length
            // on the outermost ring.
            int width = (int)(6.283185307179586 * outerRadius / job.Resolution);
            int height = job.SliceCount;
            string pngName = Filename.Replace(EncodedStringTable.LookupString(-2032470066), EncodedStringTable.LookupString(-2032513189));
            byte[] row = new byte[width];
            using (System.IO.FileStream file = new System.IO.FileStream(string.Concat(job.Path, FileSystemHelper.GetSeparator(), pngName), System.IO.FileMode.Create)) {
                // 8-bit grayscale, no alpha, one row per slice.
                Hjg.Pngcs.ImageInfo info = new Hjg.Pngcs.ImageInfo(width, height, 8, false, true, false);
                Hjg.Pngcs.PngWriter png = new Hjg.Pngcs.PngWriter(file, info);
                int rowIndex = 0;
                // Rows go from the outermost slice down to slice 0, so the top row is the outer
                // ring; segments[slice] throws KeyNotFoundException if any slice from 0 to
                // SliceCount-1 is missing.
                for (int slice = job.SliceCount - 1; slice >= 0; slice--) {
                    System.Array.Clear(row, 0, row.Length);
                    foreach (Point3D arc in segments[slice]) {
                        // Maps an angle in [-π, π] to a column: with width 1000, an arc from -π/2
                        // to 0 fills columns 250 to 499.
                        int from = (int)((arc.X + 3.141592653589793) / 6.283185307179586 * width);
                        int to = (int)((arc.Y + 3.141592653589793) / 6.283185307179586 * width);
                        // Wrapping arc: with width 1000, start 3.0 and end -3.0 give from ≈ 977
                        // and to ≈ 22 + 1000. The modulo below then fills columns 977 to 999 and 0
                        // to 21.
                        if (arc.X > arc.Y) {
                            to += width;
                        }
                        for (int x = from; x < to; x++) {
                            row[x % width] = 255;
                        }
                    }
                    png.WriteRowByte(row, rowIndex);
                    rowIndex++;
                }
                png.End();
            }
        }
    }

    /// <summary>
    /// Adds slices to the existing dictionary, so a key already present (for example after
    /// ComputeSegments or an earlier load) makes Add throw ArgumentException.
    /// </summary>
    public void LoadSegments(System.IO.Stream stream, InkjetPrintJob job)
    {
        using (System.IO.StreamReader reader = new System.IO.StreamReader(stream)) {
            System.Collections.Generic.List<Point3D> current = new System.Collections.Generic.List<Point3D>();
            int layer = -1;
            while (!reader.EndOfStream) {
                string line = reader.ReadLine();
                if (line.StartsWith(EncodedStringTable.LookupString(-2032470501))) {
                    continue;
                }
                if (line.StartsWith(EncodedStringTable.LookupString(-2032470424))) {
                    // A slice line closes the arcs gathered for the previous slice; -1 marks that
                    // no slice line has been seen yet.
                    if (layer != -1) {
                        segments.Add(layer, current);
                    }
                    layer = int.Parse(line.Replace(EncodedStringTable.LookupString(-2032470401), string.Empty));
                    current = new System.Collections.Generic.List<Point3D>();
                } else if (line.StartsWith(EncodedStringTable.LookupString(-2032470449))) {
                    line = line.Replace(EncodedStringTable.LookupString(-2032470449), string.Empty);
                    string[] parts = line.Split(' ', System.StringSplitOptions.None);
                    // Fields come in the order SaveSegments writes them (radius, start, end) and
                    // are put back as Point3D(start, end, radius).
                    double radius = double.Parse(parts[0]);
                    double start = double.Parse(parts[1]);
                    double end = double.Parse(parts[2]);
                    Point3D arc = new Point3D(start, end, radius);
                    current.Add(arc);
                }
            }
            // Stores the last slice. If the text holds no slice line, the arcs collected so far
            // are stored under key -1.
            segments.Add(layer, current);
        }
    }

    /// <summary>
    /// Replaces `segments` completely, one entry per slice. The circle of a slice sits at its
    /// centre, e.g. StartRadius 10, RadiusStep 0.1, slice 2 gives 10.25. Each polygon edge is
    /// tested against that circle. Edges with both ends inside add nothing. Ends exactly on the
    /// circle fail the strict comparisons and add nothing either.
    /// </summary>
    public void ComputeSegments(InkjetPrintJob job)
    {
        foreach (Chunk chunk in GetItems()) {
            // Prepare is run first because the loop below reads each chunk's PolarPoints alongside
            // its Points.
            chunk.Prepare();
        }
        System.Collections.Generic.List<FlaggedItem> crossings = new System.Collections.Generic.List<FlaggedItem>();
        segments = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Point3D>>();
        for (int slice = 0; slice < job.SliceCount; slice++) {
            float radius = job.StartRadius + (0.5f + slice) * job.RadiusStep;
            System.Collections.Generic.List<Point3D> arcs = new System.Collections.Generic.List<Point3D>();
            crossings.Clear();
            foreach (Chunk chunk in GetItems()) {
                for (int i = 0; i < chunk.PolarPoints.Count; i++) {
                    // The last vertex pairs with vertex 0, so every outline is treated as closed.
                    int next = i == chunk.PolarPoints.Count - 1 ? 0 : i + 1;
                    DoubleVector polarA = chunk.PolarPoints[i];
                    DoubleVector polarB = chunk.PolarPoints[next];
                    DoublePoint pointA = chunk.Points[i];
                    DoublePoint pointB = chunk.Points[next];
                    // Edge runs from inside the circle to outside (polar X is the distance from
                    // the origin); its single hit is flagged true.
                    if (polarA.X < radius && polarB.X > radius) {
                        Keyframe hit = GeometryHelper.IntersectSegmentCircle(radius, pointA, pointB, DoublePoint.Zero);
                        if (hit.Count == 1) {
                            DoubleVector polar = new DoubleVector(hit.Start.Length(), System.Math.Atan2(hit.Start.Y, hit.Start.X));
                            crossings.Add(new FlaggedItem(polar, true));
                        }
                    } else if (polarA.X > radius && polarB.X < radius) {
                        Keyframe hit = GeometryHelper.IntersectSegmentCircle(radius, pointA, pointB, DoublePoint.Zero);
                        if (hit.Count == 1) {
                            DoubleVector polar = new DoubleVector(hit.Start.Length(), System.Math.Atan2(hit.Start.Y, hit.Start.X));
                            crossings.Add(new FlaggedItem(polar, false));
                        }
                    } else if (polarA.X > radius && polarB.X > radius) {
                        // Both ends lie outside, but the point nearest the origin lies inside, so
                        // the edge cuts the circle twice. The side tests order the two hits and
                        // flag the one where the edge leaves the circle as true, mirroring the
                        // single-hit cases.
                        if (GeometryHelpers2.ClosestPointOnSegment(pointA, pointB, DoublePoint.Zero).Length() < radius) {
                            Keyframe hits = GeometryHelper.IntersectSegmentCircle(radius, pointA, pointB, DoublePoint.Zero);
                            if (hits.Count == 2) {
                                DoubleVector first = new DoubleVector(hits.Start.Length(), System.Math.Atan2(hits.Start.Y, hits.Start.X));
                                DoubleVector second = new DoubleVector(hits.End.Length(), System.Math.Atan2(hits.End.Y, hits.End.X));
                                DoublePoint middle = (hits.Start + hits.End) / 2d;
                                if (GeometryHelpers2.IsLeftOf(DoublePoint.Zero, middle, pointB)) {
                                    if (GeometryHelpers2.IsLeftOf(DoublePoint.Zero, middle, hits.Start)) {
                                        crossings.Add(new FlaggedItem(second, false));
                                        crossings.Add(new FlaggedItem(first, true));
                                    } else {
                                        crossings.Add(new FlaggedItem(first, false));
                                        crossings.Add(new FlaggedItem(second, true));
                                    }
                                } else if (GeometryHelpers2.IsLeftOf(DoublePoint.Zero, middle, hits.Start)) {
                                    crossings.Add(new FlaggedItem(second, true));
                                    crossings.Add(new FlaggedItem(first, false));
                                } else {
                                    crossings.Add(new FlaggedItem(first, true));
                                    crossings.Add(new FlaggedItem(second, false));
                                }
                            }
                        }
                    }
                }
            }

            if (crossings.Count > 0) {
                // Sorted by angle. If the first crossing is not flagged true, the one with the
                // largest angle moves to the front. The pair it starts then has start > end and
                // describes an arc wrapping through ±π.
                crossings = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(crossings, crossing => crossing.Payload.Y));
                if (!crossings[0].Reversed) {
                    FlaggedItem last = crossings[crossings.Count - 1];
                    crossings.RemoveAt(crossings.Count - 1);
                    crossings.Insert(0, last);
                }
                // Crossings pair by position (0 with 1, 2 with 3, and so on), so this relies on
                // flags alternating after the sort; with an odd count, the last crossing is
                // dropped.
                for (int pair = 0; pair < crossings.Count / 2; pair++) {
                    int startIndex = pair * 2;
                    int endIndex = pair * 2 + 1;
                    arcs.Add(new Point3D(crossings[startIndex].Payload.Y, crossings[endIndex].Payload.Y, radius));
                }
            }
            segments.Add(slice, arcs);
        }
    }

    public override long GetEstimatedSize()
    {
        System.Collections.Generic.List<Chunk> chunks = GetItems();
        // Two 8-byte values per outline point; e.g. 100 points give 1600.
        return System.Linq.Enumerable.Sum(chunks, chunk => chunk.Points.Count) * 8 * 2;
    }

    /// <summary>
    /// Buffers are built only once, or again after the start renderer loses its handle; the three
    /// draw calls at the end run on every call. Each arc endpoint is placed at the layer's
    /// ZPositionMm height.
    /// </summary>
    public void RebuildGeometry(InkjetPrintJob job)
    {
        if (startPointRenderer == null || !startPointRenderer.HasMainHandle()) {
            startPointRenderer = new MeshBufferRenderer(EncodedStringTable.LookupString(-2032470434));
            endPointRenderer = new MeshBufferRenderer(EncodedStringTable.LookupString(-2032470368));
            arcRenderer = new PathRenderer2(EncodedStringTable.LookupString(-2032470389));
            Vector33[] startPoints = new Vector33[System.Linq.Enumerable.Sum(segments, entry => entry.Value.Count)];
            Vector33[] endPoints = new Vector33[System.Linq.Enumerable.Sum(segments, entry => entry.Value.Count)];
            System.Collections.Generic.List<ArrowSegment> lines = new System.Collections.Generic.List<ArrowSegment>(startPoints.Length * 10);
            double maxStep = 0.05;
            int index = 0;
            foreach (int layer in segments.Keys) {
                foreach (Point3D arc in segments[layer]) {
                    Vector33 start = ListUtil.ToVector(new Point3D2(arc.Z * System.Math.Cos(arc.X), arc.Z * System.Math.Sin(arc.X), (double)ZPositionMm));
                    Vector33 end = ListUtil.ToVector(new Point3D2(arc.Z * System.Math.Cos(arc.Y), arc.Z * System.Math.Sin(arc.Y), (double)ZPositionMm));
                    startPoints[index] = start;
                    endPoints[index] = end;
                    index++;
                    // Sweep is normalised to [0, 2π), so a wrapping arc from 3.0 to -3.0 has a
                    // sweep of about 0.28.
                    double sweep = arc.Y - arc.X;
                    if (sweep < 0d) {
                        sweep += 6.283185307179586;
                    }

                    // Length used for subdivision is sweep/(2π)·radius. For example, sweep π and
                    // radius 2 give 1.0, hence 20 steps of π/20 each.
                    double length = sweep / 6.283185307179586 * arc.Z;
                    if (length <= maxStep) {
                        lines.Add(new ArrowSegment(start, end));
                    } else {
                        // length > maxStep guarantees steps ≥ 1, so the division below never uses
                        // zero.
                        int steps = (int)(length / maxStep);
                        Matrix42 rotation = Matrix42.CreateRotationZ((float)(sweep / steps));
                        Vector33 previous = start;
                        for (int step = 0; step < steps; step++) {
                            // Rotates about the Z axis through the origin, which keeps the height
                            // unchanged.
                            Vector33 current = Vector33.Transform(previous, rotation);
                            lines.Add(new ArrowSegment(previous, current));
                            previous = current;
                        }

                        // Joins the last rotated point to the exact end point, so rounding of the
                        // step count leaves no gap.
                        lines.Add(new ArrowSegment(previous, end));
                    }
                }
            }
            startPointRenderer.SetBuffers(startPoints);
            endPointRenderer.SetBuffers(endPoints);
            arcRenderer.SetContours(lines);
        }
        // Start points are drawn green and end points red, both at size 3; the arcs are drawn
        // blue.
        startPointRenderer.ApplyOffset(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SkiaSharp.SKColors.Green), 3f);
        endPointRenderer.ApplyOffset(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SkiaSharp.SKColors.Red), 3f);
        arcRenderer.DrawTransformed(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SkiaSharp.SKColors.Blue));
    }

    public override void Dispose()
    {
        // Each renderer is released only if it was created and still holds its handle, so Dispose
        // also works before any RebuildGeometry call.
        if (startPointRenderer != null && startPointRenderer.HasMainHandle())
        {
            startPointRenderer.End();
        }
        if (endPointRenderer != null && endPointRenderer.HasMainHandle())
        {
            endPointRenderer.End();
        }
        if (arcRenderer != null && arcRenderer.HasMainHandle())
        {
            arcRenderer.End();
        }
    }
}
