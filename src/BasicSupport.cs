/*
 * Runs the basic support tool: when the command changes it opens a connect dialog whose callbacks
 * place a support on a clicked model, preview the support path while hovering, and hide the
 * command. The command is enabled and an attached settings editor panel is shown only if the
 * dialog opens. Each placement goes through the undo history.
 */
using FCore;
using FCore.ec;
using FCore.objects.supports;
using FEngineCore;
using System;
using System.Linq;

#region SimpleSupport

[ImageAttribute(SettingsPage.Supports, "The basic support is the simplest of supports. It's only a vertical column with a configurable tip and foot. It can be used in simple scenario's where a vertical support to the ground needs to be placed.", 0)]
internal sealed partial class BasicSupport : CommandBase
{
    public BasicSupport() : base(ResourceStrings.GetString(1582378359))
    {
        SetLabel(ResourceStrings.GetString(1582533503));
        SetCategory(ResourceStrings.GetString(1582446610));
        SetItemType(typeof(DefaultSupportSetup));
        SetIsDirty(true);
        DefaultSize = 1038;
        SetTooltip(ResourceStrings2.BasicSupportToolTip());
    }

    #region Tooltip

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code() { return ResourceStrings2.BasicSupportTitle(); }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Description() { return ResourceStrings2.BasicSupportHelp(); }

    #endregion

    #region OnLoaded
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // The dialog takes Send_Setup_Back for a chosen point and ClearHighlight, and
        // DrawSupportPath is then set as its hover handler.
        SimpleConnectDialog dialog = new SimpleConnectDialog(ResourceStrings2.BasicSupportTitle(), new Action<DocumentLoadedArgs>(Send_Setup_Back), new Action(ClearHighlight), true);
        dialog.SetHoverHandler(new Action<SupportHit>(DrawSupportPath));
        if (AppSettings.OpenForm(dialog, false))
        {
            IsEnabled(true);
            IsVisible(true);
            // The settings editor is bound to the scene node found under this resource name, and
            // the same node is passed to ShowPanel with it.
            ISceneNode settings = AppHost.SceneRoot.FindNode(ResourceStrings.GetString(1582550688), true);
            AttachedSettingsEditor ui = new AttachedSettingsEditor(settings, true, AppSettings.Icons().SupportBasicSettings, false);
            AppHost.GetPanelHost().ShowPanel(ui, settings, true);
        }
    }
    #endregion

    /// <summary>
    /// A click on a model places one basic support at the clicked point, as one undoable command.
    /// </summary>
    public void Send_Setup_Back(DocumentLoadedArgs e)
    {
        // A missing event or model places nothing and adds no undo step.
        if (e == null || e.Model == null)
        {
            return;
        }
        // When no attached basic settings exist, the ?? falls back to the support profile's basic
        // settings.
        SupportBasicObject support = new SupportBasicObject(e.Model, e.PrimarySettings, true, AppSettings.GetAttachedSettings<FCore.objects.FSupportBasicSettings>() ?? AppSettings.GetSupportProfile().SupportBasicSettings);
        AppSettings.UndoHistory.AddStep(new ModelCommand(e.Model, support), false);
    }

    public void DrawSupportPath(SupportHit cadBase)
    {
        // Hover previews are drawn only while the user's live support help option is on.
        if (!AppSettings.User().LiveSupportHelp)
            return;

        var traingles = SupportPath.Build(cadBase.Origin, cadBase.Point, cadBase.Normal);

        if (traingles.Count < 1)
            return;

        float p = 1f;

        for (int i = 0; i < traingles.Count - 1; i++)
        {
            AppHost.Current().Renderer.AddDebugPoint(traingles[i], p);
            AppHost.Current().Renderer.AddDebugLine(traingles[i], traingles[i + 1], AppSettings.User().NodeLineColor, 2f);
        }

        AppHost.Current().Renderer.AddDebugPoint(traingles.Last(), p);
    }
    public void ClearHighlight()
    {
        // Hides the command rather than removing drawn debug geometry.
        IsVisible(false);
    }
}
#endregion
