/// <summary>
/// Paints the icon from seven outlined rectangles, two short gray vertical lines and one filled
/// oval. Positions and sizes are floats from 0.1 to 0.95. Colours mix fixed gray shades with the
/// palette's accent colour and stroke paint. Every rectangle is drawn with false and 1 as its last
/// two arguments.
/// </summary>
internal sealed class DocumentIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        GetContrastColor();

        DrawRectangle(0.2f, 0.1f, 0.6f, 0.6f, SkiaSharp.SKColors.LightGray, false, 1);

        DrawLine(0.25f, 0.6f, 0.25f, 0.7f, SkiaSharp.SKColors.Gray, 1);
        DrawLine(0.75f, 0.6f, 0.75f, 0.7f, SkiaSharp.SKColors.Gray, 1);

        DrawRectangle(0.35f, 0.15f, 0.3f, 0.2f, SkiaSharp.SKColors.Gray, false, 1);
        DrawRectangle(0.4f, 0.2f, 0.1f, 0.15f, ColorPalette.GetAccentColor(), false, 1);
        DrawRectangle(0.5f, 0.2f, 0.1f, 0.15f, ColorPalette.GetStrokePaint(), false, 1);
        DrawRectangle(0.4f, 0.55f, 0.3f, 0.15f, ColorPalette.GetAccentColor(), false, 1);

        DrawFilledOval(ColorPalette.GetStrokePaint(),
            0.4f, 0.45f, 0.3f, 0.2f);

        DrawRectangle(0.2f, 0.7f, 0.6f, 0.25f, SkiaSharp.SKColors.Gray, false, 1);
        DrawRectangle(0.4f, 0.75f, 0.2f, 0.1f, SkiaSharp.SKColors.LightGray, false, 1);
    }
}
