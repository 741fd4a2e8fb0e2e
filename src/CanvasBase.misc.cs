using SkiaSharp;

internal partial class CanvasBase
{
    /// <summary>A number icon: the number drawn over a square of the given colour.</summary>
    protected void akfm(int number, SKColor color) => DrawNumber(number, color);
}

internal partial class CanvasBase
{
    /// <summary>The canvas name (the themed icon it may be replaced with).</summary>
    public string akeb => Name;

    /// <summary>The drawn bitmap.</summary>
    public SKBitmap akee => Bitmap;
}
