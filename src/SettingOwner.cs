/// <summary>
/// Page of the configuration dialog a setting belongs to, as the SettingSection-based settings
/// (setting attributes, SettingsPage2, SettingsEditor) name it. The dialog lays its pages out by
/// position names (Top, Regular, ...); the attributes use the page names. Names of one page share
/// one value, so an attribute's owner equals the page it is shown on.
/// </summary>
internal enum SettingOwner
{
    General = 0,
    Top = General,
    Viewport = 1,
    Regular = Viewport,
    Appearance = 2,
    LeftMiddle = Appearance,
    Import = 3,
    RightTop = Import,
    ImportOptions = Import,
    Application = Import,
    Export = 4,
    Bottom = Export,
    Supporting = 5,
    Left = Supporting,
    Slicing = 6,
    Right = Slicing,
    Graphics = 7,
    Middle = Graphics,
    SettingsBackup = 8,
    BottomRight = SettingsBackup
}
