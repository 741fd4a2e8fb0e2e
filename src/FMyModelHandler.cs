/*
 * Builds a fixed icon out of outlined rectangles and lines through the CanvasBase drawing calls,
 * with every position and size given as a fraction of the canvas between 0 and 1. Gray and
 * light-gray frames surround a group of accent-coloured shapes, and calls later in the method
 * paint over earlier ones where they overlap.
 */
using SkiaSharp;
using System.Numerics;

internal sealed class FMyModelHandler : CanvasBase
{
    protected override void InitializeNodeData()
    {
        this.ForegroundColor();
        this.DrawRectangle(0.2F, 0.1F, 0.6F, 0.6F, SKColors.LightGray, false, 1F);
        // Two vertical accent lines at x 0.4 and 0.6, joined by the two crossing diagonals below.
        this.DrawLine(0.4F, 0.3F, 0.4F, 0.5F, ThemeConfig.GetAccentFillColor(), 1F);
        this.DrawLine(0.6F, 0.3F, 0.6F, 0.5F, ThemeConfig.GetAccentFillColor(), 1F);
        this.DrawLine(0.4F, 0.3F, 0.6F, 0.45F, ThemeConfig.GetAccentFillColor(), 1F);
        this.DrawLine(0.6F, 0.3F, 0.4F, 0.45F, ThemeConfig.GetAccentFillColor(), 1F);
        this.DrawRectangle(0.25F, 0.65F, 0.5F, 0.1F, ThemeConfig.GetAccentFillColor(), false, 1F);
        // These ticks sit at x 0.25 and 0.75, which is 0.25 plus the 0.5 given as the third
        // argument of the accent rectangle above.
        this.DrawLine(0.25F, 0.6F, 0.25F, 0.7F, SKColors.Gray, 1F);
        this.DrawLine(0.75F, 0.6F, 0.75F, 0.7F, SKColors.Gray, 1F);

        // Drawn after the accent shapes, so these gray outlines lie on top of them wherever they
        // overlap.
        this.DrawRectangle(0.35F, 0.15F, 0.3F, 0.15F, SKColors.Gray, false, 1F);
        this.DrawRectangle(0.25F, 0.25F, 0.5F, 0.05F, SKColors.Gray, false, 1F);
        this.DrawRectangle(0.2F, 0.7F, 0.6F, 0.25F, SKColors.Gray, false, 1F);

        this.DrawRectangle(0.4F, 0.75F, 0.2F, 0.1F, SKColors.LightGray, false, 1F);
    }
}
