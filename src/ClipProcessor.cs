using System.Collections.Generic;
using System.Diagnostics;
using ClipperLib;
using FCore.pelleria;

/// <summary>
/// Clips a layer's contours to the platform (or, for dead-zone clipping, to the movement area),
/// widened by the extra offset: contours fully outside are dropped, contours across the border
/// are replaced by their pieces inside (SliceClipper does the same on BuildLayers).
/// </summary>
internal sealed class ClipProcessor : ActionHandlerBase
{
    public ClipProcessor() : base("Clip layers")
    {
    }

    public override void HandleAction(Layer layer)
    {
        SliceClippingOption clipping = AppSettings.GetPreferences().SliceClipping;
        if (layer == null || (clipping != SliceClippingOption.ClipPartsOnDeadZoneBorder && clipping != SliceClippingOption.ClipPartsOnPlatformBorder))
        {
            return;
        }
        Stopwatch stopwatch = StartTimer();
        BoundingBox2 bounds = clipping == SliceClippingOption.ClipPartsOnDeadZoneBorder ? AppSettings.GetMachine().GetMovementBounds() : AppSettings.GetMachine().GetClippingBounds();
        float offset = AppSettings.GetPreferences().SliceClippingExtraOffset;
        double minX = bounds.GetMin().X - offset, minY = bounds.GetMin().Y - offset;
        double maxX = bounds.GetMax().X + offset, maxY = bounds.GetMax().Y + offset;
        List<Point2D> box = new List<Point2D> { new Point2D(minX, minY), new Point2D(maxX, minY), new Point2D(maxX, maxY), new Point2D(minX, maxY) };

        List<Contour> result = new List<Contour>();
        foreach (Contour contour in layer.GetItems())
        {
            double cMinX = double.MaxValue, cMinY = double.MaxValue, cMaxX = double.MinValue, cMaxY = double.MinValue;
            foreach (Point2D p in contour.Points)
            {
                cMinX = System.Math.Min(cMinX, p.X); cMaxX = System.Math.Max(cMaxX, p.X);
                cMinY = System.Math.Min(cMinY, p.Y); cMaxY = System.Math.Max(cMaxY, p.Y);
            }
            if (cMaxX < minX || cMinX > maxX || cMaxY < minY || cMinY > maxY)
            {
                continue;
            }
            if (cMinX >= minX && cMinY >= minY && cMaxX <= maxX && cMaxY <= maxY)
            {
                result.Add(contour);
                continue;
            }
            List<List<IntPoint>> solution = new List<List<IntPoint>>();
            Clipper clipper = new Clipper();
            clipper.AddPath(GeometryHelpers2.ToIntPoints(contour.Points), PolyType.ptSubject, true);
            clipper.AddPath(GeometryHelpers2.ToIntPoints(box), PolyType.ptClip, true);
            clipper.Execute(ClipType.ctIntersection, solution, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
            foreach (List<IntPoint> piece in solution)
            {
                result.Add(new Contour(GeometryHelpers2.ToDoublePoints(piece), contour.Z, contour.homeLayer, contour.holeFlag, contour.layerId, contour.supportFlag, contour.PartGuid, contour.GetGroupId(), contour.GetThickness()));
            }
        }
        layer.SetItems(result);
        StopTimer(stopwatch);
    }
}
