using SkiaSharp;

/// <summary>
/// Icon of the sprue ring settings: a ring of sprue tips around the part's centre.
/// </summary>
internal sealed class RingSettingsTarget : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, GetContrastColor(), 1.5f);
        // Six tips on the ring, one every 60 degrees.
        for (int i = 0; i < 6; i++)
        {
            double angle = i * System.Math.PI / 3.0;
            SKPoint tip = new SKPoint(0.5f + 0.35f * (float)System.Math.Cos(angle), 0.5f + 0.35f * (float)System.Math.Sin(angle));
            DrawDot(tip, 0.16f, GetAccentColor(), true);
        }
    }
}

/// <summary>
/// Icon of the multi sprue settings: several sprues standing on one bar.
/// </summary>
internal sealed class MultiSettingsTarget : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.1f, 0.85f, 0.9f, 0.85f, GetContrastColor(), 2f);
        for (int i = 0; i < 3; i++)
        {
            float x = 0.2f + i * 0.3f;
            DrawLine(x, 0.85f, x, 0.3f, GetContrastColor(), 1.5f);
            DrawDot(new SKPoint(x, 0.25f), 0.16f, GetAccentColor(), true);
        }
    }
}
