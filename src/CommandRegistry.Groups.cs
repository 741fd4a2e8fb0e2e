using System.Collections.Generic;

/// <summary>The toolbar groups under the names the settings code uses for them.</summary>
internal static partial class CommandRegistry
{
    public static ToolbarSettings FileCommands => FileToolbar;

    public static ToolbarSettings EditCommands => EditToolbar;

    public static ToolbarSettings ViewCommands => ViewToolbar;

    /// <summary>The position (arrange) group.</summary>
    public static ToolbarSettings ArrangeCommands => PositionToolbar;

    /// <summary>The mesh (model) group.</summary>
    public static ToolbarSettings ModelCommands => MeshToolbar;

    public static ToolbarSettings SupportCommands => SupportToolbar;

    /// <summary>The slicing (job) group.</summary>
    public static ToolbarSettings SliceCommands => JobToolbar;

    public static ToolbarSettings ExportCommands => ExportToolbar;
}

/// <summary>The commands of a toolbar group.</summary>
internal static class ToolbarSettingsCommands
{
    public static List<CommandBase> GetCommands(this ToolbarSettings group) => group.GetItems();
}
