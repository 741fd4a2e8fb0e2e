using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SkiaSharp;

sealed class CirclePainter : CanvasBase
{
    protected override void __n48766b38cd5f3c43dec8519c()
    {
        DrawDot(new SKPoint(0.4f, 0.4f), 0.8f, ThemeConfig.GetAccentFillColor(), false);
        DrawCrosshair(new SKPoint(0.4f, 0.4f), 0.8f, ForegroundColor());
        // Red at alpha 127, about half transparent, so the accent dot shows through where they
        // overlap.
        var fill = new SKColor(255, 0, 0, 127);
        DrawDot(new SKPoint(0.7f, 0.7f), 0.6f, fill, false);
        DrawRing(new SKPoint(0.7f, 0.7f), 0.6f, SKColors.Red, 1);
    }
}
