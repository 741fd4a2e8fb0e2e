/*
 * Saves the current settings to a file path, reached either interactively or from string
 * arguments. OnChanged opens a session from AppStartup.dialogFactory with a single TemplateEntry,
 * and if the session reports open it uses its name as the path. Run parses the arguments into a
 * PathConfig instead. Both routes end in Export, which writes SceneState.GetSettings() through
 * SettingsManager.SaveSettings and reports the outcome through the error logger. Save only prints
 * usage text to the console.
 */
using System.Collections.Generic;

[ToolbarHint("Export Configuration", CommandCategory.File, "Will export your current configuration as an .xml file.", 0)]
internal sealed class ExportConfigurationCommand : ElementBase2
{
	public ExportConfigurationCommand()
		: base(EncodedStringTable.LookupString(-2032531723))
	{
		SetCategory(EncodedStringTable.LookupString(-2032499235));
		SetDescription(EncodedStringTable.LookupString(-2032499235));
		SetElementType(typeof(FrameBorderDrawing));
		SetHelpText(LocalizedStrings.rix());
		SetPreview(true);
	}

	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText2032499235();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText2032499235();
	}

	protected override void OnChanged(System.EventArgs e)
	{
		// Export runs inside the using block, so the session is disposed only after the export has
		// finished and its message has been shown.
		using (IReportWriter writer = AppStartup.dialogFactory.CreateSession())
		{
			writer.WriteEntries(new System.Collections.Generic.List<TemplateEntry> { new TemplateEntry(EncodedStringTable.LookupString(-2032662590), EncodedStringTable.LookupString(-2032662572)) }, false);
			// When IsOpen returns false, nothing is exported and no message is shown.
			if (writer.IsOpen())
			{
				PathConfig pathConfig = new PathConfig();
				pathConfig.Path = writer.GetName();
				Export(pathConfig);
			}
		}
	}

	public CommandResult Export(PathConfig parsedArguments)
	{
		// A null or empty path is logged to the console and returns Error before any settings are
		// read or written.
		if (System.String.IsNullOrEmpty(parsedArguments.Path) || parsedArguments.Path.Length == 0)
		{
			AppStartup.LogConsole(EncodedStringTable.LookupString(-2032663008));
			return CommandResult.Error;
		}
		try
		{
			// Any exception from reading or saving the settings is caught below, shown with its
			// message, and turned into Error.
			SettingsManager.SaveSettings(SceneState.GetSettings(), parsedArguments.Path);
			AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText3242() + EncodedStringTable.LookupString(-2032513257) + parsedArguments.Path, LocalizedStrings.LocalizedText2312());
			return CommandResult.Success;
		}
		catch (System.Exception ex)
		{
			AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032499183() + EncodedStringTable.LookupString(-2032513939) + ex.Message);
		}
		return CommandResult.Error;
	}

	public override CommandResult Run(params System.String[] args)
	{
		PathConfig pathConfig = new PathConfig();
		// Unparseable arguments give InvalidArguments, which keeps them apart from the Error that
		// Export returns for an empty path or a failed save.
		if (!pathConfig.ReadArguments(args))
		{
			return CommandResult.InvalidArguments;
		}
		return Export(pathConfig);
	}

	public override void Save()
	{
		PathConfig obj = new PathConfig();
		// Despite its name, this writes nothing to disk. It prints the command name, with one
		// substring removed, followed by the PathConfig property description.
		AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), System.String.Empty) + EncodedStringTable.LookupString(-2032513257) + obj.DescribeProperties());
	}
}
