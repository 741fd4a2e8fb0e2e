/*
 * Handles the exit command. TryPrepareExit decides whether the program may close, may ask the user
 * about unsaved work, then saves settings and shuts down. OnChanged goes through that check, while
 * Run shuts down directly with no prompt or save. ExitPrompted and ExitConfirmed keep their values
 * between calls, so a later exit attempt after the prompt skips the question.
 */
using System;
using FCore.fservices;

[ToolbarHint("Exit", CommandCategory.File, "Will close the program", 0)]
internal sealed class ExitTool : ElementBase2
{
    /// <summary>
    /// ExitPrompted keeps the unsaved-work question from being asked twice; ExitConfirmed records
    /// that the user answered Yes.
    /// </summary>
    public bool ExitPrompted = false, ExitConfirmed = false;

    public ExitTool() : base(EncodedStringTable.LookupString(-2032532170))
    {
        SetCategory(EncodedStringTable.LookupString(-2032478698));
        SetDescription(EncodedStringTable.LookupString(-2032478698));
        AssignShortcut(KeyService.FKey.Escape | KeyService.FKey.F3 | KeyService.FKey.Alt);
        SetPreview(true);
        SetSortOrder(0);
        SetElementType(typeof(CrossPreview));
        SetHelpText(LocalizedStrings.LocalizedText2032478698());
    }
    
    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2032478698();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032478698();
    }

    protected override void OnChanged(EventArgs p_Args)
    {
        bool result = TryPrepareExit();
    }
    
    /// <summary>
    /// Returns true when the program stays open and false after shutdown has been requested.
    /// </summary>
    public bool TryPrepareExit()
    {
        // A running workspace blocks exit with a warning, before any prompt.
        if (SceneState.GetActiveWorkspace() != null && SceneState.GetActiveWorkspace().IsRunning())
        {
            AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.ResourceText1282());
            return true;
        }
        
        // && binds tighter than ||, so the prompt is shown for unsaved changes, or for the
        // white-label folder check together with loaded models.
        if (SceneState.undoHistory.GetChangesSinceSave() > 0 || ColorPalette.GetDownloadFolder() == FCore.WhiteLabel.DordaNor && PrintSessionLoader.GetHasLoadedModels())
        {
            if (!ExitPrompted)
            {
                // Set before asking, so a later call skips the question and goes to shutdown.
                // Cancel below resets it.
                ExitPrompted = true;

                // Prompt the user before leaving...
                bool? saveDialog = AppStartup.GetErrorLogger().AskYesNoCancel(LocalizedStrings.LocalizedText2392(), LocalizedStrings.LocalizedText2212());
                // If the user selects cancel, do nothing...
                if (!saveDialog.HasValue) {
                    ExitPrompted = false;
                    ExitConfirmed = false;
                    return true;
                }
                // Yes does not exit here: it flags the choice, refreshes AppHost.lno and keeps the
                // program open, and the next call shuts down without asking. No falls through to
                // shutdown.
                if (saveDialog.Value)
                {
                    ExitConfirmed = true;
                    AppHost.lno.Refresh(EventArgs.Empty);
                    return true;
                }
            }
        }
        ExitPrompted = true;

        try
        {
            // The last-used machine and profile are recorded only when all three are available,
            // but the settings are saved either way.
            if (SceneState.GetMachine() != null && SceneState.GetSettings() != null && SceneState.GetPrintProfile() != null) {
                SceneState.GetSettings().LastUsedMachine = SceneState.GetMachine().Id ;
                SceneState.GetSettings().LastUsedMachinePrintProfile = SceneState.GetPrintProfile().PId;
            }
            SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
        }
        catch (Exception e)
        {
            // A failed save is reported but does not stop the shutdown.
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032499183() + EncodedStringTable.LookupString(-2032513939) +
                                                                 LocalizedStrings.ResourceText051() +
                                                                 Environment.NewLine + e.Message);
        }

        AppStartup.ShutdownApp();
        AppStartup.Exit();

        return false;
    }

    /// <summary>
    /// Unlike TryPrepareExit, this exits at once with no prompt and no settings save.
    /// </summary>
    public override CommandResult Run(params string[] p_Args)
    {
        AppStartup.ShutdownApp();
        AppStartup.Exit();

        return CommandResult.Success;
    }
}
