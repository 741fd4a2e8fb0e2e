/*
 * Holds the program's shared appearance and labeling state in static fields, mostly behind plain
 * Get/Set pairs, so every part of the program reads the same texts, colors, bitmaps, font and
 * callbacks. ApplyDefaults fills labels, colors, the format, connector and export-label lists, and
 * a starting font. BuildLabelLists then builds the display pairs, copies the table and accent
 * colors into the fill colors, and loads or generates the bitmaps from those values, so it needs
 * them set first. The "Themed" getters choose a light or dark variant from the public UseDarkMode
 * flag. Several of them fall back to local colors when AppSettings.Current() returns null.
 */
using System;
using System.Collections.Generic;
using FCore;
using FCore.pelleria;
using SkiaSharp;

static partial class ThemeConfig
{
    /// <summary>
    /// Compared with default in BuildLabelLists; while it holds the default value, two extra export
    /// labels are added there.
    /// </summary>
    private static WhiteLabel WhiteLabelField;
    /// <summary>
    /// Starts as a fresh instance, so GetOptions returns a non-null object until SetOptions
    /// replaces it.
    /// </summary>
    private static AppOptions OptionsField = new AppOptions();
    /// <summary>
    /// These label and text fields stay null until ApplyDefaults or a setter fills them;
    /// EmptyTextField is set back to null by ApplyDefaults.
    /// </summary>
    private static string? TitleLabelField;
    private static string? SubtitleLabelField;
    private static string? ActionLabelField;
    private static string? CloseLabelField;
    private static string? SaveLabelField;
    private static string? CancelLabelField;
    private static string? EmptyTextField;
    private static string? MissingTextField;
    private static string? DoneTextField;
    private static string? RetryTextField;
    private static string? BackLabelField;
    private static string? NextLabelField;

    /// <summary>
    /// Colors without an initializer start as the default SKColor, with every channel zero, until
    /// ApplyDefaults or a setter assigns them.
    /// </summary>
    private static SKColor LightTextColorField;
    private static SKColor DefaultTextColorField = new SKColor(60, 60, 60);
    private static SKColor DisabledColorField;
    private static SKColor LightBackgroundColorField = new SKColor(240, 240, 240);
    private static SKColor ErrorColorField;
    private static SKColor OkColorField;
    private static SKColor InfoColorField;
    private static SKColor AlertColorField;
    private static SKColor HighlightColorField;
    private static SKColor LinkColorField;
    private static SKColor WarnColorField;
    private static SKColor AccentColorField;
    private static SKColor SelectionColorField;
    private static SKColor TableHeaderColorField;
    private static SKColor TableBorderColorField;
    private static SKColor TableTextColorField;
    private static SKColor SliderColorField;
    private static SKColor SliderFillColorField;
    private static SKColor SliderThumbColorField;
    private static SKColor ProgressColorField;
    private static SKColor GridLineColorField;
    private static SKColor ToolbarColorField;
    private static SKColor ToolbarTextColorField;
    private static SKColor ToolbarHoverColorField;
    private static SKColor ToolbarPressedColorField;
    private static SKColor ToolbarBorderColorField;
    private static SKColor ScrollbarColorField;
    private static SKColor PanelColorField;
    private static int LineWidthField = 3;
    /// <summary>
    /// These colors start fully transparent (alpha 0); ApplyDefaults gives shadow, tick, axis,
    /// label, cursor and selected colors opaque values.
    /// </summary>
    private static SKColor ShadowColorField = new SKColor(0, 0, 0, 0);
    private static SKColor TickColorField = new SKColor(0, 0, 0, 0);
    private static SKColor AxisColorField = new SKColor(0, 0, 0, 0);
    private static SKColor LabelColorField = new SKColor(0, 0, 0, 0);
    private static SKColor CursorColorField = new SKColor(0, 0, 0, 0);
    private static bool ShowLegendField = false;
    private static SKColor SelectedColorField = new SKColor(0, 0, 0, 0);
    /// <summary>
    /// The fallback pair has no setters and is read only through GetThemedFallbackColor: black for
    /// the light theme, white for the dark one.
    /// </summary>
    private static SKColor FallbackColorField = SKColors.Black;
    private static SKColor FallbackDarkColorField = SKColors.White;
    private static SKColor LightThemeColorField = SKColors.White;
    private static SKColor DarkPanelColorField = new SKColor(30, 30, 30);
    private static SKColor CanvasColorField;
    private static SKColor DarkGridColorField = new SKColor(30, 30, 30);
    private static SKColor DarkMutedColorField = new SKColor(70, 70, 70);
    /// <summary>
    /// Computed once when the type initializes, by shifting LightGray by 15 through
    /// BitmapHelpers.OffsetColorBy.
    /// </summary>
    private static SKColor MutedColorField = BitmapHelpers.OffsetColorBy(SKColors.LightGray, 15);
    private static bool ShowGridField = false;
    private static string LastMessageField = string.Empty;
    /// <summary>
    /// Read by every Themed getter below to choose between the light and dark variants.
    /// </summary>
    public static bool UseDarkMode = false;
    public static bool IsPreviewMode = false;
    public static bool KeepMembraneColors = false;

