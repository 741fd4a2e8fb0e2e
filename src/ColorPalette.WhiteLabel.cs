using FCore;
using FCore.pelleria;

/// <summary>
/// The white label part of the palette: the label itself (kept by ThemeConfig), the slice formats
/// the label offers (filled by MachineProfiles.ApplyProfile) and the label's start and exit hooks.
/// </summary>
internal sealed partial class ColorPalette
{
    /// <summary>The slice formats the current label offers; all formats until a label narrows them.</summary>
    public static List<SliceFormat> availableSliceFormats = System.Enum.GetValues(typeof(SliceFormat)).Cast<SliceFormat>().ToList();

    /// <summary>Run with the licence controller when the start has finished (AppStartup.Shutdown/Start3).</summary>
    public static System.Action<AppController> atmr;

    /// <summary>Run with the licence controller when the program exits (AppStartup.Exit).</summary>
    public static System.Action<AppController> atms;

    public static WhiteLabel GetWhiteLabel() => ThemeConfig.GetWhiteLabel();

    public static void SetWhiteLabel(WhiteLabel label) => ThemeConfig.SetWhiteLabel(label);

    /// <summary>The current white label (the name its callers use).</summary>
    public static WhiteLabel GetDownloadFolder() => ThemeConfig.GetWhiteLabel();

    /// <summary>The name of the current label, used in folder names and as the "auto" caption.</summary>
    public static string uvg() => ThemeConfig.GetWhiteLabel().ToString();
}
