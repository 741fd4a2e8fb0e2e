using SkiaSharp;

internal sealed class TickMarkPainter : IconDrawer
{
    /// <summary>
    /// Five ticks, 0.18 apart, going upward from the bottom edge.
    /// </summary>
    protected override void OnPaintContent()
    {
        for (int i = 0; i < 5; i++)
        {
            DrawLine(0.15f, 1.000f - i * 0.18f, 1.000f, 1.000f - i * 0.18f, ColorPalette.GetStrokePaint(), 2f);
        }
        // The plus sign is drawn wide in the contrast colour first, then narrower in green on top,
        // leaving an outline. Swapping the order hides the green.
        DrawLine(0.750f, 0.000f, 0.750f, 0.500f, GetInverseContrastColor(), 5f);
        DrawLine(0.500f, 0.250f, 1.000f, 0.250f, GetInverseContrastColor(), 5f);
        DrawLine(0.750f, 0.000f, 0.750f, 0.500f, SKColors.ForestGreen, 3f);
        DrawLine(0.500f, 0.250f, 1.000f, 0.250f, SKColors.ForestGreen, 3f);
    }
}
