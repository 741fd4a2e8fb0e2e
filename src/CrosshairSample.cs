/// <summary>
/// Paints a crosshair sample by drawing a dot at point (0.5, 0.5) and two lines over it in the
/// InverseColor colour.
/// </summary>
internal sealed class CrosshairSample : CanvasBase {
    protected override void DrawCanvas() {
        SkiaSharp.SKColor c = InverseColor();
        DrawDot(new SkiaSharp.SKPoint(
                0.5f,
                0.5f
                ),
            0.9f,
            ForegroundColor(),
            false
            );
        // The horizontal line runs from x 0.3 to 0.7 at y 0.5, and the vertical one mirrors it, so
        // both cross at the dot's centre.
        DrawLine(0.3f,
            0.5f,
            0.7f,
            0.5f,
            c,
            2
            );
        DrawLine(0.5f,
            0.3f,
            0.5f,
            0.7f,
            c,
            2
            );
    }
}
