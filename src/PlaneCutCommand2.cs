/*
 * Defines a mesh command that, when changed, installs a locked placement tool and, if AppSettings
 * accepts it, turns the command active and visible. When AppHost.ajpy().peh<PlaneCutPanel>()
 * returns true, it creates a scene node and a PlaneCutPanel for that node. The panel's Activate
 * becomes the tool's start action, and the panel and node are added as an entry. OnPlaneConfirmed,
 * given to the tool as its callback, hides the command again.
 */
using System;

[ImageAttribute(SettingsPage.Mesh,
@"
The plane cut command allows you to cut a mesh over a plane of choice. Click a part to place the cutting plane in the part.
You can use the buttons to preset the clipping plane in a certain direction. Additionally you can use the manipulator shown in the cutting plane to drag and move the plane.
 Additionally you can can choose to close the planar holes that are created.
")]
internal class PlaneCutCommand2 : CommandBase
{
    public PlaneCutCommand2() : base(ResourceStrings.GetString(1582522352))
    {
        SetLabel(ResourceStrings.GetString(1582533869));
        SetTooltip(ResourceStrings.GetString(1582438372));
        SetItemType(typeof(CircleSample));
        SetCategory(ResourceStrings2.lcd());
    }
    public override string Code()
    {
        return ResourceStrings2.mhw();
    }
    public override string Description()
    {
        return ResourceStrings2.mhx();
    }
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        PlacementTool f = new PlacementTool(ResourceStrings2.mqa(), OnPlaneConfirmed);
        f.SetLocked(true);
        if (AppSettings.SetTool(f, false))
        {
            SetActive(true);
            IsVisible(true);
            if (AppHost.ajpy().peh<PlaneCutPanel>())
            {
                ISceneNode t = AppHost.Locator.CreateNode(ResourceStrings.GetString(1582533869), false);

                var cutter = new PlaneCutPanel(t);
                f.SetStartAction(cutter.Activate);
                AddEntry(cutter, t);
            }
        }
    }
    public void OnPlaneConfirmed()
    {
        IsVisible(false);
    }
}
