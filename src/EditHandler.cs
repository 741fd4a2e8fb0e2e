/*
 * Draws a downward curved arrow in the secondary colour: an upper half arc, a tail line at its
 * left end and a triangle head under its right end.
 */
using FCore;
using FCore.objects;
using SkiaSharp;
using System.Text;

internal sealed class EditHandler : CanvasBase
{
    protected override void FillThreads()
    {
        SKColor color = SecondaryColor();

        DrawArc(color, 0.2f, 0.2f, 0.6f, 0.6f, 180, 180, 3);
        DrawLine(0.2f, 0.5f, 0.2f, 0.8f, color, 3);
        // The triangle spans x 0.6 to 1.0 at y 0.5, so its tip at (0.8, 0.8) sits under the arc's
        // right end.
        DrawPolygon(new SKPoint[] {
        new SKPoint(0.6f, 0.5f),
        new SKPoint(1.0f, 0.5f),
        new SKPoint(0.8f, 0.8f)
    }, color, false, ResourceStrings.GetString(1582508818), 1f);
    }
}
