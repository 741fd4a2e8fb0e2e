/// <summary>
/// Draws an icon on a 0-to-1 grid: two light gray lines cross the square from corner to corner,
/// then four small blue triangles fill its corners. Each triangle has its right angle on one corner
/// and legs a quarter of a side long.
/// </summary>
internal sealed class CornerMarkIcon : CanvasBase
    {
        protected override void DrawImages()
        {
            // Lines
            DrawLine(0, 1, 1f, 0, SkiaSharp.SKColors.LightGray, 2f);
            // The second diagonal runs from (0,0) to (1,1) and crosses the first at (0.5, 0.5).
            DrawLine(0, 0, 1f, 1, SkiaSharp.SKColors.LightGray, 2f);
            // Triangle on corner (1,0), reaching 0.25 along each edge that meets there.
            SkiaSharp.SKPoint[] leftUp = new SkiaSharp.SKPoint[]
                {new SkiaSharp.SKPoint(0.75f,0), new SkiaSharp.SKPoint(1, .25f), new SkiaSharp.SKPoint(1, 0)};
            DrawPolygon(leftUp, SkiaSharp.SKColors.Blue, false, ResourceStrings.GetString(1582508818), 1);
            // Triangle on corner (0,1).
            SkiaSharp.SKPoint[] leftDown = new SkiaSharp.SKPoint[]
                {new SkiaSharp.SKPoint(0, 0.75f), new SkiaSharp.SKPoint(0, 1), new SkiaSharp.SKPoint(0.25f, 1)};
            DrawPolygon(leftDown, SkiaSharp.SKColors.Blue, false, ResourceStrings.GetString(1582508818), 1);
            // Triangle on corner (0,0).
            SkiaSharp.SKPoint[] rightDown = new SkiaSharp.SKPoint[]
                {new SkiaSharp.SKPoint(0, 0f), new SkiaSharp.SKPoint(0, .25f), new SkiaSharp.SKPoint(0.25f, 0)};
            DrawPolygon(rightDown, SkiaSharp.SKColors.Blue, false, ResourceStrings.GetString(1582508818), 1);
            // Triangle on corner (1,1).
            SkiaSharp.SKPoint[] rightUp = new SkiaSharp.SKPoint[]
                {new SkiaSharp.SKPoint(1,0.75f), new SkiaSharp.SKPoint(.75f, 1f), new SkiaSharp.SKPoint(1, 1f)};
            DrawPolygon(rightUp, SkiaSharp.SKColors.Blue, false, ResourceStrings.GetString(1582508818), 1);
        }
    }
