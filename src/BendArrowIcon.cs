/*
 * Paints an icon from coordinates between 0 and 1: an outlined triangle in the corner at (1, 0), a
 * dot near the centre, and an arrow from (0.75, 0.25) to (0.25, 0.75).
 */
using SkiaSharp;

internal sealed class BendArrowIcon : IconDrawer
{

   protected override void OnPaintContent()
   {
       SKPoint[] clr22 = new SKPoint[]
       {

           new (0.55f, 0.0f),
           new (1.0f, 0.0f),
           new (1.0f, 0.45f)

       };

       DrawPolygon(clr22, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1.0f);

       DrawDot(new (0.47f, 0.47f), 0.5f,

       ColorPalette.GetPrimaryColor(),

        false);

       DrawArrow(

           ColorPalette.GetPrimaryColor(),

           ColorPalette.GetSecondaryColor(),

           new SKPoint(0.75f, 0.25f),

           new SKPoint(0.25f, 0.75f),

           0.3f, 0.3f
       );

   }


}
