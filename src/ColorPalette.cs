using SkiaSharp;

/// <summary>
/// Shared accent colours, so all drawing code uses the same palette.
/// </summary>
internal sealed partial class ColorPalette
{
    public static readonly SKColor AccentYellow = SKColors.Yellow;
    public static readonly SKColor AccentSkyBlue = SKColors.DeepSkyBlue;
    public static readonly SKColor AccentGreen = SKColors.LawnGreen;
    public static readonly SKColor AccentDarkGreen = SKColors.DarkGreen;
    public static readonly SKColor AccentPurple = SKColors.Purple;
}
