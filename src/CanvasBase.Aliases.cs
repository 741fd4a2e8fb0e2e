using SkiaSharp;

internal partial class CanvasBase
{
}

internal partial class CanvasBase
{
}

/// <summary>Names the brand mark icon (BrandMark.cs) uses.</summary>
internal partial class CanvasBase
{
    /// <summary>A rectangle at x, y (fractions of the icon) of the given size.</summary>
    protected void AddPoint(float x, float y, float width, float height, SKColor color, bool outline, float strokeWidth) => DrawRectangle(x, y, width, height, color, outline, strokeWidth);

    /// <summary>A filled dot.</summary>
    protected void AddSpot(SKPoint center, float diameter, SKColor color, bool outline) => DrawDot(center, diameter, color, outline);

    /// <summary>The icon's foreground colour.</summary>
    protected SKColor VectColor4Compact() => ForegroundColor();

    /// <summary>The icon's background (inverse) colour.</summary>
    protected SKColor RGBColor4Compact() => InverseColor();
}
