/*
 * Starts a nesting run as the application's background task. StartNesting picks NestingTask when
 * irregular nesting is requested and SupportPlacer otherwise, stores it with
 * AppSettings.SetBackgroundTask and runs it. Execute parses command-line text into ExportOptions
 * and starts a run with no log callback or notify handler, while RunNesting passes both through.
 * When the command becomes active, OnChanged opens a job settings panel if the active view needs
 * one.
 */
using System;
using FCore.pelleria;
using FCore.objects;

[Image(SettingsPage.Move, "There are 2 nesting algoritms included in the program. The first is a regular rectangular algoritm that is fast. It uses the bounding box of each object to place objects. The second is a more advanced irregular shape algoritm. This algoritm determines how irregular shaped parts are best positioned together to minimize the total area. You can give in how many rotations per part should be tried. More rotations means equally more computation time. ", 0)]
internal sealed class NestPartsCommand : CommandBase
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public CommandResult RunNesting(LogCallback callback, NotifyHandler env, ExportOptions settings, bool pending) => StartNesting(callback, env, settings, pending);

    public NestPartsCommand()
        : base(ResourceStrings.GetString(1582521921))
    {
        SetCommandKey(ResourceStrings.GetString(1582531371));
        SetHelpKey(ResourceStrings.GetString(1582432542));
        SetSuppressPerspectiveMode(supressPerspectiveMode: true);
        SetPanelType(typeof(NestingPanel));
        SetSlicerCommand(isSlicerCommand: true);
        SetIcon(ResourceStrings2.NestingIcon());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
    {
        return ResourceStrings2.NestingName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Description()
    {
        return ResourceStrings2.NestingToolTip();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // A new layout node and panel are created only when the active view reports that it needs
        // a JobSettingsPanel.
        if (AppHost.GetActiveView().NeedsView<JobSettingsPanel>())
        {
            ISceneNode node = AppHost.Layout.CreateNode(ResourceStrings.GetString(1582376655), false);
            JobSettingsPanel newView = new JobSettingsPanel(node);
            ShowView(newView, node);
        }
    }

    public CommandResult StartNesting(LogCallback callback, NotifyHandler env, ExportOptions settings, bool pending)
    {
        if (settings.UseIrregularNesting)
        {
            AppSettings.SetBackgroundTask(new NestingTask(callback, env, settings));
        }
        else
        {
            AppSettings.SetBackgroundTask(new SupportPlacer(callback, env, settings));
        }
        // The task is read back from AppSettings and run with the caller's pending flag. The
        // method returns BackgroundWorkStarted without waiting for a result.
        AppSettings.GetBackgroundTask().Run(pending);
        return CommandResult.BackgroundWorkStarted;
    }

    public override CommandResult Execute(params string[] args)
    {
        ExportOptions options = new ExportOptions();
        // On a parse failure no background task is created or replaced.
        if (!options.Parse(args))
        {
            return CommandResult.InvalidArguments;
        }
        return StartNesting(null, null, options, pending: false);
    }

    public override void Commit()
    {
        ExportOptions options = new ExportOptions();
        // Logs the command name with a resource substring removed, a separator string and the
        // usage text of a fresh ExportOptions.
        AppHost.Log(GetCommandName().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + options.GetUsage());
    }
}
