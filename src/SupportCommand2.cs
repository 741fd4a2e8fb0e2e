/*
 * Command that starts automatic support generation as a background job. Execute validates the raw
 * arguments and passes them to ExecuteWithProfile. ExecuteWithProfile can switch the selected
 * support profile by id, then builds an AutoSupportJob from the current profile, makes it the
 * active view and starts it. OnChanged opens a SupportSettingsPanel under a located node when the
 * host check for that panel type returns true.
 */
using System;
using System.Linq;
using FCore.pelleria;

[ImageAttribute(SettingsPage.SupportGenerationBasic, "The support command will bring you to the support generation command. ", 0)]
internal sealed class SupportCommand2 : CommandBase
{
	public SupportCommand2()
		: base(ResourceStrings.GetString(1582528486))
	{
		AssignLabel(ResourceStrings.GetString(1582446853));
		AssignTooltip(ResourceStrings.GetString(1582446853));
		AssignItemType(typeof(GizmoScene));
		SetIsCollapsed(true);
		AssignCategory(ResourceStrings2.ljz());
		IsLocked(true);
	}

	public CommandResult ExecuteWithProfile(LogCallback log, NotifyHandler notify, SupportCommandArgs arguments)
	{
		// Guid.Empty means no profile was requested, so the current selection is kept.
		if (arguments.SupportProfileId != Guid.Empty)
		{
			SupportProfile supportProfile = AppSettings.GetSelectedMachine().supportprofiles.FirstOrDefault((SupportProfile profile) => profile.SId.Equals(arguments.SupportProfileId));
			// An unknown id reports an error and returns before any selection or job happens.
			if (supportProfile == null)
			{
				AppHost.WriteCommandOutput(ResourceStrings.GetString(1582378265));
				return CommandResult.Error;
			}
			AppSettings.SelectSupportProfileById(arguments.SupportProfileId);
		}
		// The profile is read after the selection above, so a requested id takes effect for this
		// job.
		AutoSupportJob job = new AutoSupportJob(log, notify, arguments.xqv, AppSettings.GetSupportProfile(), false);
		AppSettings.SetActiveView(job);
		job.StartInBackground(true, true, true);
		// The method returns as soon as the job has started; the work continues in the background.
		return CommandResult.BackgroundWorkStarted;
	}

	public override CommandResult Execute(params string[] args)
	{
		SupportCommandArgs arguments = new SupportCommandArgs();
		if (!arguments.CheckArguments(args))
		{
			// Invalid arguments stop the command before any profile is selected.
			return CommandResult.InvalidArguments;
		}
		// The command-line path supplies no log or notify callbacks.
		return ExecuteWithProfile(null, null, arguments);
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		if (AppHost.ajpy().peh<SupportSettingsPanel>())
		{
			ISceneNode node = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582448616), true);
			SupportSettingsPanel panel = new SupportSettingsPanel(node);
			ActivateEntry(panel, node);
		}
	}

	public override string Code()
	{
		return ResourceStrings2.nah();
	}

	public override string GetDescriptionText()
	{
		return ResourceStrings2.nah();
	}

	public override void Commit()
	{
		SupportCommandArgs arguments = new SupportCommandArgs();
		// Prints the command identifier with one resource substring removed, followed by the
		// attribute description of a fresh, default SupportCommandArgs.
		AppHost.WriteCommandOutput(GetCommandIdentifier().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + arguments.DescribeAttributes());
	}
}
