using System;
using System.Collections.Generic;
using System.Linq;
using FCore;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// Shared accent colours, so all drawing code uses the same palette. This is the older name of the
/// theme and white-label store: members that ThemeConfig already holds forward to it; the
/// white-label branding values that only MachineProfiles sets (paths, preview colours, flags) are
/// stored here.
/// </summary>
internal sealed partial class ColorPalette
{
    public static readonly SKColor AccentYellow = SKColors.Yellow;
    public static readonly SKColor AccentSkyBlue = SKColors.DeepSkyBlue;
    public static readonly SKColor AccentGreen = SKColors.LawnGreen;
    public static readonly SKColor AccentDarkGreen = SKColors.DarkGreen;
    public static readonly SKColor AccentPurple = SKColors.Purple;

    #region White label and names (ThemeConfig)

    public static WhiteLabel GetWhiteLabel() => ThemeConfig.GetWhiteLabel();
    public static void SetWhiteLabel(WhiteLabel a) => ThemeConfig.SetWhiteLabel(a);
    /// <summary>The white label (callers compare it with WhiteLabel values and print its name).</summary>
    public static WhiteLabel GetDownloadFolder() => ThemeConfig.GetWhiteLabel();
    public static WhiteLabel GetCurrentWhiteLabel() => ThemeConfig.GetWhiteLabel();

    public static string GetTitleLabel() => ThemeConfig.GetTitleLabel()!;
    public static string getmark() => ThemeConfig.GetTitleLabel()!;
    public static string GetApplicationName() => ThemeConfig.GetTitleLabel()!;
    /// <summary>Folder under the common application data folder (the licence folder is built from it).</summary>
    public static string GetAppDataFolderName() => ThemeConfig.GetTitleLabel()!;
    /// <summary>Text written into the 80-byte binary STL header.</summary>
    public static string GetHeaderText() => ThemeConfig.GetTitleLabel()!;
    /// <summary>Value put after the comment key in the SLC header (the SLC exporter writes the title there).</summary>
    public static string GetTimestamp() => ThemeConfig.GetTitleLabel()!;
    /// <summary>Replaces the title placeholder of the manual page.</summary>
    public static string GetStyleSheet() => ThemeConfig.GetTitleLabel()!;
    /// <summary>Product name written into G-code headers and exported files (the title label).</summary>
    public static string GetProductName() => ThemeConfig.GetTitleLabel()!;
    /// <summary>Online manual address; empty when the manual is local.</summary>
    public static string GetHelpUrl() => ThemeConfig.GetEmptyText()!;
    public static string GetMissingText() => ThemeConfig.GetMissingText()!;
    /// <summary>Extension of project files (with the dot).</summary>
    public static string GetProjectExtension() => ThemeConfig.GetMissingText()!;
    public static string GetNextLabel() => ThemeConfig.GetNextLabel()!;
    /// <summary>Extension of exported machine files (with the dot).</summary>
    public static string MachineFileExtension() => ThemeConfig.GetRetryText()!;
    public static string GetMachineLabel() => ThemeConfig.GetMachineLabel();

    #endregion

    #region Flags (ThemeConfig)

    public static bool UseDarkMode => ThemeConfig.UseDarkMode;
    public static bool isDarkTheme => ThemeConfig.UseDarkMode;
    public static bool IsDarkTheme => ThemeConfig.UseDarkMode;
    public static bool IsGetCommonFlatIcons => ThemeConfig.IsPreviewMode;
    public static bool IsGetCommonFlatIconsBlack => ThemeConfig.UseDarkMode;
    public static bool IsCjkFont => ThemeConfig.IsCjkFont;
    public static float FontSize => ThemeConfig.FontSize;
    public static FontResolver? FontHandler => ThemeConfig.FontHandler;
    public static bool GetShowLegend() => ThemeConfig.GetShowLegend();
    public static bool GetShowScale() => ThemeConfig.GetShowScale();
    public static bool UseEncryptedSettings() => ThemeConfig.GetShowFooter();
    public static bool UsesDefaults() => ThemeConfig.GetFontLoaded();
    /// <summary>When set, the build platform is drawn over the models rather than under them.</summary>
    public static bool platformOnTop = false;

