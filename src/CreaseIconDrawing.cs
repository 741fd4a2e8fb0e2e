/*
 * Paints an outlined triangle and three crease lines that fan out from its bottom apex.
 */
using SkiaSharp;

internal sealed class CreaseIconDrawing : IconDrawer
{

   protected override void OnPaintContent()
   {

       SKPoint[] points = new SKPoint[]
       {
           new (0.1f, 0.1f),
           new (0.9f, 0.1f),
           new (0.5f, 0.9f),
       };

       DrawPolygon(points, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1.0f);

       // All three lines end at the apex (0.5, 0.9), use the supported-crease colour from the
       // scene settings and have width 3. Two lines follow the triangle's sides, and the third
       // starts at (0.6, 0.1) on the top edge.
       DrawLine(0.1f, 0.1f, 0.5f, 0.9f, SceneState.GetSettings().SupportedCreaseColor, 3.0f);
       DrawLine(0.9f, 0.1f, 0.5f, 0.9f, SceneState.GetSettings().SupportedCreaseColor, 3.0f);
       DrawLine(0.6f, 0.1f, 0.5f, 0.9f, SceneState.GetSettings().SupportedCreaseColor, 3.0f);

   }


}
