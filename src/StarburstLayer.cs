/*
 * Draws a texture of five accent-coloured horizontal rules, a slanted bar from the top-right
 * corner to the centre, and a triangle filling the top-right corner.
 */
#pragma warning disable

/// <summary>
/// Blinds texture factory.
/// </summary>
sealed class StarburstLayer : CanvasBase
{

    /// <summary>
    /// Create bitmap texture.
    /// </summary>
    protected override void CreateTexture()
    {
        // The rules sit at y = 1, 0.82, 0.64, 0.46 and 0.28.
        for (int i = 0; i < 5; i++)
            DrawLine(0.15f, 1 - i * 0.18f, 1f, 1 - i * 0.18f, ThemeConfig.GetAccentFillColor(), 2f);

        DrawPolygon(new SkiaSharp.SKPoint[]
            { new SkiaSharp.SKPoint(0.9f, 0.0f),
            new SkiaSharp.SKPoint(1.0f, 0.1f),
            new SkiaSharp.SKPoint(0.5f, 0.6f),
            new SkiaSharp.SKPoint(0.4f, 0.5f) },
            ForegroundColor(), false, "b", 1f);

        // The right angle is at the corner (1, 0).
        DrawPolygon(new SkiaSharp.SKPoint[]
            { new SkiaSharp.SKPoint(0.5f, 0.0f),
            new SkiaSharp.SKPoint(1.0f, 0.0f),
            new SkiaSharp.SKPoint(1.0f, 0.5f) },
            ForegroundColor(), false, "b", 1f);
    }
}
