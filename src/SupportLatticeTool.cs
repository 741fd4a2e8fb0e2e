/*
 * Provides the supports command that builds a lattice support under points the user picks.
 * Activating the command installs a batch pick tool and opens a panel for the lattice settings.
 * Confirming the pick calls CreateSupportLattice, and ending the tool calls EndSupportMode to hide
 * the command.
 */
using System;
using System.Text;


[ImageAttribute(SettingsPage.Supports, "The lattice support is handy when you want to create a strong but thin support structure for " +
    "large objects. Select multiple points and press enter to create the geometry. The lattice support " +
    "has some special options that need a bit more explanation.\r\n\r\nAll sizes of the lattice can be edited." +
    "\r\nThe gridsize regulates the distance between joints.\r\nThe diagonals checkbox determines if shores are " +
    "added in XY,X and Y direction or only in X and Y.\r\nThe alternating checkbox determines if shores in X and" +
    " Y direction are alternating. This saves you a lot of material.\r\nIntersection checking and removal can be" +
    " activated if you would like an intersectioncheck to run after generation of the geometry.", 0)]
internal sealed partial class SupportLatticeTool : CommandBase
{
    public SupportLatticeTool() : base(ResourceStrings.GetString(1582378528))
    {
        SetLabel(ResourceStrings.GetString(1582540455));
        SetTooltip(ResourceStrings.GetString(1582540455));
        SetIsDirty(true);
        SetItemType(typeof(LatticeSupportGenerator));
        SetCategory(ResourceStrings2.SupportsCategory());
    }

    public override string Code()
    {
        return ResourceStrings2.LatticeSupportName();
    }

    public override string Description()
    {
        return ResourceStrings2.LatticeSupportName();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The command is enabled, shown and given its settings panel only when SetTool accepts the
        // batch tool.
        if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.LatticeSupportName(), new Action(CreateSupportLattice), new Action(EndSupportMode), true, 0, false), false))
        { 
            IsEnabled(true);
            IsVisible(true);
            // The panel is attached to a scene node looked up by name and edits the lattice
            // setting of the current support profile.
            ISceneNode marchLayer = AppHost.SceneRoot.FindNode(ResourceStrings.GetString(1582550688), true);

            AttachedSettingsEditor newGeo = new AttachedSettingsEditor(marchLayer, true, AppSettings.GetSupportProfile().SupportLatticeSetting, false);

            AppHost.GetPanelHost().ShowPanel(newGeo, marchLayer, true);
        }
    }

    /// <summary>
    /// Confirming the pick builds one lattice under the points picked on the first picked model,
    /// as one undoable command.
    /// </summary>
    public void CreateSupportLattice()
    {
        List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
        if (picks.Count == 0)
        {
            return;
        }
        // All picks come from one model, so the first pick's owner is the model the lattice is
        // built for.
        RenderContext model = picks[0].Owner;
        // Start and end lists are built in pick order, so index i in both describes the same pick;
        // attached lattice settings win, and the profile's lattice setting is used when none are
        // attached.
        SupportLatticeBuilder lattice = new SupportLatticeBuilder(ResourceStrings2.LatticeSupportName(), picks.Select(p => p.StartKind).ToList(),
            picks.Select(p => p.EndKind).ToList(), model, AppSettings.GetAttachedSettings<FCore.objects.FSupportLatticeSettings>() ?? AppSettings.GetSupportProfile().SupportLatticeSetting);
        AppSettings.UndoHistory.AddStep(new ModelCommand(model, lattice), false);
    }

    public void EndSupportMode()
    {
        IsVisible(false);
    }
}