    private static SKColor OutlineColorField;
    /// <summary>
    /// Filled by LoadBitmaps, which generates a replacement when loading returns null.
    /// </summary>
    private static SKBitmap? LogoBitmapField;
    private static SKBitmap? IconBitmapField;

    /// <summary>
    /// Loaded in LoadBitmaps together with the logo and icon, and generated there if loading
    /// returns null.
    /// </summary>
    public static SKBitmap? BigDPILogoOriginal = null;
    public static SKBitmap? BannerBitmap = null;
    public static SKBitmap? WatermarkBitmap = null;

    /// <summary>
    /// ApplyDefaults lowers this from 0.2 to 0.1.
    /// </summary>
    public static float OverlayOpacity = 0.2f;

    public static bool ReduceBarClampingForSmallBeds = true;
    public static int SolutionViewBarWidth = 16;

    /// <summary>
    /// The lists below are only appended to here, never cleared, so running ApplyDefaults or
    /// BuildLabelLists twice adds every entry a second time.
    /// </summary>
    public static List<KeyValuePair<string, string>> DisplayPairs = new List<KeyValuePair<string, string>>();
    public static List<string> RecentFiles = new List<string>();
    public static List<string> SearchPaths = new List<string>();
    public static List<string> ExcludedItems = new List<string>();
    public static List<SliceFormat> SupportedFormats = new List<SliceFormat>();
    public static List<FDeviceConnectorType> ConnectorTypes = new List<FDeviceConnectorType>();
    public static List<ExportFileName> DefaultLabels = new List<ExportFileName>();
    public static List<ExportFileName> ExtraLabels = new List<ExportFileName>();

    /// <summary>
    /// Fill colors copied by ApplyPanelColors from the table header, table border and accent
    /// colors; the accent fill is the base color of the generated bitmaps.
    /// </summary>
    private static SKColor HeaderFillColorField;
    private static SKColor BorderFillColorField;
    private static SKColor AccentFillColorField;
    private static bool FontLoadedField = false;
    /// <summary>
    /// Set by ApplyDefaults and possibly replaced by ResolveFont, which disposes the previous
    /// instance.
    /// </summary>
    private static SKFont? FontField;
    /// <summary>
    /// Becomes true only after ResolveFont has handled one of its five listed cultures; from then
    /// on ResolveFont just returns the cached font.
    /// </summary>
    private static bool FontResolvedField = false;
    /// <summary>
    /// ResolveFont sets this for zh_CN, zh_TW and ja_JP only, and also changes FontSize for those
    /// three cultures.
    /// </summary>
    public static bool IsCjkFont = false;
    public static float FontSize = 11f;
    public static FontResolver? FontHandler = null;
    private static float BaseFontSizeField = 12f;
    private static bool ShowFooterField = false;
    private static bool ShowHeaderField = false;
    private static string LastPathField = string.Empty;
    private static bool EnableLoggingField = false;
    private static bool ShowToolbarField = true;
    private static bool ShowScaleField = false;
    private static bool ShowTooltipField = false;

    /// <summary>
    /// The callbacks stay null until assigned; the properties below only store and return them.
    /// </summary>
    private static Action<string>? InfoCallbackField;
    private static Action<string>? ErrorCallbackField;
    private static Action? RefreshCallbackField;

    private static string UserLabelField = string.Empty;
    private static string MachineLabelField = string.Empty;
    /// <summary>
    /// Resolved from the resource table once, when the type initializes.
    /// </summary>
    private static string ProductNameField = ResourceStrings.GetString(1582502658);

    public static WhiteLabel GetWhiteLabel()
    {
        return WhiteLabelField;
    }
    public static void SetWhiteLabel(WhiteLabel a)
    {
        WhiteLabelField = a;
    }
    public static AppOptions GetOptions()
    {
        return OptionsField;
    }
    public static void SetOptions(AppOptions a)
    {
        OptionsField = a;
    }
    /// <summary>
    /// Like the other label getters, this returns null until ApplyDefaults or its setter has run.
    /// </summary>
    public static string? GetTitleLabel()
    {
        return TitleLabelField;
    }
    public static void SetTitleLabel(string? a)
    {
        TitleLabelField = a;
    }
    public static string? GetSubtitleLabel()
    {
        return SubtitleLabelField;
    }
    public static void SetSubtitleLabel(string? a)
    {
        SubtitleLabelField = a;
    }
    public static string? GetActionLabel()
    {
        return ActionLabelField;
    }
    public static void SetActionLabel(string? a)
    {
        ActionLabelField = a;
    }
    public static string? GetCloseLabel()
    {
        return CloseLabelField;
    }
    public static void SetCloseLabel(string? a)
    {
        CloseLabelField = a;
    }
    public static string? GetSaveLabel()
    {
        return SaveLabelField;
    }
    public static void SetSaveLabel(string? a)
    {
        SaveLabelField = a;
    }
    public static string? GetCancelLabel()
    {
        return CancelLabelField;
    }
    public static void SetCancelLabel(string? a)
    {
        CancelLabelField = a;
    }
    public static string? GetEmptyText()
    {
        return EmptyTextField;
    }
    public static void SetEmptyText(string? a)
    {
        EmptyTextField = a;
    }
    public static string? GetMissingText()
    {
        return MissingTextField;
    }
    public static void SetMissingText(string? a)
    {
        MissingTextField = a;
    }
    public static string? GetDoneText()
    {
        return DoneTextField;
    }
    public static void SetDoneText(string? a)
    {
        DoneTextField = a;
    }
    public static string? GetRetryText()
    {
        return RetryTextField;
    }
    public static void SetRetryText(string? a)
    {
        RetryTextField = a;
    }
    public static string? GetBackLabel()
    {
        return BackLabelField;
    }
    public static void SetBackLabel(string? a)
    {
        BackLabelField = a;
    }
    public static string? GetNextLabel()
    {
        return NextLabelField;
    }
    public static void SetNextLabel(string? a)
    {
        NextLabelField = a;
    }

