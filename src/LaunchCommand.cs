/// <summary>
/// After the edition check and base handling, refuses with a warning while the active workspace is
/// running. Otherwise it refreshes AppHost.lrz when models are loaded and starts
/// ConfigLoader.RunExport with a ModelExporter wired to the CompleteExport and PostLoadStatus
/// callbacks. When there is no active workspace, the running check is skipped. GetTag and
/// GetDescription return the same looked-up string.
/// </summary>
internal sealed class LaunchCommand : ElementBase2
{
	public LaunchCommand()
		: base(EncodedStringTable.LookupString(-2032649437))
	{
		SetCategory(EncodedStringTable.LookupString(-2032649461));
		SetDescription(EncodedStringTable.LookupString(-2032649461));
		SetElementType(typeof(CrossSupportShape));
	}

	public override string GetTag()
	{
		return EncodedStringTable.LookupString(-2032649461);
	}

	public override string GetDescription()
	{
		return EncodedStringTable.LookupString(-2032649461);
	}

	protected override void OnChanged(System.EventArgs e)
	{
		// Only the DordaNor edition continues. Every other edition returns before base handling
		// runs.
		if (ColorPalette.GetDownloadFolder() != FCore.WhiteLabel.DordaNor)
		{
			return;
		}
		base.OnChanged(e);
		if (SceneState.GetActiveWorkspace() != null)
		{
			bool isRunning = SceneState.GetActiveWorkspace().IsRunning();
			if (isRunning)
			{
				AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.ResourceText1282());
				return;
			}
		}
		if (PrintSessionLoader.GetHasLoadedModels())
		{
			AppHost.lrz.Refresh(System.EventArgs.Empty);
		}
		ExportContext2 exportContext = new ExportContext2(ConfigLoader.CompleteExport);
		LogCallback logCallback = new LogCallback(ConfigLoader.PostLoadStatus);
		ConfigLoader.RunExport(new ModelExporter(exportContext, logCallback));
	}
}
