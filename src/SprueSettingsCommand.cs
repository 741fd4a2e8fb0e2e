/*
 * Runs a sprue tool. OnChanged installs a BatchSpawner wired to OnApplied and OnCancelled. Only if
 * AppSettings.SetTool accepts it does the command become visible and open a settings editor bound
 * to SprueMultiSettings. OnApplied builds the sprue from the picked points and records it as an
 * undo step, and OnCancelled hides the command again.
 */
using System;

sealed partial class SprueSettingsCommand : CommandBase
{
    public SprueSettingsCommand() : base(ResourceStrings.GetString(1582378102))
    {
        SetLabel(ResourceStrings.GetString(1582533127));
        SetTooltip(ResourceStrings.GetString(1582533127));
        SetIsDirty(true);
        SetItemType(typeof(SprueResource));
        SetCategory(ResourceStrings2.SprueCategory());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
        => ResourceStrings2.SprueSettingsName();

    [System.Runtime.CompilerServices.SpecialName]
    public override string Description()
        => ResourceStrings2.SprueSettingsName();

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // If SetTool returns false, the command's state is left unchanged and no editor opens.
        if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.SprueSettingsName(), OnApplied, OnCancelled, true, 0, false), false))
        {
            IsEnabled(true);
            IsVisible(true);
            ISceneNode node = AppHost.SceneRoot.CreateNode(ResourceStrings.GetString(1582550688), true);
            // The editor works on the shared SprueMultiSettings object, which OnApplied reads too,
            // so edits made in the panel reach the built geometry.
            AttachedSettingsEditor editor = new AttachedSettingsEditor(node, true, AppSettings.GetSettings().SprueMultiSettings, false);
            AppHost.GetPanelHost().Open(editor, node, true);
        }
    }

    /// <summary>
    /// Confirming the pick builds one multi-part sprue on the points picked on the first picked
    /// model (their surface normals give its direction), as one undoable command.
    /// </summary>
    public void OnApplied()
    {
        List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
        // No picks means no sprue and no undo step.
        if (picks.Count == 0)
        {
            return;
        }
        // The first pick's owner is used as the model, while the start and end kinds come from the
        // whole pick list.
        RenderContext model = picks[0].Owner;
        SprueMultiPart sprue = new SprueMultiPart(model, AppSettings.GetSettings().SprueMultiSettings);
        // Both lists are projected from picks in the same order, so index i in each refers to pick
        // i.
        sprue.BuildSprueGeometry(picks.Select(p => p.StartKind).ToList(), picks.Select(p => p.EndKind).ToList());
        // The step is added only after the geometry is built, so it holds the finished sprue.
        AppSettings.UndoHistory.AddStep(new ModelCommand(model, sprue), false);
    }

    public void OnCancelled()
    {
        // Hides the command that OnChanged made visible.
        IsVisible(false);
    }
}