    /// <summary>
    /// Resets the theme to its defaults before a white-label step sets its own values. The white
    /// label itself is kept.
    /// </summary>
    public static void ResetDefaults()
    {
        ResetBranding();
        ThemeConfig.ApplyDefaults();
    }

    #endregion

    #region Lists

    public static List<SliceFormat> availableSliceFormats
    {
        get => ThemeConfig.SupportedFormats;
        set => ThemeConfig.SupportedFormats = value;
    }
    public static List<SliceFormat> SupportedSliceFormats => ThemeConfig.SupportedFormats;
    public static List<FDeviceConnectorType> deviceConnectorTypesToSkip
    {
        get => ThemeConfig.ConnectorTypes;
        set => ThemeConfig.ConnectorTypes = value;
    }
    public static List<KeyValuePair<string, string>> ppSliceProgress => ThemeConfig.DisplayPairs;
    /// <summary>Text replacements applied to every localised string (key replaced by value).</summary>
    public static List<KeyValuePair<string, string>> TextReplacements => ThemeConfig.DisplayPairs;
    /// <summary>Keys of items that get no tree node.</summary>
    public static List<string> ExcludedKeys => ThemeConfig.RecentFiles;
    /// <summary>
    /// File-type entries (name, extension) a white label adds for exports. ThemeConfig.DefaultLabels
    /// holds the default pairs (as ExportFileName); Templates and FileTypeTemplates read both.
    /// </summary>
    public static List<TemplateEntry> configContext = new List<TemplateEntry>();
    /// <summary>The default file-type entries followed by those the white label added (a copy).</summary>
    public static List<TemplateEntry> Templates =>
        ThemeConfig.DefaultLabels.Select(e => new TemplateEntry(e.GetBaseName(), e.GetSuffix())).Concat(configContext).ToList();
    public static List<TemplateEntry> FileTypeTemplates => Templates;
    /// <summary>Open-dialog filter for machine files, from ThemeConfig.ExtraLabels.</summary>
    public static List<TemplateEntry> MachineFileFilter =>
        ThemeConfig.ExtraLabels.Select(e => new TemplateEntry(e.GetBaseName(), e.GetSuffix())).ToList();
    public static List<string> additionalFormatNames = new List<string>();
    public static List<string> deviceDriveletterRequired = new List<string>();

    #endregion

    #region Fonts (ThemeConfig)

    public static SKFont ResolveFont(string text) => ThemeConfig.ResolveFont(text)!;
    public static SKFont GetFont(string text) => ThemeConfig.ResolveFont(text)!;
    public static SKFont GetLabelFont(string text) => ThemeConfig.ResolveFont(text)!;
    public static SKFont GetFontFor(string text) => ThemeConfig.ResolveFont(text)!;
    public static SKFont GetFontAgainstWidth(string text) => ThemeConfig.ResolveFont(text)!;
    public static float GetFontHeight() => ThemeConfig.GetBaseFontSize();

    #endregion

    #region Bitmaps (ThemeConfig)

    public static SKBitmap GetLogoBitmap() => ThemeConfig.GetLogoBitmap()!;
    public static SKBitmap GetLogoImage() => ThemeConfig.GetLogoBitmap()!;
    public static SKBitmap? GetIconBitmap() => ThemeConfig.GetIconBitmap();
    public static SKBitmap? SplashBitmap => ThemeConfig.BigDPILogoOriginal;
    /// <summary>Logo drawn on the build platform.</summary>
    public static SKBitmap? logoBitmap => ThemeConfig.BannerBitmap;
    /// <summary>Platform logo used instead of logoBitmap with an industrial licence (only when loaded).</summary>
    public static SKBitmap? industrialLogoBitmap => ThemeConfig.WatermarkBitmap;
    public static float logoScale => ThemeConfig.OverlayOpacity;
    /// <summary>When cleared, no logo is drawn on the build platform.</summary>
    public static bool showLogo = true;

