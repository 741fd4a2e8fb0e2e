/*
 * Draws an icon as one triangle in unit coordinates, with its base at y 0.65 and its apex at (0.5,
 * 0.3), in the foreground color.
 */
using SkiaSharp;

sealed class TriangleIcon4 : CanvasBase
{
    protected override void DrawCanvas()
    {
        DrawPolygon([ 
            new SKPoint(0.25f, 0.65f),  
            new SKPoint(0.75f, 0.65f), 
            new SKPoint(0.5f, 0.3f)
            ], 
            ForegroundColor(), false, ResourceStrings.GetString(1582529214), 1f);
    }
}
