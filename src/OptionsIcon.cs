using System;
using SkiaSharp;

/// <summary>Configuration icon: a cog wheel (a ring with eight teeth around a hub).</summary>
internal sealed class OptionsIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor color = ColorPalette.GetLineColor();
        const float lineWidth = 2f;
        // The ring spans 0.2..0.8 of the icon; the hub is a dot in the middle.
        DrawArcStroke(color, 0.2f, 0.2f, 0.6f, 0.6f, 0f, 360f, lineWidth);
        DrawDot(new SKPoint(0.5f, 0.5f), 0.15f, color, false);
        // Eight teeth, each a short radial stroke from the ring outwards.
        for (int i = 0; i < 8; i++)
        {
            double angle = i * Math.PI / 4;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            DrawLine(0.5f + 0.3f * cos, 0.5f + 0.3f * sin, 0.5f + 0.45f * cos, 0.5f + 0.45f * sin, color, lineWidth);
        }
    }
}
