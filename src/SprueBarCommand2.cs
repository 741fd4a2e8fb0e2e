using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// A command that starts the sprue bar tool and opens its settings.
/// </summary>
internal sealed partial class SprueBarCommand2 : CommandBase
{
    /// <summary>
    /// Creates an instance of SprueBarCommand2.
    /// </summary>
    public SprueBarCommand2() : base(ResourceStrings.GetString(1582375864))
    {
        SetLabel(ResourceStrings.GetString(1582533222));
        SetTooltip(ResourceStrings.GetString(1582533222));

        SetIsDirty(true);

        SetItemType(typeof(SymbolDrawing));
        SetCategory(ResourceStrings2.myi());
    }

    /// <summary>
    /// The getdescription
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string Code()
    {
        return ResourceStrings2.mya();
    }

    /// <summary>
    /// The getmessage
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string GetDescriptionText()
    {
        return ResourceStrings2.mya();
    }

    /// <summary>
    /// Starts the tool and opens the sprue bar settings.
    /// </summary>
    /// <param name="a">The event arguments</param>
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        // SetTool returning false means the tool was not taken. In that case nothing is shown and
        // no settings editor is opened. When it is taken, the tool holds BuildSprueBar and OnCancel as its
        // callbacks.
        if (AppSettings.SetTool(new BatchSpawner(ResourceStrings2.kkx(), new Action(BuildSprueBar), new Action(OnCancel), true, 0, false), false))
        {
            SetIsEnabled(true);
            IsVisible(true);

            var newstate = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582550688), true);
            // The editor receives the object returned by GetSettings().SprueBarSettings, not a new
            // settings instance.
            var command = new AttachedSettingsEditor(newstate, true, AppSettings.GetSettings().SprueBarSettings, false);

            AppHost.ajpy().peg(command, newstate, true);
        }
    }
    /// <summary>
    /// Confirming the picks builds one sprue bar along the points picked on the first picked
    /// model (their surface normals give its ends' direction), as one undoable command.
    /// </summary>
    public void BuildSprueBar()
    {
        List<ItemModel> picks = PickedSupportPoints.OfFirstModel();
        if (picks.Count == 0)
        {
            return;
        }
        RenderContext model = picks[0].Owner;
        SprueBar bar = new SprueBar(model, AppSettings.GetSettings().SprueBarSettings);
        bar.BuildSegments(picks.Select(p => p.StartKind).ToList(), picks.Select(p => p.EndKind).ToList());
        AppSettings.UndoHistory.AddStep(new ModelCommand(model, bar), false);
    }

    /// <summary>
    /// The callback that fold out the SprueBarSettings
    /// </summary>
    public void OnCancel()
    {
        // This is the tool's cancel callback. It only hides the command again and does not undo
        // anything.
        IsVisible(false);
    }
}
