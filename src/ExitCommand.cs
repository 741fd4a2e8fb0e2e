/*
 * Implements the program's exit command. Changing the command runs SaveAndExit, which refuses to
 * exit while the active view is running and asks once whether to save when there is unsaved work.
 * Otherwise it stores the last used machine and print profile in the settings, then stops services
 * and shuts down. The public flags SaveStarted and SaveConfirmed record how far the save dialog
 * got, while Execute skips all of this and shuts down at once.
 */
using FCore;
using FCore.fservices.KeyService;
using System;

[Image("Exit", SettingsPage.File, "Will close the program", 0)]
internal sealed class ExitCommand : CommandBase
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public bool IsSaveStarted => SaveStarted;

    public bool IsSaveConfirmed => SaveConfirmed;

    public bool TrySaveAndExit() => SaveAndExit();

    public bool SaveStarted = false;
    public bool SaveConfirmed = false;

    public ExitCommand()
        : base("Canc Program")
    {
        SetLabel(ResourceStrings.GetString(1582531874));
        SetTooltip(ResourceStrings.GetString(1582531874));
        SetShortcut(FKey.Escape | FKey.F3 | FKey.Alt);
        SetIsLoaded(true);
        SetIndex(0);
        SetItemType(typeof(CrossPreview));
        SetCategory(ResourceStrings2.ExitTitle());
    }

    public override string Code() => ResourceStrings2.ExitTitle();
    public override string Description() => ResourceStrings2.ExitTitle();
    protected override void OnChanged(EventArgs e)
    {
        SaveAndExit();
    }

    /// <summary>
    /// Returns true when exit was held back, because the view was busy, the dialog was dismissed or
    /// a save was started, and false after shutdown.
    /// </summary>
    public bool SaveAndExit()
    {
        if (AppSettings.GetActiveView() != null &&
            AppSettings.GetActiveView().IsRunning())
        {
            AppHost.Instance().ShowWarning(ResourceStrings2.BusyWarning());
            return true;
        }
        if ((AppSettings.UndoStack.GetCount() > 0) || (ThemeConfig.GetWhiteLabel() == WhiteLabel.DordaNor && ActiveWork.GetIsInitialized()))
        {
            // SaveStarted makes the question a one-time step: once it is set, a later call skips
            // the dialog and goes straight to saving settings and shutting down.
            if (this.SaveStarted == false)
            {
                this.SaveStarted = true;
                Boolean? result;
                result = (AppHost.Instance().ShowYesNo(ResourceStrings2.ExitQuestion(), ResourceStrings2.ExitCaption()));

                // A null answer clears both flags, so the next call asks again.
                if (result == null)
                {
                    this.SaveStarted = false;
                    SaveConfirmed = false;
                    return true;
                }
                // Yes runs the save command and returns without shutting down; No falls through to
                // the settings save and shutdown below.
                if (result is true)
                {
                    SaveConfirmed = true;
                    CommandRegistry.SaveCommand.Execute(EventArgs.Empty);
                    return true;
                }
            }
        }
        else
        {
            this.SaveStarted = true;
        }
        try
        {
            if (AppSettings.GetSelectedMachine() != null &&
                AppSettings.GetSettings() != null &&
                AppSettings.GetPrintProfile() != null)
            {
                AppSettings.GetSettings().LastUsedMachine = AppSettings.GetSelectedMachine().Id;
                AppSettings.GetSettings().LastUsedMachinePrintProfile = AppSettings.GetPrintProfile().PId;
            }
            // A failure while saving the settings is only logged, so shutdown still happens.
            ProjectActions.SaveSettings(AppSettings.GetSettings(), string.Empty);
        }
        catch (Exception ex)
        {
            AppHost.Instance().LogError(ResourceStrings2.ErrorCaption() + ": " + ResourceStrings2.SaveSettingsError() + Environment.NewLine + ex.Message);
        }
        AppHost.StopServices();
        AppHost.Shutdown();
        return false;
    }

    public override CommandResult Execute(params string[] mvorwargs)
    {
        AppHost.StopServices();
        AppHost.Shutdown();
        return CommandResult.Success;
    }
}