    #endregion

    #region Colours (ThemeConfig)

    // Viewport defaults (PelleRia), in ThemeConfig order.
    public static SKColor GetLightTextColor() => ThemeConfig.GetLightTextColor();
    public static SKColor GetDefaultTextColor() => ThemeConfig.GetDefaultTextColor();
    public static SKColor GetDisabledColor() => ThemeConfig.GetDisabledColor();
    public static SKColor GetLightBackgroundColor() => ThemeConfig.GetLightBackgroundColor();
    public static SKColor GetErrorColor() => ThemeConfig.GetErrorColor();
    public static SKColor GetOkColor() => ThemeConfig.GetOkColor();
    public static SKColor GetInfoColor() => ThemeConfig.GetInfoColor();
    public static SKColor GetAlertColor() => ThemeConfig.GetAlertColor();
    public static SKColor GetThemeHighlightColor() => ThemeConfig.GetHighlightColor();
    public static SKColor GetLinkColor() => ThemeConfig.GetLinkColor();
    public static SKColor GetWarnColor() => ThemeConfig.GetWarnColor();
    public static SKColor GetThemeAccentColor() => ThemeConfig.GetAccentColor();
    public static SKColor GetSelectionColor() => ThemeConfig.GetSelectionColor();
    public static SKColor GetTableHeaderColor() => ThemeConfig.GetTableHeaderColor();
    public static SKColor GetTableBorderColor() => ThemeConfig.GetTableBorderColor();
    public static SKColor GetTableTextColor() => ThemeConfig.GetTableTextColor();
    public static SKColor GetSliderColor() => ThemeConfig.GetSliderColor();
    public static SKColor GetProgressColor() => ThemeConfig.GetProgressColor();
    public static SKColor GetToolbarColor() => ThemeConfig.GetToolbarColor();
    public static SKColor GetToolbarTextColor() => ThemeConfig.GetToolbarTextColor();
    public static SKColor GetToolbarHoverColor() => ThemeConfig.GetToolbarHoverColor();
    public static SKColor GetToolbarPressedColor() => ThemeConfig.GetToolbarPressedColor();
    public static SKColor GetToolbarBorderColor() => ThemeConfig.GetToolbarBorderColor();
    public static SKColor GetScrollbarColor() => ThemeConfig.GetScrollbarColor();
    public static SKColor GetThemePanelColor() => ThemeConfig.GetPanelColor();
    public static SKColor GetSelectedColor() => ThemeConfig.GetSelectedColor();
    public static SKColor GetCanvasColor() => ThemeConfig.GetCanvasColor();
    public static SKColor GetDarkGridColor() => ThemeConfig.GetDarkGridColor();
    public static SKColor GetOutlineColor() => ThemeConfig.GetOutlineColor();
    public static SKColor GetHeaderFillColor() => ThemeConfig.GetHeaderFillColor();
    public static SKColor GetBorderFillColor() => ThemeConfig.GetBorderFillColor();
    public static SKColor GetFocusColor() => ThemeConfig.GetFocusColor();
    public static SKColor GetThemedMutedColor() => ThemeConfig.GetThemedMutedColor();
    public static SKColor GetThemedShadeColor() => ThemeConfig.GetThemedShadeColor();
    /// <summary>
    /// Text colour for labels on the focus colour: white, or black when white is too close to it.
    /// ThemeConfig's distinctness test uses its own fixed limit, so the limit passed here is not
    /// needed.
    /// </summary>
    public static SKColor GetContrastTextColor(float a) => ThemeConfig.GetContrastTextColor();