    #region colors

    public static SKColor GetLightTextColor()
    {
        return LightTextColorField;
    }
    public static void SetLightTextColor(SKColor a)
    {
        LightTextColorField = a;
    }
    public static SKColor GetDefaultTextColor()
    {
        return DefaultTextColorField;
    }
    public static void SetDefaultTextColor(SKColor a)
    {
        DefaultTextColorField = a;
    }
    public static SKColor GetDisabledColor()
    {
        return DisabledColorField;
    }
    public static void SetDisabledColor(SKColor a)
    {
        DisabledColorField = a;
    }
    public static SKColor GetLightBackgroundColor()
    {
        return LightBackgroundColorField;
    }
    public static void SetLightBackgroundColor(SKColor a)
    {
        LightBackgroundColorField = a;
    }
    public static SKColor GetErrorColor()
    {
        return ErrorColorField;
    }
    public static void SetErrorColor(SKColor a)
    {
        ErrorColorField = a;
    }
    public static SKColor GetOkColor()
    {
        return OkColorField;
    }
    public static void SetOkColor(SKColor a)
    {
        OkColorField = a;
    }
    public static SKColor GetInfoColor()
    {
        return InfoColorField;
    }
    public static void SetInfoColor(SKColor a)
    {
        InfoColorField = a;
    }
    public static SKColor GetAlertColor()
    {
        return AlertColorField;
    }
    public static void SetAlertColor(SKColor a)
    {
        AlertColorField = a;
    }
    public static SKColor GetHighlightColor()
    {
        return HighlightColorField;
    }
    public static void SetHighlightColor(SKColor a)
    {
        HighlightColorField = a;
    }
    public static SKColor GetLinkColor()
    {
        return LinkColorField;
    }
    public static void SetLinkColor(SKColor a)
    {
        LinkColorField = a;
    }
    public static SKColor GetWarnColor()
    {
        return WarnColorField;
    }
    public static void SetWarnColor(SKColor a)
    {
        WarnColorField = a;
    }
    public static SKColor GetAccentColor()
    {
        return AccentColorField;
    }
    public static void SetAccentColor(SKColor a)
    {
        AccentColorField = a;
    }
    public static SKColor GetSelectionColor()
    {
        return SelectionColorField;
    }
    public static void SetSelectionColor(SKColor a)
    {
        SelectionColorField = a;
    }
    public static SKColor GetTableHeaderColor()
    {
        return TableHeaderColorField;
    }
    public static void SetTableHeaderColor(SKColor a)
    {
        TableHeaderColorField = a;
    }
    public static SKColor GetTableBorderColor()
    {
        return TableBorderColorField;
    }
    public static void SetTableBorderColor(SKColor a)
    {
        TableBorderColorField = a;
    }
    public static SKColor GetTableTextColor()
    {
        return TableTextColorField;
    }
    public static void SetTableTextColor(SKColor a)
    {
        TableTextColorField = a;
    }
    public static SKColor GetSliderColor()
    {
        return SliderColorField;
    }
    public static void SetSliderColor(SKColor a)
    {
        SliderColorField = a;
    }
    public static SKColor GetSliderFillColor()
    {
        return SliderFillColorField;
    }
    public static void SetSliderFillColor(SKColor a)
    {
        SliderFillColorField = a;
    }
    public static SKColor GetSliderThumbColor()
    {
        return SliderThumbColorField;
    }
    public static void SetSliderThumbColor(SKColor a)
    {
        SliderThumbColorField = a;
    }
    public static SKColor GetProgressColor()
    {
        return ProgressColorField;
    }
    public static void SetProgressColor(SKColor a)
    {
        ProgressColorField = a;
    }
    public static SKColor GetGridLineColor()
    {
        return GridLineColorField;
    }
    public static void SetGridLineColor(SKColor a)
    {
        GridLineColorField = a;
    }
    public static SKColor GetToolbarColor()
    {
        return ToolbarColorField;
    }
    public static void SetToolbarColor(SKColor a)
    {
        ToolbarColorField = a;
    }
    public static SKColor GetToolbarTextColor()
    {
        return ToolbarTextColorField;
    }
    public static void SetToolbarTextColor(SKColor a)
    {
        ToolbarTextColorField = a;
    }
    public static SKColor GetToolbarHoverColor()
    {
        return ToolbarHoverColorField;
    }
    public static void SetToolbarHoverColor(SKColor a)
    {
        ToolbarHoverColorField = a;
    }
    public static SKColor GetToolbarPressedColor()
    {
        return ToolbarPressedColorField;
    }
    public static void SetToolbarPressedColor(SKColor a)
    {
        ToolbarPressedColorField = a;
    }
    public static SKColor GetToolbarBorderColor()
    {
        return ToolbarBorderColorField;
    }
    public static void SetToolbarBorderColor(SKColor a)
    {
        ToolbarBorderColorField = a;
    }
    public static SKColor GetScrollbarColor()
    {
        return ScrollbarColorField;
    }
    public static void SetScrollbarColor(SKColor a)
    {
        ScrollbarColorField = a;
    }
    public static SKColor GetPanelColor()
    {
        return PanelColorField;
    }
    public static void SetPanelColor(SKColor a)
    {
        PanelColorField = a;
    }
    public static int GetLineWidth()
    {
        return LineWidthField;
    }
    public static void SetLineWidth(int a)
    {
        LineWidthField = a;
    }
    public static SKColor GetShadowColor()
    {
        return ShadowColorField;
    }
    public static void SetShadowColor(SKColor a)
    {
        ShadowColorField = a;
    }
    public static SKColor GetTickColor()
    {
        return TickColorField;
    }
    public static void SetTickColor(SKColor a)
    {
        TickColorField = a;
    }
    public static SKColor GetAxisColor()
    {
        return AxisColorField;
    }
    public static void SetAxisColor(SKColor a)
    {
        AxisColorField = a;
    }
    public static SKColor GetLabelColor()
    {
        return LabelColorField;
    }
    public static void SetLabelColor(SKColor a)
    {
        LabelColorField = a;
    }
    public static SKColor GetCursorColor()
    {
        return CursorColorField;
    }
    public static void SetCursorColor(SKColor a)
    {
        CursorColorField = a;
    }
    public static bool GetShowLegend()
    {
        return ShowLegendField;
    }
    public static void SetShowLegend(bool a)
    {
        ShowLegendField = a;
    }
    public static SKColor GetSelectedColor()
    {
        return SelectedColorField;
    }
    public static void SetSelectedColor(SKColor a)
    {
        SelectedColorField = a;
    }
    /// <summary>
    /// Private, with no matching setter, so the fallback colors keep their initial values.
    /// </summary>
    private static SKColor GetFallbackColor()
    {
        return FallbackColorField;
    }
    private static SKColor GetFallbackDarkColor()
    {
        return FallbackDarkColorField;
    }
    public static SKColor GetLightThemeColor()
    {
        return LightThemeColorField;
    }
    public static void SetLightThemeColor(SKColor a)
    {
        LightThemeColorField = a;
    }
    public static SKColor GetDarkPanelColor()
    {
        return DarkPanelColorField;
    }
    public static void SetDarkPanelColor(SKColor a)
    {
        DarkPanelColorField = a;
    }
    public static SKColor GetCanvasColor()
    {
        return CanvasColorField;
    }
    public static void SetCanvasColor(SKColor a)
    {
        CanvasColorField = a;
    }
    public static SKColor GetDarkGridColor()
    {
        return DarkGridColorField;
    }
    public static void SetDarkGridColor(SKColor a)
    {
        DarkGridColorField = a;
    }
    public static SKColor GetDarkMutedColor()
    {
        return DarkMutedColorField;
    }
    public static void SetDarkMutedColor(SKColor a)
    {
        DarkMutedColorField = a;
    }
    public static SKColor GetMutedColor()
    {
        return MutedColorField;
    }
    public static void SetMutedColor(SKColor a)
    {
        MutedColorField = a;
    }
    public static bool GetShowGrid()
    {
        return ShowGridField;
    }
    public static void SetShowGrid(bool a)
    {
        ShowGridField = a;
    }
    public static string GetLastMessage()
    {
        return LastMessageField;
    }
    public static void SetLastMessage(string a)
    {
        LastMessageField = a;
    }
    /// <summary>
    /// Dark mode gives DarkPanelColor (30,30,30 unless changed), otherwise LightThemeColor (white
    /// unless changed).
    /// </summary>
    public static SKColor GetThemedPanelColor()
    {
        if (UseDarkMode)
        {
            return GetDarkPanelColor();
        }
        else
        {
            return GetLightThemeColor();
        }
    }
    public static SKColor GetThemedFallbackColor()
    {
        if (UseDarkMode)
        {
            return GetFallbackDarkColor();
        }
        return GetFallbackColor();
    }
    /// <summary>
    /// Uses literal colors, so SetDarkPanelColor and SetLightThemeColor do not affect it.
    /// </summary>
    public static SKColor GetThemedBackdropColor()
    {
        if (UseDarkMode)
        {
            return new SKColor(30, 30, 30);
        }
        else
            return SKColors.White;
    }
    /// <summary>
    /// Without current settings the canvas color is used, which ApplyDefaults sets to
    /// (228,250,255). With settings, the theme-specific background from those settings wins and the
    /// canvas color is ignored.
    /// </summary>
    public static SKColor GetThemedBackgroundColor()
    {
        if (AppSettings.Current() == null)
        {
            return GetCanvasColor();
        }
        if (UseDarkMode)
        {
            return AppSettings.Current().BackgroundColorDarkTheme;
        }
        else
        {
            return AppSettings.Current().BackgroundColor;
        }
    }
    /// <summary>
    /// Falls back to the disabled color, LightGray after ApplyDefaults, when no settings object
    /// exists.
    /// </summary>
    public static SKColor GetThemedGridColor()
    {
        if (AppSettings.Current() == null)
        {
            return GetDisabledColor();
        }
        if (UseDarkMode)
        {
            return AppSettings.Current().GridColorDarkTheme;
        }
        else
        {
            return AppSettings.Current().GridColor;
        }
    }
    /// <summary>
    /// Falls back to the light text color, white after ApplyDefaults, when no settings object
    /// exists.
    /// </summary>
    public static SKColor GetThemedTableColor()
    {
        if (AppSettings.Current() == null)
        {
            return GetLightTextColor();
        }
        if (UseDarkMode)
        {
            return AppSettings.Current().BuildTableColorDarkTheme;
        }
        else
        {
            return AppSettings.Current().BuildTableColor;
        }
    }
    public static SKColor GetOutlineColor()
    {
        return OutlineColorField;
    }
    public static void SetOutlineColor(SKColor a)
    {
        OutlineColorField = a;
    }
    #endregion colors

