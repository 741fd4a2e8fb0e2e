// Stand-in for LocalizedStrings accessors the configuration panel names and none of the partial files
// holds (see stubs/LocalizedStringsAccessors.cs): each answers with its own name.
internal sealed partial class LocalizedStrings
{
    public static string BackupText() => nameof(BackupText);
    public static string ColorsText() => nameof(ColorsText);
    public static string ConfigurationText() => nameof(ConfigurationText);
    public static string ResourceText050() => nameof(ResourceText050);
    public static string ResourceText071() => nameof(ResourceText071);
    public static string ResourceText155() => nameof(ResourceText155);
    public static string VisualizationText() => nameof(VisualizationText);
}

internal sealed partial class LocalizedStrings
{
    public static string CommandsText() => nameof(CommandsText);
    public static string ToolbarsText() => nameof(ToolbarsText);
}
