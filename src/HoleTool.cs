/// <summary>
/// Once you hollowed your object you might want to add holes to let resin escape during printing. 
/// This is done with the add boolean hole tool. This tool difference from the normal hole in the fact that it creates a direct operation on your mesh. 
/// </summary>
[Image(SettingsPage.Mesh, "\r\nOnce you hollowed your object you might want to add holes to let resin escape during printing. \r\nThis is done with the add boolean hole tool. This tool difference from the normal hole in the fact that it creates a direct operation on your mesh. \r\n", 0)]
internal sealed partial class HoleTool : CommandBase
{
    public HoleTool() : base(ResourceStrings.GetString(1582521988))
    {
        SetLabel(ResourceStrings.GetString(1582540175));
        SetTooltip(ResourceStrings.GetString(1582540210));
        SetItemType(typeof(GradientPreset));
        SetCategory(ResourceStrings2.GenerateDrainageHolesCategory());
    }

    public override string Code() => ResourceStrings2.GenerateDrainageHoles();

    public override string Description() => ResourceStrings2.GenerateDrainageHolesSuccess();

    protected override void OnChanged(System.EventArgs a)
    {
        base.OnChanged(a);

        // ClearHoleMode is passed here as a callback and reverses the IsVisible(true) set below.
        CallbackItem drainageHoleInput = new CallbackItem(ResourceStrings2.GenerateDrainageHolesTitle(), update, ClearHoleMode, true);
        drainageHoleInput.SetSelectionHandler(DrainageHoleTool.OnPlacement);
        bool result = AppSettings.SetTool(drainageHoleInput, false);
        // Only when SetTool accepts the tool is the command marked running and the settings editor
        // opened; otherwise nothing else changes.
        if (result)
        {
            IsEnabled(true);
            IsVisible(true);
            ISceneNode node = AppHost.SceneRoot.FindNode(ResourceStrings.GetString(1582550688), true);

            // The editor is bound to the drainage hole settings of the current support profile.
            var editor = new AttachedSettingsEditor(node, true, AppSettings.GetSupportProfile().DrainageHoleSettings, false);
            AppHost.GetPanelHost().ShowPanel(editor, node, true);
        }
    }

    /// <summary>
    /// Resets only visibility, undoing IsVisible(true) from OnChanged.
    /// </summary>
    public void ClearHoleMode()
    {
        IsVisible(false);
    }
}
