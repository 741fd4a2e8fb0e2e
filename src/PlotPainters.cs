/*
 * Two icon painters draw small figures through IconDrawer's drawing calls, with every coordinate
 * and size given between 0 and 1.
 */
using SkiaSharp;

internal sealed class CurveSamplePainter : IconDrawer
{
  protected override void OnPaintContent()
  {
    // The end points sit at y 0, so the outline runs down to the baseline on both sides.
    var points = new SKPoint[] { new SKPoint(0, 0), new SKPoint(0, .5f), new SKPoint(.25f, .9f), new SKPoint(.6f, .5f), new SKPoint(1, .5f), new SKPoint(1, 0) };
    var col = ColorPalette.GetStrokePaint();
    var fill = false;
    var fs = EncodedStringTable.LookupString(-2032505798);
    var pw = 1f;
    DrawPolygon(points, col, fill, fs, pw);

    // The three middle points again, so the bend through the peak at (.25, .9) is redrawn in pale
    // violet red over the first outline.
    points = new SKPoint[] { new SKPoint(0, .5f), new SKPoint(.25f, .9f), new SKPoint(.6f, .5f) };
    col = SKColors.PaleVioletRed;
    fill = false;
    fs = EncodedStringTable.LookupString(-2032505798);
    pw = 1f;
    DrawPolygon(points, col, fill, fs, pw);
  }
}

internal sealed class PlotIconPainter : IconDrawer
{
  protected override void OnPaintContent()
  {
    GetContrastColor();
    DrawRectangle(.2f, .1f, .6f, .6f, SKColors.LightGray, false, 1f);

    // Two uprights at x .4 and .6, crossed by the two diagonals below.
    DrawLine(.4f, .3f, .4f, .5f, ColorPalette.GetStrokePaint(), 1f);
    DrawLine(.6f, .3f, .6f, .5f, ColorPalette.GetStrokePaint(), 1f);

    DrawLine(.4f, .3f, .6f, .45f, ColorPalette.GetStrokePaint(), 1f);
    DrawLine(.6f, .3f, .4f, .45f, ColorPalette.GetStrokePaint(), 1f);

    DrawRectangle(.25f, .65f, .5f, .1f, ColorPalette.GetStrokePaint(), false, 1f);

    DrawLine(.25f, .6f, .25f, .7f, SKColors.Gray, 1f);
    DrawLine(.75f, .6f, .75f, .7f, SKColors.Gray, 1f);

    // These rectangles come last, so they paint over the shapes drawn before them.
    DrawRectangle(.35f, .15f, .3f, .15f, SKColors.Gray, false, 1f);
    DrawRectangle(.25f, .25f, .5f, .05f, SKColors.Gray, false, 1f);
    DrawRectangle(.2f, .7f, .6f, .25f, SKColors.Gray, false, 1f);
    DrawRectangle(.4f, .75f, .2f, .1f, SKColors.LightGray, false, 1f);
  }
}
