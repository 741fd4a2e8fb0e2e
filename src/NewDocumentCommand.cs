using System;
using FCore.fservices.KeyService;

/// <summary>
/// Start with a new blank document.
/// </summary>
[ToolbarHint("New", CommandCategory.File, "Start with a new blank document.", 0)]
internal sealed class NewDocumentCommand : ElementBase2
{

    /// <summary>
    /// ctor
    /// </summary>
    public NewDocumentCommand() : base("New")
    {
        SetCategory("file-new");
        SetDescription("file-new");
        SetElementType(typeof(PolygonIcon));

        // The flags are OR-ed into a single shortcut value.
        ShortCutKey(FKey.Escape | FKey.F3 | FKey.F7 | FKey.A | FKey.Control);

        SetHelpText(LocalizedStrings.LocalizedText206());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText206();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText206();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // With no undo history there is nothing to lose, so the default job loads without asking.
        if (SceneState.undoHistory.GetCount() == 0)
        {
            ConfigLoader.LoadDefaultJob();
        }
        else
        {
            // null means cancel and returns before the view reset. true saves first (AppHost.Scene, the save
            // command), whose end loads the default job. false loads the default job.
            bool? result = AppStartup.GetErrorLogger().AskYesNoCancel(LocalizedStrings.LocalizedText2392(), LocalizedStrings.LocalizedText2342());
            if (!result.HasValue)
            {
                return;
            }
            if (result.GetValueOrDefault())
            {
                AppHost.Scene.Initialize(true, false);
            }
            else if (!(result ?? true))
            {
                ConfigLoader.LoadDefaultJob();
            }
        }
        // The view reset runs after either reload path, but not on cancel.
        AppHost.Viewport().ResetView();
    }
}
