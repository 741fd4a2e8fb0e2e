/*
 * Draws one large dot in the foreground colour, then a ring of smaller dots at radius 0.35 around
 * the centre, then covers the centre with an inverse-coloured dot.
 */
using System;

internal sealed class DotRingDrawable : CanvasBase {

    protected override void DrawContent() {
        var kColor1 = ForegroundColor();
        DrawDot(new(0.5f, 0.5f), 0.8f, kColor1, false);

        for (var a = 0d; a < 2 * Math.PI; a += 0.25d * Math.PI) {
            var px = 0.35f * Math.Cos(a) + 0.5f;
            var py = 0.35f * Math.Sin(a) + 0.5f;
            DrawDot(new((float)px, (float)py), 0.25f, kColor1, false);
        }
        DrawDot(new(0.5f, 0.5f), 0.4f, InverseColor(), false);
    }
}
