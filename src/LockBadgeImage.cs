/*
 * Draws a full 360-degree arc over an outlined rectangle, both in the foreground colour, in canvas
 * fractions.
 */
using SkiaSharp;
using System.Numerics;

internal sealed class LockBadgeImage : CanvasBase
{
    protected override void InitializeNodeData()
    {
        this.ForegroundColor();
        this.DrawArc(this.ForegroundColor(), 0.3F, 0.1F, 0.4F, 0.8F, 0, 360F, 2F);
        this.DrawRectangle(0.1F, 0.5F, 0.8F, 0.5F, this.ForegroundColor(), false, 1F);
    }
}
