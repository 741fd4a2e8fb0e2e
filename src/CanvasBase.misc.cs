using SkiaSharp;

internal partial class CanvasBase
{
    /// <summary>A number icon: the number drawn over a square of the given colour.</summary>
    protected void akfm(int number, SKColor color) => DrawNumber(number, color);
}
