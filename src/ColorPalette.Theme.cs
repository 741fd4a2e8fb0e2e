using SkiaSharp;

/// <summary>
/// The theme part of the palette as the drawing code reads it: dark mode, the stroke (accent)
/// colour, fonts for a text, the label background, the product name and logo, the CJK line
/// breaking switches and the callbacks run when a support or print profile was saved or added.
/// The values come from ThemeConfig, which the white label fills.
/// </summary>
internal sealed partial class ColorPalette
{
    /// <summary>True in dark mode.</summary>
    public static bool usp => ThemeConfig.UseDarkMode;

    /// <summary>The stroke colour of icons and outlines: the theme's accent colour.</summary>
    public static SKColor GetStrokePaint() => ThemeConfig.GetAccentColor();

    // Icon colours, the same rules IconDrawer uses for its own icons.

    /// <summary>Gold in light mode, the stroke colour in dark mode.</summary>
    public static SKColor GetAccentColor() => usp ? GetStrokePaint() : SKColors.Gold;

    /// <summary>Goldenrod in light mode, the stroke colour darkened by 30 per channel in dark mode.</summary>
    public static SKColor GetShadeColor() => usp ? DrawingHelpers.OffsetChannels(GetStrokePaint(), -30) : SKColors.Goldenrod;

    /// <summary>Dark blue in light mode, the stroke colour in dark mode.</summary>
    public static SKColor GetPrimaryColor() => usp ? GetStrokePaint() : SKColors.DarkBlue;

    /// <summary>The complementary hue of the stroke colour in light mode, gray in dark mode.</summary>
    public static SKColor GetBaseColor() => usp ? SKColors.Gray : DrawingHelpers.ComplementaryHsv(GetStrokePaint());

    /// <summary>Icon lines: black in light mode, white in dark mode.</summary>
    public static SKColor GetLineColor() => usp ? SKColors.White : SKColors.Black;

    /// <summary>A font that can draw the text in the user's culture.</summary>
    public static SKFont vaa(string text) => ThemeConfig.ResolveFont(text) ?? new SKFont(SKTypeface.Default, 12f);

    public static SKFont GetFont(string text) => vaa(text);

    /// <summary>The background of labels drawn over the view, with the given opacity (0..1).</summary>
    public static SKColor vcc(float opacity)
    {
        SKColor background = usp ? SKColors.Black : SKColors.White;
        return background.WithAlpha((byte)System.Math.Round(System.Math.Max(0f, System.Math.Min(1f, opacity)) * 255f));
    }

    /// <summary>The product name of the current label.</summary>
    public static string vbq() => ThemeConfig.GetProductName();

    /// <summary>The logo of the current label.</summary>
    public static SKBitmap uzm() => ThemeConfig.GetLogoBitmap();

    /// <summary>
    /// True when the user's language is written without spaces between words (Chinese, Japanese,
    /// Korean); text is then wrapped by characters.
    /// </summary>
    public static bool utp
    {
        get
        {
            var settings = AppSettings.Current();
            if (settings == null)
                return false;
            var culture = settings.fculture;
            return culture == FCore.pelleria.FCulture.zh_CN || culture == FCore.pelleria.FCulture.zh_TW || culture == FCore.pelleria.FCulture.ja_JP || culture == FCore.pelleria.FCulture.ko_KR;
        }
    }

    /// <summary>The width of one character when text is wrapped by characters.</summary>
    public static float utq = 12f;

    /// <summary>An optional word breaker for languages without spaces; null breaks by length only.</summary>
    public static IWordBreaker utr;

    /// <summary>Run after the support profile was saved.</summary>
    public static System.Action<FCore.pelleria.SupportProfile> atmy;

    /// <summary>Run after a support profile was added to the machine.</summary>
    public static System.Action<FCore.pelleria.SupportProfile> atmx;
}

/// <summary>Splits a run of text into the words of its language.</summary>
internal interface IWordBreaker
{
    IEnumerable<string> __n940068a9709517c969b89883(string text);
}
