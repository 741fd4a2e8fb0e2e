/*
 * Opens support generation from the toolbar, or runs it from the console. OnChanged places a
 * SupportController in a new tool item when the main window allows one. Run parses CommandOptions
 * and calls ExecuteWithProfile with no log callback or export context. ExecuteWithProfile
 * optionally switches the support profile, then starts background support work on the chosen
 * parts.
 */
using System;
using System.Linq;
using FCore.pelleria;

[ToolbarHint(CommandCategory.SupportGenerationBasic, "The support command will bring you to the support generation command. ", 0)]
internal sealed class SupportCommand : ElementBase2
{
	public SupportCommand() : base(EncodedStringTable.LookupString(-2032523843))
	{
		this.SetCategory(EncodedStringTable.LookupString(-2032463450));
		this.SetDescription(EncodedStringTable.LookupString(-2032463450));
		this.SetElementType(typeof(FrameIcon));
		this.SetCompressed(true);
		this.SetHelpText(LocalizedStrings.ResourceText053());
		this.SetPreview(true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText2213();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText2213();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// Nothing is created when CanShow returns false.
		if (AppStartup.GetMainWindow().CanShow<SupportController>())
		{
			IToolItem toolItem = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032462865), true);
			SupportController controller = new SupportController(toolItem, false);
			this.PlaceElement(controller, toolItem);
		}
	}

	public CommandResult ExecuteWithProfile(LogCallback log, ExportContext2 context, CommandOptions options)
	{
		// Guid.Empty keeps the current support profile. Any other id must exist on the machine, or
		// the call returns Error before any work is started.
		if (options.SupportProfileId != Guid.Empty)
		{
			if (Enumerable.FirstOrDefault(SceneState.GetMachine().supportprofiles, profile => profile.SId.Equals(options.SupportProfileId)) == null)
			{
				AppStartup.LogConsole(EncodedStringTable.LookupString(-2032650289));
				return CommandResult.Error;
			}
			SceneState.SelectSupportProfile(options.SupportProfileId);
		}
		// The window's parts (the console's open fills AppSettings; the parts are their groups, under their ids) get theirs
		// through the AppHost layer's job, which runs this generator on them and hands them its supports.
		var models = AppSettings.LoadedModels.Where(m => options.selectedParts.Any(p => p.Id == m.Id)).ToList();
		if (models.Count > 0)
		{
			// The job is made the active workspace before it starts.
			AutoSupportJob job = new AutoSupportJob(log, null, models, SceneState.GetSupportProfile(), false);
			SceneState.SetActiveWorkspace(job);
			job.Start(true, true, true);
			// The result means the work has begun, not that supports are finished.
			return CommandResult.BackgroundWorkStarted;
		}
		// When no selected part matches a loaded model, the generator receives the whole
		// selectedParts list and the context. From Run that context is null.
		SupportGenerator generator = new SupportGenerator(log, context, options.selectedParts, SceneState.GetSupportProfile());
		SceneState.SetActiveWorkspace(generator);
		generator.Start(true, true, true);
		return CommandResult.BackgroundWorkStarted;
	}

	public override CommandResult Run(params string[] args)
	{
		CommandOptions options = new CommandOptions();
		if (!options.Parse(args))
		{
			return CommandResult.InvalidArguments;
		}
		return this.ExecuteWithProfile(null, null, options);
	}

	public override void Save()
	{
		CommandOptions options = new CommandOptions();
		// Prints the usage of CommandOptions in the same form as the other console commands.
		AppStartup.LogConsole(this.GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + options.GetUsage());
	}
}
