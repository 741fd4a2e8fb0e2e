/*
 * Tool command for internal tree supports. Activating it installs a pick tool: one callback builds
 * the tree, one hides the command, and the selection handler draws a live preview. CreateSupports
 * turns the picked points into one undoable tree. DrawSupportLines sketches the layout from the
 * mouse position plus the scene's support points.
 */
using System;
using System.Linq;

[Image(SettingsPage.Supports, "The internal tree support is very handy for rings that are oriented vertically. " +
    "With this support you can create start shaped supports inside a ring.", 0)]
internal sealed partial class InternalTreeSupport : CommandBase3
{
    public InternalTreeSupport() : base(ResourceStrings.GetString(1582378813))
    {
        SetLabel(ResourceStrings.GetString(1582540416));
        SetTooltip(ResourceStrings.GetString(1582540416));
        SetItemType(typeof(IconResources));
        SetIsDirty(true);
        SetCategory(ResourceStrings2.SupportsCategory());
    }

    public override string Code()
    {
        return ResourceStrings2.InnerTreeSupport();
    }

    public override string Description()
    {
        return ResourceStrings2.InnerTreeSupport();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        BatchSpawner at = new BatchSpawner(ResourceStrings2.InnerTreeSupport(), () =>
        {
            CreateSupports();
        }, () =>
        {
            DisablePreview();
        }, true, 0, false);
        at.SetSelectionHandler(new Action<StlPlacement>(DrawSupportLines));
        // The command shows itself and opens the internal-tree settings panel for the scene node
        // only when the tool is accepted.
        if (AppSettings.SetTool(at, false))
        {
            IsEnabled(true);
            IsVisible(true);

            ISceneNode newNode = AppHost.SceneRoot.FindNode(ResourceStrings.GetString(1582550688), true);
            AttachedSettingsEditor snc = new AttachedSettingsEditor(newNode, true, AppSettings.GetSupportProfile().SupportInternalTreeSetting, false);
            AppHost.GetPanelHost().ShowPanel(snc, newNode, true);
        }
    }

    /// <summary>
    /// Confirming the pick builds one internal tree on the first picked model: the lowest picked
    /// point is its base, the others its tips (at least two points), as one undoable command.
    /// </summary>
    public void CreateSupports()
    {
        List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
        // Fewer than two points cannot give both a base and a tip, so nothing is built.
        if (picks.Count < 2)
        {
            return;
        }
        RenderContext model = picks[0].Owner;
        // OrderBy is stable, so among points tied for the lowest Z the first picked becomes the
        // base.
        ItemModel basePoint = picks.OrderBy(p => p.StartKind.Z).First();
        // Comparing by reference keeps a tip that sits at the same coordinates as the base.
        List<ItemModel> tips = picks.Where(p => !ReferenceEquals(p, basePoint)).ToList();
        // Settings attached to the selection win; the support profile's defaults are used when
        // none are attached.
        SupportInternalTree tree = new SupportInternalTree(model, AppSettings.GetAttachedSettings<FCore.objects.FSupportInternalTreeSettings>() ?? AppSettings.GetSupportProfile().SupportInternalTreeSetting);
        tree.BuildTipBeams(basePoint.StartKind, basePoint.EndKind, tips.Select(p => p.StartKind).ToList(), tips.Select(p => p.EndKind).ToList());
        // Adding the tree through UndoHistory lets it be undone as one step.
        AppSettings.UndoHistory.AddStep(new ModelCommand(model, tree), false);
    }

    public void DrawSupportLines(StlPlacement mp)
    {
        if (!AppSettings.GetSettings().LiveSupportHelp)
            return;

        if (AppHost.GetController().Scene.SupportPoints.Count() == 0)
            return;

        // The mouse point goes first so the preview includes where the next pick would land.
        System.Collections.Generic.List<Vector3> Allnodes = new System.Collections.Generic.List<Vector3>() { mp.position }; //Init with the point where the mouse hits
        // Every support point in the scene is used, not only those of one model.
        Allnodes.AddRange(((IEnumerable<ItemModel>)AppHost.GetController().Scene.SupportPoints.Items).Select(x => x.StartKind).ToList());

        var (min, max, nodes) = SupportInternalTree.ComputeTipLayout(Allnodes);

        for (int i = 0; i < nodes.Count; i++)
        {
            AppHost.GetController().Scene.DrawLine(max, nodes[i], AppSettings.GetSettings().NodeLineColor, 2f);
        }
        // Besides the lines from max to each node, one more line joins max to min, all at width 2
        // in the configured node colour.
        AppHost.GetController().Scene.DrawLine(max, min, AppSettings.GetSettings().NodeLineColor, 2f);
    }

    public void DisablePreview()
    {
        IsVisible(false);
    }
}