    // Icon drawing: strokes use the accent fill, lines the border fill, bases the header fill.
    public static SKColor GetStrokePaint() => ThemeConfig.GetAccentFillColor();
    public static SKColor GetMutedColor() => ThemeConfig.GetAccentFillColor();
    public static SKColor AccentColor() => ThemeConfig.GetAccentFillColor();
    public static SKColor GraySelect() => ThemeConfig.GetAccentFillColor();
    public static SKColor HighlightColor() => ThemeConfig.GetAccentFillColor();
    public static SKColor IconColor => ThemeConfig.GetAccentFillColor();
    public static SKColor GetLineColor() => ThemeConfig.GetBorderFillColor();
    public static SKColor GetPrimaryColor() => ThemeConfig.GetBorderFillColor();
    public static SKColor GetActiveColor() => ThemeConfig.GetBorderFillColor();
    public static SKColor GetArrowColor() => ThemeConfig.GetBorderFillColor();
    public static SKColor GetGuideColor() => ThemeConfig.GetBorderFillColor();
    public static SKColor GetSecondaryColor() => ThemeConfig.GetHeaderFillColor();
    public static SKColor GetArrowOutlineColor() => ThemeConfig.GetHeaderFillColor();
    public static SKColor GetBaseColor() => ThemeConfig.GetHeaderFillColor();
    public static SKColor GetFillPaint() => ThemeConfig.GetHeaderFillColor();
    public static SKColor GetGroundColor() => ThemeConfig.GetHeaderFillColor();
    public static SKColor GetIconColor() => ThemeConfig.GetHeaderFillColor();
    public static SKColor GetShadowColor() => ThemeConfig.GetHeaderFillColor();
    /// <summary>Label text colour on the focus colour (as GetContrastTextColor).</summary>
    public static SKColor GetShadowColor(float a) => GetContrastTextColor(a);
    public static SKColor GetShadeColor(float a) => GetContrastTextColor(a);
    public static SKColor SecondaryColor() => ThemeConfig.GetTableBorderColor();
    public static SKColor GetSecondaryPaint() => ThemeConfig.GetTableBorderColor();
    public static SKColor GetPrimaryPaint() => ThemeConfig.GetAccentColor();
    public static SKColor GetAccentColor() => ThemeConfig.GetAccentColor();
    public static SKColor GetHighlightColor() => ThemeConfig.GetAccentColor();
    public static SKColor GetForegroundColor() => ThemeConfig.GetAccentColor();
    public static SKColor GetLabelShadowColor() => ThemeConfig.GetAccentColor();
    public static SKColor GetStrokeColor() => ThemeConfig.GetAccentColor();
    public static SKColor OutlineColor() => ThemeConfig.GetAccentColor();
    public static SKColor GetAccent() => ThemeConfig.GetAccentColor();
    public static SKColor MutedColor() => ThemeConfig.GetAccentColor();
    /// <summary>Same as GetContrastTextColor (the contrast text colour).</summary>
    public static SKColor WithOpacity(float a) => GetContrastTextColor(a);
    /// <summary>The accent colour as #RRGGBB, for HTML text.</summary>
    public static string GetAccentColorHex()
    {
        SKColor c = ThemeConfig.GetAccentColor();
        return "#" + c.Red.ToString("X2") + c.Green.ToString("X2") + c.Blue.ToString("X2");
    }
    /// <summary>The accent colour as text for hints (#RRGGBB).</summary>
    public static string AccentColorName() => GetAccentColorHex();
    public static SKColor GetTextColor() => ThemeConfig.GetFocusColor();
    public static SKColor GetPanelColor() => ThemeConfig.GetPanelColor();
    public static SKColor GetFillColor() => ThemeConfig.GetSelectionColor();
    public static SKColor GetBorderColor() => ThemeConfig.GetThemedMutedColor();
    /// <summary>Frame colour of a message label, by its kind.</summary>
    public static SKColor GetButtonColor(MessageButtons a)
    {
        switch (a)
        {
            case MessageButtons.Error:
                return ThemeConfig.GetErrorColor();
            case MessageButtons.Warning:
                return ThemeConfig.GetWarnColor();
            case MessageButtons.Success:
                return ThemeConfig.GetOkColor();
            case MessageButtons.Info:
                return ThemeConfig.GetInfoColor();
            default:
                return ThemeConfig.GetFocusColor();
        }
    }
    // Axes: X red (error), Y green (ok), Z blue (info) as in the viewport defaults; the move
    // steps are tinted like the gumball (alert, highlight, link).
    public static SKColor AxisXColor() => ThemeConfig.GetErrorColor();
    public static SKColor AxisYColor() => ThemeConfig.GetOkColor();
    public static SKColor GetAxisXColor() => ThemeConfig.GetAlertColor();
    public static SKColor GetAxisYColor() => ThemeConfig.GetHighlightColor();
    public static SKColor GetAxisZColor() => ThemeConfig.GetLinkColor();
    // Viewport.
    public static SKColor GetBackgroundColor() => ThemeConfig.GetThemedBackgroundColor();
    public static SKColor GetBackgroundGradientColor() => ThemeConfig.GetThemedBackdropColor();
    public static SKColor GetGridColor() => ThemeConfig.GetThemedGridColor();
    public static SKColor GetDefaultColor() => ThemeConfig.GetThemedGridColor();
    /// <summary>Cross-section outline: the settings colour, or its default before settings exist.</summary>
    public static SKColor GetSectionColor() => SceneState.GetSettings() == null ? ThemeConfig.GetTableTextColor() : SceneState.GetSettings().CrossSectionColor;
    /// <summary>Colour of an attachment that is not selected: not drawn.</summary>
    public static SKColor GetTransparentColor() => SKColors.Transparent;

