/// <summary>
/// Page of the configuration dialog a setting is shown on (ConfigurationPanelCommand builds one
/// StyleGroup per page; setting attributes name the page of their property). Pages that the
/// attributes and the dialog call by two names share one value.
/// </summary>
internal enum SettingPage
{
    General = 0,
    Interaction = 1,
    Viewport = Interaction,
    Visualization = 2,
    Appearance = Visualization,
    OptionsImport = 3,
    Import = OptionsImport,
    ImportOptions = OptionsImport,
    OptionsExport = 4,
    AdvancedUserMode = OptionsExport,
    Supporting = 5,
    Slicing = 6,
    Graphics = 7,
    Backup = 8,
    SettingsBackup = Backup
}
