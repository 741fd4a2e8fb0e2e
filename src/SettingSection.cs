/*
 * Sections of application settings, covering interface, input, file formats, graphics, logging,
 * slicing, supports, platform checks, units, clipping and backup. Values are implicit, so
 * inserting a member renumbers every later one.
 */
#nullable enable
internal enum SettingSection
{
    InterfaceLanguage,    Layout,    Toolbar,    StartUp,    ObjectManipulator,    RightClickMenu,    LastCommand,    Performance,    Mouse3D,    SliceTrackBar,    ImportOptions,    ExportOptions,    Stl,    Slc,    Svg,    Ply,    Graphics,    Logging,    BuildPlatform,    Creases,    Colors,    PartColor,    CPUSlicing,    GPUSlicing,    MaterialiseMagicsThinSupports,    Supporting,    SliceSetup,    Cups,    Islands,    Overhang,    PlatformWarnings,    Units,    SliceClipping,    Intersections,    CurveClipping,    SettingsBackup,    ShallowParts,    Tooltips,    Cli,    LargeCrossSection,    Printability
}
