/// <summary>Names callers use for existing ThemeConfig settings.</summary>
static partial class ThemeConfig
{
    /// <summary>Whether the dark theme is in use (same as <see cref="UseDarkMode"/>).</summary>
    public static bool DarkMode => UseDarkMode;

    /// <summary>Whether the dark theme is in use (same as <see cref="UseDarkMode"/>).</summary>
    public static bool IsDarkTheme => UseDarkMode;

    /// <summary>Whether the orientation cube is drawn after (on top of) the scene.</summary>
    public static bool DrawOrientationOnTop => ColorPalette.platformOnTop;
}
