/*
 * Paints an icon in unit coordinates: a five-point polygon with the stroke paint, then two
 * 0.2-wide squares near its lower ends.
 */
using SkiaSharp;

#pragma warning disable 1591
sealed class PointCurveLayout : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawPolygon(new SKPoint[5]
        {
            new SKPoint(0f, 0f),
            new SKPoint(1f, 0f),
            new SKPoint(0.75f, 0.8f),
            new SKPoint(0.5f, 0.3f),
            new SKPoint(0.25f, 0.8f)
        }, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        // Each square is drawn twice in the same place, first in the Z-minima colour at width 1,
        // then in the contrast colour at OutlineWidth.
        DrawRectangle(0.15f, 0.7f, 0.2f, 0.2f, SceneState.GetSettings().ZMinimaColor, false, 1f);
        DrawRectangle(0.65f, 0.7f, 0.2f, 0.2f, SceneState.GetSettings().ZMinimaColor, false, 1f);
        DrawRectangle(0.15f, 0.7f, 0.2f, 0.2f, GetContrastColor(), true, OutlineWidth);
        DrawRectangle(0.65f, 0.7f, 0.2f, 0.2f, GetContrastColor(), true, OutlineWidth);
    }
}
#pragma warning restore 1591
