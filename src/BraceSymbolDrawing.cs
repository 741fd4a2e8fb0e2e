/*
 * Paints an icon from an unfilled stroke-colour rectangle, a bent accent line starting at (0.5,
 * 0.4), a ground-colour line at y = 0.95 and two contrast-colour lines crossing at (0.2, 0.2).
 */
#nullable disable

internal sealed class BraceSymbolDrawing : IconDrawer
{
  protected override void OnPaintContent()
  {
    this.DrawRectangle(0.5f, 0.0f, 0.5f, 0.4f, ColorPalette.GetStrokePaint(), false, 1f);
    this.DrawLine(0.5f, 0.4f, 0.35f, 0.5f, ColorPalette.GetAccentColor(), 3f);
    this.DrawLine(0.35f, 0.5f, 0.35f, 1f, ColorPalette.GetAccentColor(), 3f);
    this.DrawLine(0.0f, 0.95f, 0.7f, 0.95f, ColorPalette.GetGroundColor(), 3f);
    this.DrawLine(0.2f, 0.0f, 0.2f, 0.4f, this.GetContrastColor(), 3f);
    this.DrawLine(0.0f, 0.2f, 0.4f, 0.2f, this.GetContrastColor(), 3f);
  }
}
