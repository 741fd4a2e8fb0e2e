using SkiaSharp;

internal sealed class ProfileShape : CanvasBase {
    /// <summary>
    /// Antialias is set after the base constructor has run.
    /// </summary>
    public ProfileShape(int index) : base(index, ResourceStrings.GetString(1582534340)) {
        Antialias = true;
    }
    protected override void DrawCanvas() {
        // Outline in unit coordinates: a square whose top right corner is cut at 0.8 and 0.2, with
        // a notch from 0.2 to 0.8 that reaches up to 0.35.
        SKPoint[] points = new SKPoint[] { new(0, 0), new(0, 1), new(1, 1), new(1, (float)0.2), new((float)0.8, 0), new((float)0.8, (float)0.35), new((float)0.2, (float)0.35), new((float)0.2, 0) };
        DrawPolygon(points, new SKColor(109, 209, 237), false, ResourceStrings.GetString(1582508818), 1);
        DrawRectangle((float)0.55, 0, (float)0.15, (float)0.25, new SKColor(109, 209, 237), false, 1);
        // This rectangle takes InverseColor() as its colour, while the outline and the small rectangle use
        // the fixed light blue.
        DrawRectangle((float)0.2, (float)0.5, (float)0.6, (float)0.35, InverseColor(), false, 1);
        DrawLabel(ForegroundColor(), ResourceStrings.GetString(1582534391), (float)0.2, (float)0.5, 1, false);
    }
}
