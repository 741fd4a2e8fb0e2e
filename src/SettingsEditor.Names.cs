/// <summary>
/// SettingsEditor under the names the file workflow calls it by (bnu.abbw, AppHost.ajqa().abbx).
/// </summary>
internal sealed partial class SettingsEditor
{
    /// <summary>Shows the settings dialog for one owner/section and returns whether it was accepted (ShowEditor).</summary>
    public static bool abbw(SettingOwner settingOwner, SettingSection settingSection, FCore.pelleria.FSubSettings settings)
    {
        return ShowEditor(settingOwner, settingSection, settings);
    }

    /// <summary>The chosen settings of the editor ShowEditor last opened (ApplySettings).</summary>
    public FCore.pelleria.FSubSettings abbx() => ApplySettings();
}
