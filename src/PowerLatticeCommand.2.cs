/*
 * Defines a command that starts a background job, either from parsed argument strings or from a
 * caller that supplies callbacks. RunWithArguments parses the strings into CommandArguments and
 * passes them to StartSupportJob. StartSupportJob can switch to a chosen support profile, then
 * registers a BackgroundJob and returns while the job keeps running. When the license is checked,
 * a preview component is built, but only under certain licenses and viewport support. The
 * remaining overrides build link strings and a help message from resource strings.
 */
#region Using

using System;
using System.Linq;

#endregion

[ImageAttribute(SettingsPage.SupportGenerationAdvanced, "The power lattice command will allow you to use an very lightweight and strong lattice structure that can be quickly sliced for large structures. ", 0)]
internal sealed class PowerLatticeCommand : CommandBase
{
    /// <summary>
    /// The command runs without a selection, and its settings are edited through
    /// PowerLatticeSettings.
    /// </summary>
    public PowerLatticeCommand()
        : base(ResourceStrings.GetString(1582378497))
    {

        SetKey(ResourceStrings.GetString(1582560340));
        SetDescription(ResourceStrings.GetString(1582560475));
        SetSettingsType(typeof(PowerLatticeSettings));

        SetAvailable(true);
        SetHelpText(ResourceStrings2.GetPowerLatticeHelp());

        SetRequiresSelection(false);
        IconIndex = 1181;
    }

    public override string BuildCaption()
    {
        string sTR_INTERNET_LINK_BASE = ResourceStrings2.GetLinkBase();
        {
            return sTR_INTERNET_LINK_BASE + GetSupportPage();
        }
    }

    public override string BuildWikiPath()
    {
        string sTR_INTERNET_LINK_BASE = ResourceStrings2.GetWikiLinkBase();
        {
            return sTR_INTERNET_LINK_BASE + GetWikiPage();
        }
    }

    /// <summary>
    /// The preview is built only when the license is Industrial, Server or a developer license; any
    /// other license returns before the viewport is checked.
    /// </summary>
    protected override void OnLicenseChecked(EventArgs e)
    {
        base.OnLicenseChecked(e);
        if (!AppHost.GetLicense().HasLicense(LicenseType.Industrial))
        {
            if (!AppHost.GetLicense().HasLicense(LicenseType.ServerLicense) && !AppHost.GetLicense().IsDeveloperLicense())
            {
                return;
            }
        }

        if (AppHost.GetViewport().Supports<PreviewComponent>())
        {
            // Deserializes with the same resource string that the constructor passes to SetKey.
            ISceneNode node = AppHost.Serializer.DeserializeCommand(ResourceStrings.GetString(1582560340), true);
            PreviewComponent preview = new PreviewComponent(node);
            HandleSerializedCommand(preview, node);
        }
    }

    /// <summary>
    /// An empty profile Id keeps the current support profile. An Id that matches no stored profile
    /// writes a message and returns Error before any job is created. Otherwise the method returns
    /// BackgroundWorkStarted without waiting for the job.
    /// </summary>
    public CommandResult StartSupportJob(LogCallback log, NotifyHandler notify, CommandArguments arguments)
    {
        if (arguments.SupportProfileId != Guid.Empty)
        {
            if (AppSettings.GetCurrentSettings().supportprofiles.FirstOrDefault(profile => profile.SId.Equals(arguments.SupportProfileId)) == null)
            {
                AppHost.WriteMessage(ResourceStrings.GetString(1582378265));
                return CommandResult.Error;
            }

            AppSettings.SelectSupportProfile(arguments.SupportProfileId);
        }

        // The job is added to the settings' job list before RunAsync starts it.
        BackgroundJob job = new BackgroundJob(log, notify, arguments.CellSize, AppSettings.GetMainForm(), true);
        AppSettings.AddBackgroundJob(job);
        job.RunAsync(true, true, true);
        return CommandResult.BackgroundWorkStarted;
    }

    public override CommandResult RunWithArguments(params string[] parameters)
    {
        CommandArguments o = new CommandArguments();
        if (!o.ProcessArguments(parameters))
        {
            return CommandResult.InvalidArguments;
        }

        // Passes null log and notify handlers, so command-line runs go through StartSupportJob
        // without callbacks.
        return StartSupportJob(null, null, o);
    }

    public override void ShowHelp()
    {
        CommandArguments o = new CommandArguments();
        // Builds the message from the serial Id with one resource substring removed, then a
        // separator string, then the argument usage text.
        AppHost.WriteMessage(GetSerialId().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + o.GetUsage());
    }
}
