using System;

sealed partial class MultiSettingsCommand2 : CommandBase
{
    public MultiSettingsCommand2() : base(ResourceStrings.GetString(1582378063))
    {
        SetLabel(ResourceStrings.GetString(1582533174));
        SetTooltip(ResourceStrings.GetString(1582533174));
        SetIsDirty(true);
        SetItemType(typeof(CurveStyleSetup));
        SetCategory(ResourceStrings2.MultiSettingsCategory());
    }
    public override string Code()
    {
        return ResourceStrings2.MultiSettingsCode();
    }
    public override string Description()
    {
        // Gives the same text as Code.
        return ResourceStrings2.MultiSettingsCode();
    }
    /// <summary>
    /// Enables and shows the command, then opens the settings editor, only if the tool switch to
    /// BatchSpawner is accepted.
    /// </summary>
    protected override void OnChanged(EventArgs V0)
    {
        base.OnChanged(V0);
        if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.MultiSettingsTitle(), DefaultAction, OnCancel, true, 0, false), false))
        {
            IsEnabled(true);
            IsVisible(true);
            ISceneNode vbum = AppHost.SceneRoot.FindNode(ResourceStrings.GetString(1582550688), true);
            AttachedSettingsEditor vbin = new(vbum, true, AppSettings.GetSettings().SprueMulti2Settings, false);
            AppHost.GetPanelHost().Open(vbin, vbum, true);
        }
    }
    /// <summary>
    /// Confirming the picks builds one multi sprue 2 on the points picked on the first picked model
    /// (their surface normals give its direction), as one undoable command.
    /// </summary>
    public void DefaultAction()
    {
        List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
        if (picks.Count == 0)
        {
            return;
        }
        RenderContext model = picks[0].Owner;
        SprueMultiTwoPart sprue = new SprueMultiTwoPart(model, AppSettings.GetSettings().SprueMulti2Settings);
        sprue.BuildSprueGeometry(picks.Select(p => p.StartKind).ToList(), picks.Select(p => p.EndKind).ToList());
        AppSettings.UndoHistory.AddStep(new ModelCommand(model, sprue), false);
    }
    /// <summary>
    /// Hides the command but leaves it enabled.
    /// </summary>
    public void OnCancel()
    {
        IsVisible(false);
    }
}
