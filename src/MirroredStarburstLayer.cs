/// <summary>
/// Blinds texture factory.
/// </summary>
sealed class MirroredStarburstLayer : CanvasBase
{
    /// <summary>
    /// Create bitmap texture.
    /// </summary>
    protected override void CreateTexture()
    {
        // Five horizontal rules step down from y = 1 by 0.18 each (1, 0.82, 0.64, 0.46, 0.28).
        // Each spans x = 0.15 to 1 in the border fill colour.
        for (int i = 0; i < 5; i++)
            DrawLine(0.15f, 1 - i * 0.18f, 1f, 1 - i * 0.18f, ThemeConfig.GetBorderFillColor(), 2f);

        // A slanted bar runs from the top-left corner, between (0, 0.1) and (0.1, 0), down to the
        // centre edge between (0.5, 0.5) and (0.4, 0.6).
        DrawPolygon(new SkiaSharp.SKPoint[]
            { new SkiaSharp.SKPoint(0f, 0.1f),
                                                  new SkiaSharp.SKPoint(0.1f, 0.0f),
                                                  new SkiaSharp.SKPoint(0.5f, 0.5f),
                                                  new SkiaSharp.SKPoint(0.4f, 0.6f) },
               ForegroundColor(), false, "b", 1f);

        // This triangle has its right angle at the centre (0.5, 0.5) and fills the top-left
        // quarter below the diagonal from (0, 0.5) to (0.5, 0).
        DrawPolygon(new SkiaSharp.SKPoint[]
            { new SkiaSharp.SKPoint(0.5f, 0.5f),
                                                  new SkiaSharp.SKPoint(0.0f, 0.5f),
                                                  new SkiaSharp.SKPoint(0.5f, 0.0f) },
              ForegroundColor(), false, "b", 1f);
    }
}
