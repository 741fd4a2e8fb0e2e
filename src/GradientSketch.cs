/*
 * Draws a custom icon in the contrast colour on a 0 to 1 grid: an open frame, a triangle outline
 * and a diagonal stroke.
 */
using SkiaSharp;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime;
using System.Diagnostics.Eventing.Reader;
using System.Resources;
class GradientSketch : IconDrawer
{

    protected override void OnPaintContent()  //  自定义图标
    {

        SKColor iconColor = GetContrastColor();
        float strokeWidth = 4f;

        // The top edge stops at 0.4 and the right edge rises only to 0.6, which leaves the
        // top-right corner of the frame open where the last diagonal, from (0.9, 0.1) to (0.5,
        // 0.5), reaches in.
        DrawLine(0.0f, 0.0f, 0.4f, 0.0f, iconColor, strokeWidth);
        DrawLine(0.0f, 0.0f, 0.0f, 1.0f, iconColor, strokeWidth);  // 左一竖
        DrawLine(0.0f, 1.0f, 1.0f, 1.0f, iconColor, strokeWidth);  // 底横
        DrawLine(1.0f, 1.0f, 1.0f, 0.6f, iconColor, strokeWidth);  // 右竖

        SKPoint[] trianglePoints = new SKPoint[]
        {
            new SKPoint(0.3f, 0.3f),
            new SKPoint(0.3f, 0.7f),
            new SKPoint(0.7f, 0.7f)
        };

        DrawPolygon(trianglePoints, iconColor, false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawLine(0.9f, 0.1f, 0.5f, 0.5f, iconColor, 4f);
    }
}
