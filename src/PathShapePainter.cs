/// <summary>
/// Paints a fixed shape on the canvas: four filled triangles in the theme's accent fill color, all
/// with the same resource caption and weight 1, then three red lines of width 2. Together the
/// triangles cover the six-sided region (0,0), (0.8,0), (0.8,0.3), (0.3,0.6), (0.3,1), (0,1), and
/// the lines stroke the three edges that run from (0.8,0) to (0.3,1).
/// </summary>
sealed class PathShapePainter : CanvasBase {
        protected override void DrawCanvas() {
            {
                // The first three triangles fan out from (0,0), each sharing an edge with the
                // next.
                var points = new SkiaSharp.SKPoint[3] { new SkiaSharp.SKPoint(0f, 0f), new SkiaSharp.SKPoint(0.8f, 0f), new SkiaSharp.SKPoint(0.8f, 0.3f) };
                var color = ThemeConfig.GetAccentFillColor();
                var fill = true;
                var caption = ResourceStrings.GetString(1582529214);
                var weight = 1f;
                DrawPolygon(points, color, fill, caption, weight);
                var points1 = new SkiaSharp.SKPoint[3] { new SkiaSharp.SKPoint(0f, 0f), new SkiaSharp.SKPoint(0.8f, 0.3f), new SkiaSharp.SKPoint(0.3f, 0.6f) };
                var color1 = ThemeConfig.GetAccentFillColor();
                var fill1 = true;
                var caption1 = ResourceStrings.GetString(1582529214);
                var weight1 = 1f;
                DrawPolygon(points1, color1, fill1, caption1, weight1);
                var points2 = new SkiaSharp.SKPoint[3] { new SkiaSharp.SKPoint(0f, 0f), new SkiaSharp.SKPoint(0.3f, 0.6f), new SkiaSharp.SKPoint(0f, 1f) };
                var color2 = ThemeConfig.GetAccentFillColor();
                var fill2 = true;
                var caption2 = ResourceStrings.GetString(1582529214);
                var weight2 = 1f;
                DrawPolygon(points2, color2, fill2, caption2, weight2);
                // The last triangle closes the region beyond the fan, joining corner (0.3,1) to
                // the fan's edge from (0,1) to (0.3,0.6).
                var points3 = new SkiaSharp.SKPoint[3] { new SkiaSharp.SKPoint(0f, 1f), new SkiaSharp.SKPoint(0.3f, 0.6f), new SkiaSharp.SKPoint(0.3f, 1f) };
                var color3 = ThemeConfig.GetAccentFillColor();
                var fill3 = true;
                var caption3 = ResourceStrings.GetString(1582529214);
                var weight3 = 1f;
                DrawPolygon(points3, color3, fill3, caption3, weight3);
                // These lines come after all the fills. The region's edges along x = 0, y = 0 and
                // y = 1 get no line.
                DrawLine(0.8f, 0f, 0.8f, 0.3f, SkiaSharp.SKColors.Red, 2f);
                DrawLine(0.3f, 0.6f, 0.8f, 0.3f, SkiaSharp.SKColors.Red, 2f);
                DrawLine(0.3f, 0.6f, 0.3f, 1f, SkiaSharp.SKColors.Red, 2f);
            }
        }
    }
