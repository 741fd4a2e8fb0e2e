/*
 * Renders a curve icon in 0-to-1 coordinates. It first draws a light gray outline from (0,0) up to
 * a peak at (0.25,0.9) and back down to (1,0). It then draws a gray outline over just the peak
 * section, using the points (0,0.5), (0.25,0.9) and (0.6,0.5). Both outlines use the close-path
 * flag false, the same resource line color and width 1.
 */
using SkiaSharp;
using System;

internal sealed class GrayCurvePreset : CanvasBase
{
    protected override void Render()
    {
        SKPoint[] vgears = new SKPoint[6];
        vgears[0] = new SKPoint(0.0f, 0.0f);
        vgears[1] = new SKPoint(0.0f, 0.5f);
        vgears[2] = new SKPoint(0.25f, 0.9f);
        vgears[3] = new SKPoint(0.6f, 0.5f);
        vgears[4] = new SKPoint(1.0f, 0.5f);
        vgears[5] = new SKPoint(1.0f, 0.0f);
        SKColor v_fillcolor = SKColors.LightGray;
        Boolean v_closepath = false;
        String v_linecolor = ResourceStrings.GetString(1582508818);
        Single v_as = 1f;
        DrawPolygon(vgears, v_fillcolor, v_closepath, v_linecolor, v_as);
        SKPoint[] vgears2 = new SKPoint[3];
        vgears2[0] = new SKPoint(0.0f, 0.5f);
        vgears2[1] = new SKPoint(0.25f, 0.9f);
        vgears2[2] = new SKPoint(0.6f, 0.5f);
        SKColor v_fillcolor2 = SKColors.Gray;
        Boolean v_closepath2 = false;
        String v_linecolor2 = ResourceStrings.GetString(1582508818);
        Single v_linewith = 1f;
        DrawPolygon(vgears2, v_fillcolor2, v_closepath2, v_linecolor2, v_linewith);
    }
}
