/// <summary>
/// Guards the configuration panel: while the settings are locked (a job or another window holds
/// them) the panel does not open and the user is told why.
/// </summary>
internal static class AccessGuard
{
    /// <summary>Set while something must keep the settings from being changed.</summary>
    public static bool SettingsLocked { get; set; }

    /// <summary>True when the configuration panel may open; otherwise shows a warning.</summary>
    public static bool CanOpenSettings()
    {
        if (!SettingsLocked)
            return true;
        AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.ConfigurationText());
        return false;
    }
}
