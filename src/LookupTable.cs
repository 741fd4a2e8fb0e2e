using System;
using SkiaSharp;

/// <summary>
/// A 256-entry transfer curve (output level per input level 0-255) and its plot: input along
/// the x axis, output up the y axis, on a white square with a light diagonal for the identity.
/// </summary>
internal sealed class LookupTable
{
    private readonly float[] values = new float[256];

    public LookupTable()
    {
        for (int i = 0; i < values.Length; i++)
            values[i] = i;
    }

    public float[] GetValues() => values;

    public SKBitmap Render(int width, int height)
    {
        width = Math.Max(2, width);
        height = Math.Max(2, height);
        SKBitmap bitmap = new SKBitmap(width, height);
        using (SKCanvas canvas = new SKCanvas(bitmap))
        using (SKPaint grid = new SKPaint { Color = new SKColor(220, 220, 220), StrokeWidth = 1f, IsAntialias = true, Style = SKPaintStyle.Stroke })
        using (SKPaint curve = new SKPaint { Color = SKColors.Black, StrokeWidth = 2f, IsAntialias = true, Style = SKPaintStyle.Stroke })
        using (SKPath path = new SKPath())
        {
            canvas.Clear(SKColors.White);
            canvas.DrawLine(0f, height - 1, width - 1, 0f, grid);
            for (int i = 0; i < values.Length; i++)
            {
                float x = i * (width - 1) / 255f;
                float level = Math.Max(0f, Math.Min(255f, values[i]));
                float y = (height - 1) - level * (height - 1) / 255f;
                if (i == 0)
                    path.MoveTo(x, y);
                else
                    path.LineTo(x, y);
            }
            canvas.DrawPath(path, curve);
        }
        return bitmap;
    }
}