    public static SKBitmap? GetLogoBitmap()
    {
        return LogoBitmapField;
    }
    public static void SetLogoBitmap(SKBitmap? a)
    {
        LogoBitmapField = a;
    }
    public static SKBitmap? GetIconBitmap()
    {
        return IconBitmapField;
    }
    public static void SetIconBitmap(SKBitmap? a)
    {
        IconBitmapField = a;
    }
    public static SKColor GetHeaderFillColor()
    {
        return HeaderFillColorField;
    }
    public static void SetHeaderFillColor(SKColor a)
    {
        HeaderFillColorField = a;
    }
    public static SKColor GetBorderFillColor()
    {
        return BorderFillColorField;
    }
    public static void SetBorderFillColor(SKColor a)
    {
        BorderFillColorField = a;
    }
    public static SKColor GetAccentFillColor()
    {
        return AccentFillColorField;
    }
    public static void SetAccentFillColor(SKColor a)
    {
        AccentFillColorField = a;
    }
    public static bool GetFontLoaded()
    {
        return FontLoadedField;
    }
    public static void SetFontLoaded(bool a)
    {
        FontLoadedField = a;
    }
    private static SKFont? GetFont()
    {
        return FontField;
    }
    private static void SetFont(SKFont? a)
    {
        FontField = a;
    }

