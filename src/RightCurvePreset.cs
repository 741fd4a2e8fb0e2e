/*
 * Renders an icon in 0-to-1 coordinates. It draws two dots of radius 0.35 in the table border
 * color at (0.2,0.7) and (0.8,0.7), and one in the accent fill color at (0.8,0.5). It then draws
 * the same two nested right-pointing triangles as LeftCurvePreset, the outer one in the inverse
 * color and the inner one in the foreground color.
 */
using SkiaSharp;
using System;

internal sealed class RightCurvePreset : CanvasBase
{
    protected override void Render()
    {
        DrawDot(new SKPoint(0.2f, 0.7f), 0.35f, ThemeConfig.GetTableBorderColor(), true);
        DrawDot(new SKPoint(0.8f, 0.7f), 0.35f, ThemeConfig.GetTableBorderColor(), true);
        DrawDot(new SKPoint(0.8f, 0.5f), 0.35f, ThemeConfig.GetAccentFillColor(), true);
        SKPoint[] vgears = new SKPoint[3];
        vgears[0] = new SKPoint(0.25f, 0.25f);
        vgears[1] = new SKPoint(0.25f, 0.75f);
        vgears[2] = new SKPoint(0.75f, 0.5f);
        Boolean v_closepath = false;
        String v_linecolor = ResourceStrings.GetString(1582508818);
        Single v_as = 1f;
        DrawPolygon(vgears, InverseColor(), v_closepath, v_linecolor, v_as);
        SKPoint[] vgears2 = new SKPoint[3];
        vgears2[0] = new SKPoint(0.35f, 0.35f);
        vgears2[1] = new SKPoint(0.35f, 0.66f);
        vgears2[2] = new SKPoint(0.65f, 0.5f);
        Boolean v_closepath2 = false;
        String v_linecolor2 = ResourceStrings.GetString(1582508818);
        Single v_linewith = 1f;
        DrawPolygon(vgears2, ForegroundColor(), v_closepath2, v_linecolor2, v_linewith);
    }
}
