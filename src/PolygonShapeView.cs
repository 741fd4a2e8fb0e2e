    /// <summary>
    /// Paints an icon in coordinates from 0 to 1. It first draws a gray rectangle from the values
    /// 0.1, 0.5, 0.8 and 0.4, then over it a light gray eight-point polygon with a notch between x
    /// 0.2 and 0.8 reaching from y 0 to 0.8.
    /// </summary>
    internal sealed class PolygonShapeView : IconDrawer
    {
        protected override void OnPaintContent()
        {
            this.DrawRectangle(0.1f, 0.5f, 0.8f, 0.4f, SkiaSharp.SKColors.Gray, false, 1f);
            this.DrawPolygon(new SkiaSharp.SKPoint[]
            {
              new SkiaSharp.SKPoint(0.0f, 0.0f),
              new SkiaSharp.SKPoint(0.2f, 0.0f),
              new SkiaSharp.SKPoint(0.2f, 0.8f),
              new SkiaSharp.SKPoint(0.8f, 0.8f),
              new SkiaSharp.SKPoint(0.8f, 0.0f),
              new SkiaSharp.SKPoint(1f, 0.0f),
              new SkiaSharp.SKPoint(1f, 1f),
              new SkiaSharp.SKPoint(0.0f, 1f)
            }, SkiaSharp.SKColors.LightGray, false, EncodedStringTable.LookupString(-2032505798), 1f);
        }
    }
