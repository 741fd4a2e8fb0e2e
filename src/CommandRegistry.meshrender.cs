/// <summary>The registry names the mesh and view panels use.</summary>
internal static partial class CommandRegistry
{
    /// <summary>The active mode (tool) of the view; the panels confirm it from their apply button.</summary>
    public static ModeBase Current => AppSettings.ActiveMode;

    /// <summary>The same active mode, as the repair panel names it.</summary>
    public static ModeBase ActiveTool => Current;

    /// <summary>Owner of the open-edge repair panel (PathRoutingView, opened as RepairActionView).</summary>
    public static MeshRepairTool RepairOpenEdges => MeshCommand2;

    /// <summary>Owner of the generic property-container panel (DataBoundControl): the configuration panel.</summary>
    public static ConfigurationPanelCommand DefaultCommand => ConfigurationPanelCommand;
}
