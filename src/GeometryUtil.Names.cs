using System.Collections.Generic;
using ClipperLib;

/// <summary>GeometryUtil under the names its callers use, each forwarding to the routine that does the same.</summary>
internal sealed partial class GeometryUtil
{
    /// <summary>The closed outline grown outward by the distance (inward when negative).</summary>
    public static List<Vector2> OffsetOutline(List<Vector2> points, double distance) => OffsetPolygon(points, (float)distance);

    /// <summary>The ring scaled by the factor about its centroid (SupportVolumeFeature stitches its 0.95 and 0.9 rings to the contour point by point).</summary>
    public static List<Vector2> ScaleAboutCentroid(List<Vector2> points, float distance) => ScaleAroundCentroid(points, distance);

    /// <summary>The open path offset by the distance on both sides.</summary>
    public static List<Vector2> OffsetPath(List<Vector2> points, float distance, bool clean) => OffsetOpenPath(points, distance, clean);

    public static bool IsClockwisePolyForSliceSvg(List<Point2D> points) => !IsCounterClockwise(points);

    /// <summary>How the first contour lies relative to the second.</summary>
    public static ContourRelation Relate(Contour first, Contour second, bool strict)
    {
        switch (ClassifyShapeRelation(first, second, strict))
        {
            case ShapeRelation.FirstInside:
                return ContourRelation.Inside;
            case ShapeRelation.SecondInside:
                return ContourRelation.Contains;
            case ShapeRelation.Overlapping:
            case ShapeRelation.FirstPartlyInside:
            case ShapeRelation.SecondPartlyInside:
                return ContourRelation.Overlapping;
            default:
                return ContourRelation.None;
        }
    }

    /// <summary>A circle of the given number of segments around the center.</summary>
    public static List<Vector2> MakeCircle(Vector2 center, float radius, int segments, bool splitLines) => GenerateCircle(center, radius, segments, splitLines);

    public static List<Vector2> OffsetPoints(List<Vector2> points, Vector2 offset) => TranslatePoints(points, offset);

    public static char ClipAndSkip(List<Point2D> polygon, Point2D point) => ClassifyPoint(polygon, point);

    public static PointLocation LocatePoint(List<Point2D> polygon, Point2D point) => WindingTest(polygon, point);

    /// <summary>The table's value at x, interpolated linearly between its points.</summary>
    public static double Interpolate(List<Point2D> table, double x) => InterpolateValue(table, x);

    public static float PointSegmentDistanceSquared(Vector2 start, Vector2 end, Vector2 point) => DistanceSquaredToSegment(start, end, point);

    public static List<List<IntPoint>> ToPaths(List<List<Vector2>> polygons) => ToClipperPaths(polygons);

    public static List<List<Vector2>> ToPolygons(List<List<IntPoint>> paths) => FromClipperPaths(paths);

    /// <summary>The union of the closed paths (non-zero fill).</summary>
    public static List<List<IntPoint>> Union(List<List<IntPoint>> paths)
    {
        Clipper clipper = new Clipper();
        clipper.AddPaths(paths, PolyType.ptSubject, true);
        List<List<IntPoint>> solution = new List<List<IntPoint>>();
        clipper.Execute(ClipType.ctUnion, solution, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
        return solution;
    }
}
