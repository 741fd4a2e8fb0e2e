/*
 * Provides the mesh hollowing command. Run parses command arguments into HollowSettings and passes
 * them to ExecuteAsync. ExecuteAsync first confirms the selection. It then builds a hollowing
 * MeshBuildTask over the loaded models whose ids match the selected parts, or, when none match,
 * starts a ModelRenderJob as the active workspace. OnChanged opens a page cache settings view when
 * the main window allows it. Save logs the command name and property descriptions.
 */
using System;

[ToolbarHint(
	CommandCategory.Mesh,
	"\r\nThe hollow function hollows out your model by inserting an offset on the inside. This will allows you to print shells and save lots of material. (Most resin printers don't handle illuminating larges cross sections well). With the thickness parameter you determine the wall thickness. The thinner the wall, the faster the calculation. The accuracy parameter again controls the sampling grid. If your accuracy is low the calculation goes faster. Please note that if your accuracy is to low you might lose detail.\r\n\r\nOptionally you can reduce the generated mesh to save memory and computation time further on. Please note; a too high level or reduction might lead to new intersections of surfaces with the original mesh. (i.e. cutting corners).\r\n\r\nTo see the result of your hollow operation you can leave the checkbox 'switch to transparent viewmode' checked.\r\n",
	0
	)]
internal sealed partial class HollowOperation : ElementBase2
{
	public HollowOperation() : base(EncodedStringTable.LookupString(-2032533465))
	{
		SetCategory(EncodedStringTable.LookupString(-2032487884));
		SetDescription(EncodedStringTable.LookupString(-2032487545));
		SetCompressed(true);
		SetElementType(typeof(SphereIconDrawing));
		SetHelpText(LocalizedStrings.ResourceText109());
		SetPreview(true);
	}

	public override string GetTag() => LocalizedStrings.ResourceText112();

	public override string GetDescription() => LocalizedStrings.ResourceText107();

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);

		if (AppStartup.GetMainWindow().CanOpen<PageCacheSettingsView>())
		{
			IToolItem item = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032478834), false);
			var view = new PageCacheSettingsView(item);
			PlaceElement(view, item);
		}
	}

	public CommandResult ExecuteAsync(LogCallback c, MessageCallback o, HollowSettings v)
	{
		// When confirmation fails, nothing is queued or started and the caller gets Cancelled.
		if (!SelectionHelper.ConfirmAndQueueItems(v.selectedParts))
		{
			return CommandResult.Cancelled;
		}
		// The window's parts (the console's open fills AppSettings; the parts are their groups, under their ids) are hollowed
		// by the AppHost layer's shell build, as the window's hollowing panel runs it; its result is that layer's undo step.
		var models = AppSettings.LoadedModels.Where(m => v.selectedParts.Any(p => p.Id == m.Id)).ToList();
		// With zero matching models, control falls through to the workspace job below instead of
		// returning.
		if (models.Count > 0)
		{
			// The completion callback records the result as an undo step only when the task was
			// not cancelled, and the cast requires that result to be a SupportBatch.
			new MeshBuildTask(c, (cancelled, result, message) => { if (!cancelled) AppSettings.UndoStack.AddStep((SupportBatch)result); },
				new HollowingSettings { StlObjects = models, Resolution = v.Resolution, WallThickness = v.WallThickness, ReduceMesh = v.ReduceMesh, ReduceBy = v.ReduceBy }).Run(true);
			return CommandResult.Success;
		}

		// The job must be stored as the active workspace first, because Start2 is reached through
		// GetActiveWorkspace.
		SceneState.SetActiveWorkspace(new ModelRenderJob(c, o, v));
		SceneState.GetActiveWorkspace().Start2(false);

		return CommandResult.BackgroundWorkStarted;
	}

	public override CommandResult Run(params string[] args)
	{
		HollowSettings o = new HollowSettings();
		if (!o.Parse(args))
		{
			return CommandResult.InvalidArguments;
		}

		// The command-line path has no UI, so both the log and message callbacks are passed as
		// null.
		return ExecuteAsync(null, null, o);
	}

	public override void Save()
	{
		var o = new HollowSettings();
		// The description comes from a freshly constructed HollowSettings, so it lists default
		// values, not any values parsed by Run.
		AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + o.DescribeProperties());
	}
}