    /// <summary>
    /// The argument is only checked for null or empty; its text is not otherwise used. The checks
    /// run in order: already resolved, empty argument, no cached font, and no settings each return
    /// early. If there is no cached font, a 12-point font on the default typeface is built and
    /// returned without being stored, so later calls reach the same branch again. Cultures outside
    /// the five listed leave FontResolvedField false, so every call repeats these checks and
    /// returns the cached font.
    /// </summary>
    public static SKFont? ResolveFont(string a)
    {
        if (FontResolvedField == true)
        {
            return GetFont();
        }
        if (string.IsNullOrEmpty(a) == true)
        {
            return GetFont();
        }

        if ((GetFont() == null) == true)
        {
            return new SKFont(SKTypeface.Default, 12, 1.0f, 0);
        }

        if (AppSettings.Current() == null)
        {
            return GetFont();
        }

        var fc = AppSettings.Current().fculture;
        // The culture check runs only after the cached-font and settings checks, so both a stored
        // font and settings must exist for the typeface to change.
        if (fc == FCulture.ko_KR || fc == FCulture.zh_CN || fc == FCulture.ja_JP || fc == FCulture.ru_RU || fc == FCulture.zh_TW)
        {
            // Each of the five listed cultures overwrites this starting character with a sample
            // from its own script before the typeface lookup.
            char ch = 'A';
            if (fc == FCulture.ko_KR)
            {
                ch = '국';
            }
            else if (fc == FCulture.zh_CN)
            {
                ch = '许';
                FontSize = 12;
            }
            else if (fc == FCulture.zh_TW)
            {
                ch = '個';
                FontSize = 12;
            }
            else if (fc == FCulture.ja_JP)
            {
                // For ja_JP, for example, a JapaneseFontResolver is installed, FontSize becomes 11
                // and IsCjkFont becomes true; the SKFont built below still uses size 12.
                FontHandler = new JapaneseFontResolver();
                ch = 'あ';
                FontSize = 11;
            }
            else if (fc == FCulture.ru_RU)
            {
                ch = 'б';
            }

            // ru_RU and ko_KR get a matched typeface but leave IsCjkFont unchanged.
            if (!(fc == FCulture.ru_RU || fc == FCulture.ko_KR))
            {
                IsCjkFont = true;
            }

            // SKFontManager.Default.MatchCharacter looks for an installed typeface that can draw
            // the sample character; when it finds none, the previous font is kept.
            var tp = SKFontManager.Default.MatchCharacter(ch);
            if (tp != null)
            {
                // The old font is disposed before it is replaced, so an SKFont obtained earlier
                // from this class must not be used after a successful match.
                if (GetFont() != null)
                {
                    GetFont()!.Dispose();
                }
                SetFont(new SKFont(tp, 12, 1.0f, 0));
            }
            // Set even when no typeface matched, so a failed lookup is never retried.
            FontResolvedField = true;
        }
        return GetFont();
    }
    public static float GetBaseFontSize()
    {
        return BaseFontSizeField;
    }
    public static void SetBaseFontSize(float a)
    {
        BaseFontSizeField = a;
    }
    public static bool GetShowFooter()
    {
        return ShowFooterField;
    }
    public static void SetShowFooter(bool a)
    {
        ShowFooterField = a;
    }
    public static bool GetShowHeader()
    {
        return ShowHeaderField;
    }
    public static void SetShowHeader(bool a)
    {
        ShowHeaderField = a;
    }
    public static string GetLastPath()
    {
        return LastPathField;
    }
    public static void SetLastPath(string a)
    {
        LastPathField = a;
    }
    public static bool GetEnableLogging()
    {
        return EnableLoggingField;
    }
    public static void SetEnableLogging(bool a)
    {
        EnableLoggingField = a;
    }
    public static bool GetShowToolbar()
    {
        return ShowToolbarField;
    }
    public static void SetShowToolbar(bool a)
    {
        ShowToolbarField = a;
    }
    public static bool GetShowScale()
    {
        return ShowScaleField;
    }
    public static void SetShowScale(bool a)
    {
        ShowScaleField = a;
    }
    public static bool GetShowTooltip()
    {
        return ShowTooltipField;
    }
    public static void SetShowTooltip(bool a)
    {
        ShowTooltipField = a;
    }

