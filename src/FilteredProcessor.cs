using System.Collections.Generic;
using System.Linq;
using ClipperLib;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// Grows (positive) or shrinks (negative) the outlines of each layer by a distance in mm: the
/// horizontal size compensation of exports and the profile's XY compensation. The outlines of
/// each part are offset together, so holes shrink when the part grows.
/// </summary>
internal sealed class FilteredProcessor : ActionHandlerBase
{
    private readonly double distance;

    public FilteredProcessor(double distanceMm)
        : base(nameof(FilteredProcessor))
    {
        distance = distanceMm;
    }

    public FilteredProcessor(PrintProfile profile, Machine machine)
        : this(profile == null ? 0.0 : profile.XYCompensation)
    {
    }

    public double GetDistance() => distance;

    /// <summary>True when the processor changes the outlines (a distance other than 0).</summary>
    public bool ChangesOutlines() => distance != 0.0;

    public new void Apply(Layer layer) => HandleAction(layer);

    public override void HandleAction(Layer layer)
    {
        List<Contour> contours = layer?.GetContourList();
        if (contours == null || contours.Count == 0 || distance == 0.0)
        {
            return;
        }
        System.Diagnostics.Stopwatch watch = StartTimer();
        List<Contour> result = new List<Contour>(contours.Count);
        foreach (IGrouping<System.Guid, Contour> part in contours.GroupBy(c => c.PartGuid))
        {
            Contour template = part.First();
            List<List<IntPoint>> paths = part.Select(c => GeometryUtil.ToClipperPath(c.Points)).ToList();
            foreach (List<IntPoint> path in GeometryUtil.OffsetPaths(paths, distance, true))
            {
                List<Point2D> points = GeometryUtil.FromClipperPathDouble(path);
                if (points.Count < 3)
                {
                    continue;
                }
                Contour offset = template.Copy(points, new Point2D(0.0, 0.0));
                offset.holeFlag = offset.SignedArea() < 0.0;
                result.Add(offset);
            }
        }
        contours.Clear();
        contours.AddRange(result);
        StopTimer(watch);
    }

    /// <summary>
    /// A preview: a grey square and, in red, its outline after the offset; range is the size in mm
    /// the picture width stands for.
    /// </summary>
    public SKBitmap Render(int width, int height, float range)
    {
        SKBitmap bitmap = new SKBitmap(System.Math.Max(1, width), System.Math.Max(1, height));
        using (SKCanvas canvas = new SKCanvas(bitmap))
        using (SKPaint fill = new SKPaint { Color = new SKColor(160, 160, 160), IsAntialias = true })
        using (SKPaint line = new SKPaint { Color = SKColors.Red, Style = SKPaintStyle.Stroke, StrokeWidth = 1f, IsAntialias = true })
        {
            canvas.Clear(SKColors.White);
            float side = System.Math.Min(width, height) * 0.5f;
            SKRect square = SKRect.Create((width - side) / 2f, (height - side) / 2f, side, side);
            canvas.DrawRect(square, fill);
            float pixels = range > 0f ? (float)distance * width / range : 0f;
            SKRect grown = square;
            grown.Inflate(pixels, pixels);
            canvas.DrawRect(grown, line);
        }
        return bitmap;
    }
}
