using SkiaSharp;

/// <summary>A cube seen from the right, the right face shaded: right view.</summary>
internal sealed class RightViewIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawHexagonFaces(GetBaseColor(), GetBaseColor(), GetAccentColor());
    }
}

/// <summary>Supports as points joined by lines (point-line view): a small tree of three nodes.</summary>
internal sealed class PointLineIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.2f, 0.15f, 0.5f, 0.6f, GetContrastColor(), 2f);
        DrawLine(0.8f, 0.15f, 0.5f, 0.6f, GetContrastColor(), 2f);
        DrawLine(0.5f, 0.6f, 0.5f, 1f, GetContrastColor(), 2f);
        DrawDot(new SKPoint(0.2f, 0.15f), 0.3f, GetAccentColor(), false);
        DrawDot(new SKPoint(0.8f, 0.15f), 0.3f, GetAccentColor(), false);
        DrawDot(new SKPoint(0.5f, 0.6f), 0.3f, GetAccentColor(), false);
    }
}
