/// <summary>
/// Paints two offset gray rectangles, the first with its flag true, then a dotted circle over them.
/// </summary>
internal sealed class GridScene : IconDrawer
{
    protected override void OnPaintContent()
    {
        SkiaSharp.SKColor color = SkiaSharp.SKColors.Gray;
        this.DrawRectangle(0.2f, 0f, 0.6f, 0.8f, color, true, 2f);
        this.DrawRectangle(0f, 0.2f, 0.6f, 0.8f, color, false, 2f);
        this.DrawDottedCircle();
    }
}
