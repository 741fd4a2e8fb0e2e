/*
 * Command that starts automatic orientation of models. Execute parses arguments into
 * AutoOrientateSettings and hands them to ExecuteOrientation, which clears supports on the target
 * models and then starts an OrientationOptimizer2 as the active view. OnChanged adds a ReportPanel
 * entry when peh reports it is needed.
 */
using System;

[ImageAttribute(SettingsPage.Move, "With the orientation tool you have everything to orient your model automatically according to some decision critiria. (minimum critical surface, build time etc.). You can also orient your model to a face.  ", 0)]
internal sealed class OrientationCommand : CommandBase
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public CommandResult RunOrientation(LogCallback log, NotifyHandler notify, AutoOrientateSettings settings) => ExecuteOrientation(log, notify, settings);

	public OrientationCommand()
		: base(ResourceStrings.GetString(1582521849))
	{
		SetLabel(ResourceStrings.GetString(1582434591));
		SetTooltip(ResourceStrings.GetString(1582540883));
		SetCategory(ResourceStrings2.mey());
		SetItemType(typeof(SamplePreview));
		SetIsLoaded(true);
		SetIndex(2);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings2.mey();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string GetDescriptionText()
	{
		return ResourceStrings2.kpg();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		if (AppHost.ajpy().peh<ReportPanel>())
		{
			// The panel is bound to the scene node that the locator returns for a resource-string
			// name.
			ISceneNode node = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582376590), false);
			ReportPanel panel = new ReportPanel(node);
			AddEntry(panel, node);
		}
	}

	public CommandResult ExecuteOrientation(LogCallback log, NotifyHandler notify, AutoOrientateSettings settings)
	{
		// If clearing supports on the target models fails, nothing starts and Cancelled is
		// returned.
		if (!Profiler.ClearSupports(settings.TargetModels))
		{
			return CommandResult.Cancelled;
		}
		// The optimizer is built with the caller's callbacks, the selected machine and the
		// settings; the result reports that work started, not that it finished.
		AppSettings.SetActiveView(new OrientationOptimizer2(log, notify, AppSettings.GetSelectedMachine(), settings));
		AppSettings.GetActiveView().Run(false);
		return CommandResult.BackgroundWorkStarted;
	}

	public override CommandResult Execute(params string[] args)
	{
		AutoOrientateSettings settings = new AutoOrientateSettings();
		if (!settings.Parse(args))
		{
			return CommandResult.InvalidArguments;
		}
		// A command-line run passes no log or notify callbacks.
		return ExecuteOrientation(null, null, settings);
	}

	public override void Commit()
	{
		AutoOrientateSettings settings = new AutoOrientateSettings();
		// Output is the command identifier with one substring removed, a separator and the usage
		// text of default settings.
		AppHost.WriteCommandOutput(GetCommandIdentifier().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + settings.GetUsage());
	}
}
