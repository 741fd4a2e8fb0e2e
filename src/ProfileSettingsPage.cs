/*
 * Defines a command that, once the tool switch is accepted, opens an editor panel for
 * SprueSingleSettings, attached to a scene node found by name.
 */
using System;

internal sealed partial class ProfileSettingsPage : CommandBase
{
    public ProfileSettingsPage() : base(ResourceStrings.GetString(1582378019))
    {
        SetLabel(ResourceStrings.GetString(1582533367));
        SetTooltip(ResourceStrings.GetString(1582533367));
        SetIsDirty(true);
        SetItemType(typeof(WedgeIcon));
        SetCategory(ResourceStrings2.GetCategory());
    }
    
    public override string Code() => ResourceStrings2.GetCommandCode();
    
    public override string Description() => ResourceStrings2.GetCommandCode();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // If SetTool refuses the tool, the method returns and no panel opens. ClearBusy is handed
        // over as the tool's callback and hides the command again.
        if (!AppSettings.SetTool(
                new CallbackItem(ResourceStrings2.GetToolName(), OnDocumentLoaded,
                    ClearBusy, true),
                false))
            return;
        
        IsEnabled(true);
        IsVisible(true);
        var tt = AppHost.SceneRoot.FindNode(
        ResourceStrings.GetString(1582550688),
            true);
        ISceneNode dlg = tt;
        var ss = new AttachedSettingsEditor(dlg, true, AppSettings.GetSettings().SprueSingleSettings, false);
        AppHost.GetPanelHost().ShowPanel(ss, dlg, true);
    }
    
    public void ClearBusy()
    {
        IsVisible(false);
    }
}
