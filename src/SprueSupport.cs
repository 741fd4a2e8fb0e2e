/*
 * Command that starts the sprue support tool. When triggered it passes ShowSupports and
 * HideSupports to a new BatchSpawner. Only if AppSettings.SetTool accepts that tool does it show a
 * settings editor bound to SprueStarInternalSettings. ShowSupports builds one star from the points
 * picked on the first model.
 */
using System;

internal sealed partial class SprueSupport : CommandBase
{
    public SprueSupport() : base(ResourceStrings.GetString(1582378186))
    {
        SetLabel(ResourceStrings.GetString(1582447751));
        SetTooltip(ResourceStrings.GetString(1582447751));
        SetIsDirty(true);
        SetItemType(typeof(TriangleCornersIcon));
        SetCategory(ResourceStrings2.getSprueSupportCategory());
    }

    public override string Code()
    {
        return ResourceStrings2.getSprueSupport();
    }

    public override string Description()
    {
        return ResourceStrings2.getSprueSupport();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.getSprueSupport(), new Action(ShowSupports), new Action(HideSupports), true, 0, false), false))
        {
            IsEnabled(true);
            IsVisible(true);
            ISceneNode node = AppHost.SceneRoot.FindNode(ResourceStrings.GetString(1582550688), true);
            // The editor and each new star in ShowSupports use the same SprueStarInternalSettings
            // object, so edits made here affect the next star.
            AttachedSettingsEditor editor = new AttachedSettingsEditor(node, true, AppSettings.GetSettings().SprueStarInternalSettings, false);
            AppHost.GetPanelHost().ShowPanel(editor, node, true);
        }
    }

    /// <summary>
    /// Confirming the pick builds one sprue star joining the points picked on the first picked
    /// model, as one undoable command.
    /// </summary>
    public void ShowSupports()
    {
        List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
        // With no picks, no star is built and no undo step is added.
        if (picks.Count == 0)
        {
            return;
        }
        // The owner of the first pick serves as the model for the star and for its undo command.
        RenderContext model = picks[0].Owner;
        SprueStarObject star = new SprueStarObject(model, AppSettings.GetSettings().SprueStarInternalSettings);
        star.AddSprueSegments(picks.Select(p => p.StartKind).ToList());
        // The star is added to UndoHistory as one ModelCommand step.
        AppSettings.UndoHistory.AddStep(new ModelCommand(model, star), false);
    }

    public void HideSupports()
    {
        IsVisible(false);
    }
}
