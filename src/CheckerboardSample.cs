/*
 * Draws the cells of a four-by-four grid that lie strictly above its diagonal, then a label, using
 * coordinates given as fractions between 0 and 1.
 */
using SkiaSharp;

#nullable disable
internal sealed class CheckerboardSample : CanvasBase
{
  protected override void DrawCanvas()
  {
    for (int column = 0; column < 4; ++column)
    {
      for (int row = 0; row < 4; ++row)
      {
        SKColor color = this.InverseColor();
        // Only cells whose column exceeds their row are drawn, which is 6 of the 16, for example
        // column 1, row 0.
        if (column > row)
        {
          color = this.ForegroundColor();
          // Each cell starts at index times 0.25, so column 3, row 2 starts at (0.75, 0.5). The
          // next line draws the same cell again in gray with the flag flipped.
          this.DrawRectangle((float) column * 0.25f, (float) row * 0.25f, 0.25f, 0.25f, color, false, 1f);
          this.DrawRectangle((float) column * 0.25f, (float) row * 0.25f, 0.25f, 0.25f, SKColors.Gray, true, 1f);
        }
      }
    }
    this.DrawLabel(this.ForegroundColor(), ResourceStrings.GetString(1582506282), 0.0f, 0.5f, 1f, false);
  }
}
