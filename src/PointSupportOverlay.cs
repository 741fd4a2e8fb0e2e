/*
 * Paints an icon: a 0.9 by 0.9 rectangle in the contrast color and a red dot at (0.7, 0.2).
 */
using SkiaSharp;

        internal sealed class PointSupportOverlay : IconDrawer
        {
            protected override void OnPaintContent()
            {
                DrawRectangle(0f, 0f, 0.9f, 0.9f, GetContrastColor(), true, 1f);
                DrawDot(new SKPoint(0.7f, 0.2f), 0.2f, SKColors.Red, false);
            }
        }
