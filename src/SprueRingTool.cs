/*
 * Defines the sprue ring command. Its constructor sets the label, tooltip, item type and category.
 * OnChanged installs a BatchSpawner tool whose callbacks are Activate and Deactivate. When the
 * tool is accepted, it also opens an editor for the sprue ring settings, and Activate later builds
 * a ring from the picked points.
 */
#region

using System;

#endregion

sealed partial class SprueRingTool : CommandBase {
    public SprueRingTool() : base(ResourceStrings.GetString(1582378042)) {
        SetLabel(ResourceStrings.GetString(1582533319));
        SetTooltip(ResourceStrings.GetString(1582533319));
        SetIsDirty(true);
        SetItemType(typeof(SprueRingItem));
        SetCategory(ResourceStrings2.GetToolCategory());
    }

    public override string Code() => ResourceStrings2.GetSprueRingName();

    public override string Description() => ResourceStrings2.GetSprueRingName();

    protected override void OnChanged(EventArgs e) {
        base.OnChanged(e);
        // SetTool's result gates the rest: only when it returns true is the command enabled, shown
        // and given its settings panel.
        if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.GetSprueRingName(), Activate, Deactivate, true, 0, false), false)) {
            IsEnabled(true);
            IsVisible(true);
            ISceneNode node = AppHost.SceneRoot.GetOrAddNode(ResourceStrings.GetString(1582550688), true);
            AttachedSettingsEditor editor = new AttachedSettingsEditor(node, true, AppSettings.GetSettings().SprueRingSettings, false);
            AppHost.GetPanelHost().ShowPanel(editor, node, true);
        }
    }

    /// <summary>
    /// Confirming the pick builds one sprue ring through the points picked on the first picked
    /// model, as one undoable command.
    /// </summary>
    public void Activate() {
        List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
        // With no picks, nothing is built and no undo step is added.
        if (picks.Count == 0) {
            return;
        }
        // The owner of the first pick is the model the ring is built for.
        RenderContext model = picks[0].Owner;
        SprueRing ring = new SprueRing(model, AppSettings.GetSettings().SprueRingSettings);
        // The ring geometry uses each pick's StartKind, in pick order.
        ring.BuildRingGeometry(picks.Select(p => p.StartKind).ToList());
        AppSettings.UndoHistory.AddStep(new ModelCommand(model, ring), false);
    }

    public void Deactivate() {
        // Deactivate only hides the command and leaves its enabled state unchanged.
        IsVisible(false);
    }
}
