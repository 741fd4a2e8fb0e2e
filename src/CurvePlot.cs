/*
 * Draws three chevron-shaped polylines through the base canvas, each shifted right and tinted
 * lighter or darker by a larger color offset than the one before.
 */
#nullable disable
using SkiaSharp;

internal sealed class CurvePlot : CanvasBase {

    protected override void DrawContent() {
        SKColor color = new SKColor( 100, 100, 100 );

        for ( int i = 0; i < 3; i++ ) {
            // Start runs 0.1, 0.3, 0.5 and end is 0.4 further, so the last tip (i = 2) reaches x
            // 0.9, matching the 0.1 to 0.9 span used for y.
            float start = 0.1f + i * 0.2f;
            float end = start + 0.4f;
            SKPoint[] points = [
                new SKPoint( start, 0.1f ),
                new SKPoint( end, 0.5f ),
                new SKPoint( start, 0.9f ),
            ];

            DrawPolyline( points, BitmapHelpers.OffsetColor( color, i * 40 ), false, ResourceStrings.GetString( 1582508818 ), 1f );
        }
    }
}
