/*
 * Draws a sample framed by a rectangle carrying Caption, with a thin bar near the bottom and a
 * triangle in the header fill color.
 */
using System.Text;
using SkiaSharp;

internal sealed class TriangleSampleDrawing : CanvasBase
{
    protected override void Store()
    {  
        DrawRectangle(GetColor(), Caption, 0, 0, 1f,false);
        DrawQuadrilateral(0.1f, 0.8f, 0.8f, 0.1f, GetColor(), false, 1f);
        DrawTriangle(new SKPoint[]{
            new SKPoint(0.45f,0.45f),
            new SKPoint(0.95f,0.45f),
            new SKPoint(0.7f,0.8f)
        }, ThemeConfig.GetHeaderFillColor(), false, ResourceStrings.GetString(1582508818), 1f);


    }
}
