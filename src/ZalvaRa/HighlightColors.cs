using SkiaSharp;

namespace ZalvaRa;

/// <summary>
/// Highlight colors
/// </summary>
internal sealed class HighlightColors
{
    /// <summary>
    /// Yellow
    /// </summary>
    public static readonly SKColor Yellow = SKColors.Yellow;

    /// <summary>
    /// Deep sky blue
    /// </summary>
    public static readonly SKColor DeepSkyBlue = SKColors.DeepSkyBlue;

    /// <summary>
    /// Lawn green
    /// </summary>
    public static readonly SKColor LawnGreen = SKColors.LawnGreen;

    /// <summary>
    /// Dark green
    /// </summary>
    public static readonly SKColor DarkGreen = SKColors.DarkGreen;

    /// <summary>
    /// Purple
    /// </summary>
    public static readonly SKColor Purple = SKColors.Purple;
}
