/// <summary>The registry names the mesh and view panels use.</summary>
internal static partial class CommandRegistry
{
    /// <summary>The view's active mode as the settings panels drive it (apply button, confirm flag).</summary>
    public static readonly ActiveModeControl Current = new ActiveModeControl();

    /// <summary>The same, as the repair panel names it.</summary>
    public static ActiveModeControl ActiveTool => Current;

    /// <summary>Owner of the open-edge repair panel (PathRoutingView, opened as RepairActionView).</summary>
    public static MeshRepairTool RepairOpenEdges => MeshCommand2;

    /// <summary>Owner of the generic property-container panel (DataBoundControl): the configuration panel.</summary>
    public static ConfigurationPanelCommand DefaultCommand => ConfigurationPanelCommand;
}

/// <summary>
/// The active mode of the view (AppSettings.ActiveMode) as the settings panels use it: after
/// opening a hidden selection mode they let it be confirmed, and their apply button confirms it,
/// which runs the mode's start action (the panel's work on the picked models).
/// </summary>
internal sealed class ActiveModeControl
{
    private static ModeBase Mode => AppSettings.ActiveMode;

    /// <summary>Lets the active mode be confirmed (the flag CanConfirm reads).</summary>
    public void SetEditing(bool value) => Mode.SetLocked(value);

    public void SetApplyVisible(bool value) => Mode.SetLocked(value);

    public void SetShowAllProfiles(bool value) => Mode.SetLocked(value);

    /// <summary>
    /// Confirms the active mode (ModeBase.Confirm: its start action, then the end keeping its result).
    /// Nothing happens without a mode of a tool or when the mode may not be confirmed.
    /// </summary>
    public void Confirm()
    {
        if (!AppSettings.HasCustomTool())
        {
            return;
        }
        ModeBase mode = Mode;
        if (!mode.CanConfirm())
        {
            return;
        }
        mode.Confirm();
    }

    public void Apply() => Confirm();

    /// <summary>Asks the views to redraw the mode's state (after a pick changed it).</summary>
    public void Refresh() => EventBus.Instance().Register<RefreshEvent>(new RefreshEvent());
}
