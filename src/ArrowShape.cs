/*
 * Draws an icon in 0–1 coordinates with the foreground colour: a short stem on the left forks into
 * two lines, and each line ends at a right-pointing triangular head.
 */
using SkiaSharp;

class ArrowShape : CanvasBase
{
    protected override void createView()
    {
        SKColor color = ForegroundColor();
        float thich = 2;
        DrawLine(0,0.6f,0.2f,0.6f, color,thich);
        DrawLine(0.2f, 0.6f, 0.7f, 0.2f, color, thich);
        DrawLine(0.4f, 0.6f, 0.7f, 0.8f, color, thich);

        // This head has its tip at x=1 and is centred on y=0.2, where the upper branch ends.
        SKPoint[] p1 = [new SKPoint(0.7f, 0)
        ,new SKPoint(0.7f, 0.4f)
        ,new SKPoint(1, 0.2f)];
        DrawPolygon(p1, color, false, ResourceStrings.GetString(1582508818), 1);


        SKPoint[] p2 = [new SKPoint(0.7f, 0.6f)
        ,new SKPoint(0.7f, 1)
        ,new SKPoint(1,0.8f)];
        DrawPolygon(p2, color, false, ResourceStrings.GetString(1582508818), 1);
    }
}