    public static Action<string>? InfoCallback
    {
        get
        {
            return InfoCallbackField;
        }
        set
        {
            InfoCallbackField = value;
        }
    }
    public static Action<string>? ErrorCallback
    {
        get
        {
            return ErrorCallbackField;
        }
        set
        {
            ErrorCallbackField = value;
        }
    }
    public static Action? RefreshCallback
    {
        get
        {
            return RefreshCallbackField;
        }
        set
        {
            RefreshCallbackField = value;
        }
    }

    public static string GetUserLabel()
    {
        return UserLabelField;
    }
    public static void SetUserLabel(string a)
    {
        UserLabelField = a;
    }
    public static string GetMachineLabel()
    {
        return MachineLabelField;
    }
    public static void SetMachineLabel(string a)
    {
        MachineLabelField = a;
    }
    public static string GetProductName()
    {
        return ProductNameField;
    }
    public static void SetProductName(string a)
    {
        ProductNameField = a;
    }

    /// <summary>
    /// Every call appends to SupportedFormats, ConnectorTypes and DefaultLabels, so it is meant to
    /// run once, before BuildLabelLists reads the values it sets.
    /// </summary>
    public static void ApplyDefaults()
    {
        SetTitleLabel(ResourceStrings.GetString(1582502693));
        SetSubtitleLabel(ResourceStrings.GetString(1582502854));
        SetCloseLabel(ResourceStrings.GetString(1582502904));
        SetActionLabel(ResourceStrings.GetString(1582502804));
        SetSaveLabel(ResourceStrings.GetString(1582502904));
        SetMissingText(ResourceStrings.GetString(1582502794));
        SetDoneText(ResourceStrings.GetString(1582502846));
        SetRetryText(ResourceStrings.GetString(1582502828));
        SetBackLabel(ResourceStrings.GetString(1582502818));
        SetNextLabel(ResourceStrings.GetString(1582505032));
        // EmptyText is cleared on purpose, so GetEmptyText returns null after the defaults.
        SetEmptyText(null);
        SetSelectedColor(new SKColor(47, 153, 190));
        SetCanvasColor(new SKColor(228, 250, 255));
        SetLightTextColor(SKColors.White);
        SetDisabledColor(SKColors.LightGray);
        SetErrorColor(new SKColor(150, 75, 75));
        SetOkColor(new SKColor(75, 150, 75));
        SetInfoColor(new SKColor(75, 75, 150));
        SetAlertColor(SKColors.Red);
        SetHighlightColor(new SKColor(32, 250, 32));
        SetLinkColor(SKColors.Blue);
        SetWarnColor(SKColors.Orange);
        // The accent color becomes the accent fill in ApplyPanelColors and is then the base of
        // every generated bitmap in LoadBitmaps.
        SetAccentColor(new SKColor(47, 153, 190));
        SetSelectedColor(new SKColor(47, 153, 190));
        SetPanelColor(SKColors.LightSteelBlue);
        SetSelectionColor(SKColors.Yellow);
        // Also passed directly to the bitmap generators in LoadBitmaps, and copied to the header
        // fill by ApplyPanelColors.
        SetTableHeaderColor(new SKColor(0, 64, 128));
        SetTableBorderColor(SKColors.Orange);
        SetTableTextColor(SKColors.Red);
        SetToolbarColor(SKColors.OrangeRed);
        SetToolbarHoverColor(SKColors.Orange);
        SetToolbarTextColor(SKColors.IndianRed);
        SetToolbarBorderColor(SKColors.DarkRed);
        SetScrollbarColor(SKColors.Purple);
        SetToolbarPressedColor(SKColors.Fuchsia);
        OverlayOpacity = 0.1f;
        // Only the later of these two calls has an effect, so the outline color ends up red.
        SetOutlineColor(SKColors.White);
        SetOutlineColor(SKColors.Red);
        SolutionViewBarWidth = 16;
        SupportedFormats.Add(SliceFormat.Png8);
        SupportedFormats.Add(SliceFormat.Png24);
        SupportedFormats.Add(SliceFormat.Png32);
        SupportedFormats.Add(SliceFormat.Slc);
        SupportedFormats.Add(SliceFormat.Svg);
        SupportedFormats.Add(SliceFormat.CLI);
        SupportedFormats.Add(SliceFormat.GCode_SLA);
        SupportedFormats.Add(SliceFormat.Bmp1);
        SupportedFormats.Add(SliceFormat.Bmp1_Reversed);
        SupportedFormats.Add(SliceFormat.Tiff1);
        SupportedFormats.Add(SliceFormat.Tiff1_Reversed);
        SupportedFormats.Add(SliceFormat.Tiff8);
        SupportedFormats.Add(SliceFormat.Tiff8_Reversed);
        // HTTP_Post is the only connector type registered here.
        ConnectorTypes.Add(FDeviceConnectorType.HTTP_Post);
        DefaultLabels.Add(new ExportFileName(ResourceStrings.GetString(1582500348), ResourceStrings.GetString(1582504997)));
        // The family name comes from the resource table; ResolveFont may replace and dispose this
        // font later for the cultures it handles.
        SetFont(new SKFont(SKTypeface.FromFamilyName(ResourceStrings.GetString(1582505178)), 12, 1.0f, 0));
        SetBaseFontSize(12);
        SetSliderColor(SKColors.SkyBlue);
        SetSliderThumbColor(SKColors.Red);
        SetSliderFillColor(SKColors.Orange);
        SetProgressColor(SKColors.LawnGreen);
        SetGridLineColor(SKColors.Gray);
        SetShadowColor(new SKColor(200, 200, 200));
        SetTickColor(new SKColor(0, 0, 0));
        SetAxisColor(new SKColor(230, 230, 230));
        SetCursorColor(new SKColor(180, 180, 180));
        SetLabelColor(new SKColor(225, 225, 225));
        SetLineWidth(3);
    }

