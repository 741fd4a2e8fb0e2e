/// <summary>
/// Draws the same frame as ShapeSetupA, with a top rectangle band, uprights at x 0.2 and 0.8 and an
/// accent baseline, but its three inner lines meet at (0.5, 0.55) instead of crossing.
/// </summary>
sealed class ShapeSetupB : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.2f, 0.2f, 0.2f, 1, ColorPalette.GetLineColor(), 2);
        DrawLine(0.8f, 0.2f, 0.8f, 1, ColorPalette.GetLineColor(), 2);
        DrawLine(0.5f, 0.55f, 0.8f, 0.9f, ColorPalette.GetLineColor(), 2);
        DrawLine(0.5f, 0.55f, 0.2f, 0.9f, ColorPalette.GetLineColor(), 2);
        DrawLine(0.5f, 0.55f, 0.5f, 0.2f, ColorPalette.GetLineColor(), 2);
        DrawLine(0, 0.95f, 1f, 0.95f, ColorPalette.GetAccentColor(), 3);
        DrawRectangle(0, 0, 1f, 0.2f, ColorPalette.GetStrokePaint(), false, 1f);
    }
}
