/// <summary>
/// Paints five stroke lines from x 0.15 to x 1.0, at y 1.0, 0.82, 0.64, 0.46 and 0.28.
/// </summary>
internal sealed class RingsDrawable : IconDrawer
{
    protected override void OnPaintContent()
    {
        for(int i = 0; i < 5; i++)
        {
            DrawLine(0.15f, 1.0f - i * 0.18f,
                     1.0f, 1.0f - i * 0.18f,
                     ColorPalette.GetStrokePaint(), 2.0f);
        }
    }
}
