using SkiaSharp;

/// <summary>
/// The line colour the annotation icons use.
/// </summary>
internal partial class CanvasBase
{
    /// <summary>The colour of plain lines (the foreground).</summary>
    protected SKColor GetXLineColor() => ForegroundColor();
}