    #endregion

    #region Callbacks

    public static Action? RefreshRequested
    {
        get => ThemeConfig.RefreshCallback;
        set => ThemeConfig.RefreshCallback = value;
    }
    /// <summary>Called with the licence serial when the SDK must start / stop.</summary>
    public static Action<string>? SdkInitializer;
    public static Action<string>? SdkTerminator;
    /// <summary>The same two callbacks under the names the start (AppStartup.Shutdown, Start3) and the exit (AppStartup.Exit) call them by.</summary>
    public static Action<string>? atmr
    {
        get => SdkInitializer;
        set => SdkInitializer = value;
    }
    public static Action<string>? atms
    {
        get => SdkTerminator;
        set => SdkTerminator = value;
    }
    public static Action<SupportProfile>? SupportProfileSaved;
    public static Action<SupportProfile>? SupportProfileAdded;
    public static Action<SupportProfile>? SupportProfileDeleted;
    public static Action<SupportProfile>? SupportProfileChanged
    {
        get => SupportProfileSaved;
        set => SupportProfileSaved = value;
    }
    public static Action<SupportProfile>? SupportProfileAddedHandler
    {
        get => SupportProfileAdded;
        set => SupportProfileAdded = value;
    }
    public static Action<SupportProfile>? SupportProfileSavedHandler
    {
        get => SupportProfileSaved;
        set => SupportProfileSaved = value;
    }
    public static Action<PrintProfile>? PrintProfileSaved;
    public static Action<PrintProfile>? PrintProfileAdded;
    public static Action<PrintProfile>? PrintProfileDeleted;
    public static Action<PrintProfile>? PrintProfileChanged
    {
        get => PrintProfileSaved;
        set => PrintProfileSaved = value;
    }
    /// <summary>Opens an outside editor for a print profile and returns the edited profile.</summary>
    public static Func<PrintProfile, PrintProfile>? PrintProfileEditor;
    public static Func<PrintProfile, PrintProfile>? PrintProfileEditHandler
    {
        get => PrintProfileEditor;
        set => PrintProfileEditor = value;
    }
    private static FeatureSupportCheck? featureSupportCheck;
    public static FeatureSupportCheck? GetFeatureSupportCheck() => featureSupportCheck;
    public static void SetFeatureSupportCheck(FeatureSupportCheck? a) => featureSupportCheck = a;

    #endregion
}