    /// <summary>
    /// Call this after ApplyDefaults (or the matching setters): it reads the action and retry
    /// labels, the table and accent colors, and the title.
    /// </summary>
    public static void BuildLabelLists()
    {
        // When the action label is present, it is stored under two different resource keys, giving
        // two pairs with the same value.
        if (!string.IsNullOrEmpty(GetActionLabel()))
        {
            DisplayPairs.Add(new KeyValuePair<string, string>(ResourceStrings.GetString(1582505166), GetActionLabel()!));
            DisplayPairs.Add(new KeyValuePair<string, string>(ResourceStrings.GetString(1582502804), GetActionLabel()!));
        }
        // The panel colors are copied before the bitmaps load because generated bitmaps use the
        // accent fill. Reversing the order would draw them with the default all-zero color.
        ApplyPanelColors();
        LoadBitmaps();
        // The retry text is used as both parts of the label and may be null if it was never set.
        ExtraLabels.Add(new ExportFileName(GetRetryText(), GetRetryText()));
        if (GetWhiteLabel() == default)
        {
            ExtraLabels.Add(new ExportFileName(ResourceStrings.GetString(1582505215), ResourceStrings.GetString(1582505200)));
            ExtraLabels.Add(new ExportFileName(ResourceStrings.GetString(1582505105), ResourceStrings.GetString(1582505093)));
        }
        // Replaces the profiler's renderer every time this runs.
        Profiler.Renderer = new PreviewRenderer(300, SKColors.Gray, 1f, 12f);
    }

