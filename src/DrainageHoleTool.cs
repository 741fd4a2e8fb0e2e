/*
 * Defines a command for placing drainage holes. When it changes, it registers a callback item that
 * handles document loading, placement selection and resetting, and asks the app to show the tool
 * dialog for it. If the dialog is shown, the command enables and shows itself and opens an
 * attached settings editor, bound to the support profile's drainage hole settings, for a scene
 * node it looks up. ResetHoleMode, passed as the reset callback, hides the command again.
 */
using System;

[ImageAttribute(SettingsPage.Mesh, "\r\nOnce you hollowed your object you might want to add holes to let resin escape during printing. \r\nThis is done with the add hole tool. Once you select the tool you enter 'add hole mode'. \r\nClick the location where you want to place a hole to add a hole. A dialog appears asking you for inner and outer diameter. \r\nOnce you generate the hole a 'cylinder' will appear. During slicing this is where holes are added in your slices.\r\nYou can still drag and scale your hole after generating it. To do that just select it and use the object manipulator. All holes are added in the part tree as well under 'Drainage holes'.\r\n", 0)]
sealed partial class DrainageHoleTool : CommandBase
{
    public DrainageHoleTool() : base(ResourceStrings.GetString(1582522013))
    {
        SetLabel(ResourceStrings.GetString(1582540257));
        SetTooltip(ResourceStrings.GetString(1582540410));
        SetItemType(typeof(DrainageSettingsPanel));
        SetDescription(ResourceStrings2.GetDrainageHoleDescription());
    }

    public override String Code()
    {
        return ResourceStrings2.GetDrainageHoleTitle();
    }

    public override String Description()
    {
        return ResourceStrings2.GetDrainageHoleTooltip();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // The reset action given here is ResetHoleMode, which undoes the IsVisible(true) set
        // below.
        CallbackItem dl = new CallbackItem(ResourceStrings2.GetDrainageHoleTitle(), new Action<DocumentLoadedArgs>(OnDocumentLoaded), new Action(ResetHoleMode), true);
        dl.SetSelectionHandler(new Action<StlPlacement>(OnPlacement));

        if (AppSettings.ShowToolDialog(dl, false))
        {
            IsEnabled(true);
            IsVisible(true);

            ISceneNode node = AppHost.SceneRoot.FindNode(ResourceStrings.GetString(1582550688), true);
            // The editor works on the DrainageHoleSettings object taken from the current support
            // profile.
            AttachedSettingsEditor editor = new AttachedSettingsEditor(node, true, AppSettings.GetSupportProfile().DrainageHoleSettings, false);
            AppHost.GetPanelHost().ShowPanel(editor, node, true);
        }
    }

    public void ResetHoleMode()
    {
        IsVisible(false);
    }
}
