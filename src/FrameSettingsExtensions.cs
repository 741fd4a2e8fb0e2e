using System.Collections.Generic;

/// <summary>Row and page filling under the forms the settings pages use.</summary>
internal static class FrameSettingsExtensions
{
    /// <summary>Adds one row holding the given cells.</summary>
    public static void ApplyValues(this IFrameSettings frame, params object[] cells) => frame.ApplyValues(cells);

    /// <summary>Puts the controls on the command's page.</summary>
    public static void AddControls(this IToolItem page, List<IPersistable> controls) => page.AddItems(controls);

    public static void AddControls(this IToolItem page, IPersistable control) => page.AddItems(new IPersistable[] { control });
}