    /// <summary>
    /// Each bitmap is first loaded through AppHost.Instance().LoadBitmap. Any that come back null
    /// are generated from the accent fill, that fill shifted by 40, and the table header color.
    /// </summary>
    private static void LoadBitmaps()
    {
        SetLogoBitmap(AppHost.Instance().LoadBitmap(ResourceStrings.GetString(1582505121)));
        SetIconBitmap(AppHost.Instance().LoadBitmap(ResourceStrings.GetString(1582505306)));
        BigDPILogoOriginal = AppHost.Instance().LoadBitmap(ResourceStrings.GetString(1582501412));
        BannerBitmap = AppHost.Instance().LoadBitmap(ResourceStrings.GetString(1582505294));
        WatermarkBitmap = AppHost.Instance().LoadBitmap(ResourceStrings.GetString(1582505341));
        // A missing subtitle is replaced by the title's initials before the badges are drawn,
        // because the badges render the subtitle.
        if (GetSubtitleLabel() == null)
        {
            SetSubtitleLabel(StringUtils.GetInitials(GetTitleLabel()));
        }
        // The logo and banner become badges drawn with the subtitle; the large logo and icon
        // become gradient labels drawn with the full title.
        if (GetLogoBitmap() == null)
        {
            SetLogoBitmap(BitmapHelpers.CreateBadgeBitmap(GetAccentFillColor(), BitmapHelpers.OffsetColorBy(GetAccentFillColor(), 40), GetTableHeaderColor(), GetSubtitleLabel(), 128));
        }
        if (BannerBitmap == null)
        {
            BannerBitmap = BitmapHelpers.CreateBadgeBitmap(GetAccentFillColor(), BitmapHelpers.OffsetColorBy(GetAccentFillColor(), 40), GetTableHeaderColor(), GetSubtitleLabel(), 50);
        }
        if (BigDPILogoOriginal == null)
        {
            BigDPILogoOriginal = BitmapHelpers.CreateGradientLabelBitmap(GetAccentFillColor(), BitmapHelpers.OffsetColorBy(GetAccentFillColor(), 40), GetTableHeaderColor(), GetTitleLabel(), 700, 473);
        }
        if (GetIconBitmap() == null)
        {
            SetIconBitmap(BitmapHelpers.CreateGradientLabelBitmap(GetAccentFillColor(), BitmapHelpers.OffsetColorBy(GetAccentFillColor(), 40), GetTableHeaderColor(), GetTitleLabel(), 131, 259));
        }
    }

    /// <summary>
    /// The focus color is the selected color, (47,153,190) after ApplyDefaults.
    /// </summary>
    public static SKColor GetFocusColor()
    {
        return GetSelectedColor();
    }
    public static SKColor GetThemedMutedColor()
    {
        if (UseDarkMode)
        {
            return GetDarkMutedColor();
        }
        return GetMutedColor();
    }
    /// <summary>
    /// The shade is the muted color shifted by 40 in dark mode and by 20 in light mode.
    /// </summary>
    public static SKColor GetThemedShadeColor()
    {
        if (UseDarkMode)
        {
            return BitmapHelpers.OffsetColorBy(GetDarkMutedColor(), 40);
        }
        return BitmapHelpers.OffsetColorBy(GetMutedColor(), 20);
    }
    /// <summary>
    /// Thumb uses the thumb color, Track and Default share the slider color, Fill uses the fill
    /// color, and Progress uses the progress color. Any other kind gets the grid line color; after
    /// ApplyDefaults, for example, Thumb is red and Track is SkyBlue.
    /// </summary>
    public static SKColor GetColorForKind(ItemKind a)
    {
        if (a == ItemKind.Thumb)
        {
            return GetSliderThumbColor();
        }
        if (a == ItemKind.Track)
        {
            return GetSliderColor();
        }
        if (a == ItemKind.Default)
        {
            return GetSliderColor();
        }
        if (a == ItemKind.Fill)
        {
            return GetSliderFillColor();
        }
        if (a == ItemKind.Progress)
        {
            return GetProgressColor();
        }
        return GetGridLineColor();
    }
    /// <summary>
    /// This is a one-time copy: later changes to the table or accent colors reach the fill colors
    /// only if this runs again.
    /// </summary>
    public static void ApplyPanelColors()
    {
        SetHeaderFillColor(GetTableHeaderColor());
        SetBorderFillColor(GetTableBorderColor());
        SetAccentFillColor(GetAccentColor());
    }
    /// <summary>
    /// White is used when BitmapHelpers.AreColorsDistinct judges it distinct from the focus color;
    /// otherwise black is returned.
    /// </summary>
    public static SKColor GetContrastTextColor()
    {
        if (BitmapHelpers.AreColorsDistinct(SKColors.White, GetFocusColor()))
        {
            return SKColors.White;
        }
        return SKColors.Black;
    }
    /// <summary>
    /// A null or empty user label falls back to ResourceStrings2.GetDefaultName().
    /// </summary>
    public static string GetUserLabelOrDefault()
    {
        if (string.IsNullOrEmpty(GetUserLabel()))
        {
            return ResourceStrings2.GetDefaultName();
        }
        return GetUserLabel();
    }
    /// <summary>
    /// A null or empty machine label falls back to the same default name with a resource-table
    /// suffix appended.
    /// </summary>
    public static string GetMachineLabelOrDefault()
    {
        if (string.IsNullOrEmpty(GetMachineLabel()))
        {
            return ResourceStrings2.GetDefaultName() + ResourceStrings.GetString(1582505324);
        }
        return GetMachineLabel();
    }
}
