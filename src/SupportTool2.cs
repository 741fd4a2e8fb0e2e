/*
 * Registers the single-support command with a key shortcut and category. Each change notification
 * builds a callback item: ShowSupportHelp previews support points on selection, MakeLiveSettings
 * adds one support as an undo step, and CancelSupportHelp hides the command. If the tool is
 * accepted, a settings editor opens on a scene folder found by name.
 */
using System;
using System.Linq;

[Image(SettingsPage.Supports, "The single support is the most simple support. It has a foot, main column and connecting cylinder to the object. Select the object to place supports. When pressing enter you generate all meshes. When you select a single support you can edit it's properties.", 0)]
sealed partial class SupportTool2 : CommandBase
{
    public SupportTool2() : base(ResourceStrings.GetString(1582528397))
    {
        SetLabel(ResourceStrings.GetString(1582538841));
        SetTooltip(ResourceStrings.GetString(1582538841));
        SetItemType(typeof(SingleSupportGenerator));
        Shortcut(FCore.fservices.KeyService.FKey.F15 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
        SetIsDirty(true);
        SetCategory(ResourceStrings2.SingleSupport());
    }

    public override string Code() => ResourceStrings2.SingleSupport();

    public override string Description() => ResourceStrings2.SingleSupport();

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        var bla = new CallbackItem(ResourceStrings2.SingleSupport(), MakeLiveSettings, CancelSupportHelp, true);
        bla.SetSelectionHandler(ShowSupportHelp);

        // The command is enabled, shown and given its settings editor only when SetTool accepts
        // the item.
        if (AppSettings.SetTool(bla, false))
        {
            IsEnabled(true);
            IsVisible(true);

            ISceneNode folder = AppHost.SceneRoot.FindNode(ResourceStrings.GetString(1582550688), true);
            AttachedSettingsEditor prop = new AttachedSettingsEditor(folder, true, AppSettings.GetSupportProfile().SupportSingleSetting, false);
            AppHost.GetToolHost().ActivateTool(prop, folder, true);
        }
    }

    public void ShowSupportHelp(StlPlacement a)
    {
        if(AppSettings.GetSettings().LiveSupportHelp == false)
        {
            return;
        }
        // Draws only with live support help on. Consecutive points are joined by lines and each
        // gets an aafv marker; the last is marked after the loop, which stops one short, so a
        // single point gets just its marker.
        var points = SupportSingleObject.CreateSupportPoints(a.Mesh, a.position, a.offset);
        if (points.Count >= 1)
        {
            float size = 1.0f;
            for (int i = 0; i < points.Count - 1; i++)
            {
                AppHost.GetActiveRenderer().pdd.aafv(points[i], size);
                AppHost.GetActiveRenderer().pdd.DrawLine(points[i], points[i + 1], AppSettings.GetSettings().NodeLineColor, 2.0f);
            }
            AppHost.GetActiveRenderer().pdd.aafv(points.Last(), size);
        }
    }

    /// <summary>
    /// A click on a model places one single support at the clicked point, as one undoable command.
    /// </summary>
    public void MakeLiveSettings(DocumentLoadedArgs e)
    {
        if (e == null || e.Model == null)
        {
            return;
        }
        // Attached single-support settings are used when present; a null from GetAttachedSettings
        // falls back to the profile's SupportSingleSetting.
        SupportSingleObject support = new SupportSingleObject(e.Model, e.PrimarySettings, e.SecondarySettings, true, AppSettings.GetAttachedSettings<FCore.objects.FSupportSingleSettings>() ?? AppSettings.GetSupportProfile().SupportSingleSetting);
        AppSettings.UndoHistory.AddStep(new ModelCommand(e.Model, support), false);
    }

    public void CancelSupportHelp()
    {
        IsVisible(false);
    }
}
