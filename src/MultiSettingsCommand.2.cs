using System;

sealed partial class MultiSettingsCommand : CommandBase
{
    public MultiSettingsCommand() : base(ResourceStrings.GetString(1582378063))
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
    public override string ExtendedDescription()
    {
        // Gives the same text as Code.
        return ResourceStrings2.MultiSettingsCode();
    }
    /// <summary>
    /// Checks and shows the command, then opens the settings editor, only if the tool switch to
    /// BatchSpawner is accepted.
    /// </summary>
    protected override void OnChanged(EventArgs V0)
    {
        base.OnChanged(V0);
        if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.MultiSettingsTitle(), DefaultAction, OnCancel, true, 0, false), false))
        {
            IsChecked(true);
            IsVisible(true);
            ISceneNode vbum = AppHost.Scene.FindNode(ResourceStrings.GetString(1582550688), true);
            AttachedSettingsEditor vbin = new(vbum, true, AppSettings.GetSettings().SprueMulti2Settings, false);
            AppHost.Instance().OpenEditor(vbin, vbum, true);
        }
    }
    /// <summary>
    /// Hides the command but leaves it checked.
    /// </summary>
    public void OnCancel()
    {
        IsVisible(false);
    }
}
