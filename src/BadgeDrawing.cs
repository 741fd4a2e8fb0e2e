/// <summary>
/// Its only content is one numbered dot with 6 in the stroke colour.
/// </summary>
internal sealed class BadgeDrawing : IconDrawer
{

    protected override void OnPaintContent()
    {
        DrawNumberedDot(6, ColorPalette.GetStrokePaint());
    }

}
