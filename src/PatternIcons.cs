using SkiaSharp;

/// <summary>Icon of the empty support pattern: an outlined square with nothing inside.</summary>
internal sealed class EmptyPattern : IconDrawer
{
    public EmptyPattern(int size)
        : base(size, null)
    {
    }

    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.8f, GetContrastColor(), true, 1f);
    }
}

/// <summary>Icon of pixel snapping: a 4 x 4 pixel grid with the middle pixels filled.</summary>
internal sealed class PixelSnapIcon : IconDrawer
{
    public PixelSnapIcon(int size)
        : base(size, null)
    {
    }

    protected override void OnPaintContent()
    {
        DrawRectangle(0.25f, 0.25f, 0.5f, 0.5f, GetAccentColor(), false, 1f);
        for (int x = 0; x < 4; x++)
        {
            for (int y = 0; y < 4; y++)
            {
                DrawRectangle(x * 0.25f, y * 0.25f, 0.25f, 0.25f, SKColors.Gray, true, 1f);
            }
        }
    }
}

/// <summary>Icon of the pixel grid switched off: the grid crossed out.</summary>
internal sealed class PixelGridOffIcon : IconDrawer
{
    public PixelGridOffIcon(int size)
        : base(size, null)
    {
    }

    protected override void OnPaintContent()
    {
        for (int x = 0; x < 4; x++)
        {
            for (int y = 0; y < 4; y++)
            {
                DrawRectangle(x * 0.25f, y * 0.25f, 0.25f, 0.25f, SKColors.Gray, true, 1f);
            }
        }
        DrawPolyline(new[] { new SKPoint(0.05f, 0.95f), new SKPoint(0.95f, 0.05f) }, GetContrastColor(), 2f);
    }
}

/// <summary>The badge marking a default profile: a filled dot with a ring.</summary>
internal sealed class DefaultBadgeImage : IconDrawer
{
    public DefaultBadgeImage(int size)
        : base(size, null)
    {
    }

    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.7f, GetAccentColor(), false);
        DrawRing(new SKPoint(0.5f, 0.5f), 0.8f, GetContrastColor(), 1f);
    }
}

/// <summary>Icon of the job (nesting) settings: three stacked plates.</summary>
internal sealed class JobSettingsIcon : IconDrawer
{
    public JobSettingsIcon(int size)
        : base(size, null)
    {
    }

    protected override void OnPaintContent()
    {
        DrawRectangle(0.15f, 0.15f, 0.7f, 0.15f, GetContrastColor(), false, 1f);
        DrawRectangle(0.15f, 0.425f, 0.7f, 0.15f, GetAccentColor(), false, 1f);
        DrawRectangle(0.15f, 0.7f, 0.7f, 0.15f, GetContrastColor(), false, 1f);
    }
}
