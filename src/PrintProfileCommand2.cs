/*
 * Console command that selects a print profile. Run parses the arguments into PrintProfileOptions
 * and returns InvalidArguments if parsing fails. Otherwise ApplyPrintProfile selects the matching
 * profile on the current machine and logs its id and name. Save logs a usage line. The tag and the
 * description are the same string used as the category.
 */
using System;
using System.Linq;
using FCore.pelleria;

internal sealed class PrintProfileCommand2 : ElementBase2
{
	public PrintProfileCommand2() : base(EncodedStringTable.LookupString(-2032649536))
	{
		this.SetCategory(EncodedStringTable.LookupString(-2032649947));
		this.SetDescription(EncodedStringTable.LookupString(-2032649947));
		this.SetDirty(false);
		this.SetPreview(true);
		this.SetSortOrder(1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return EncodedStringTable.LookupString(-2032649947);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return EncodedStringTable.LookupString(-2032649947);
	}

	protected override void OnChanged(EventArgs e)
	{
		// Only forwards to the base; choosing a profile happens through Run.
		base.OnChanged(e);
	}

	public CommandResult ApplyPrintProfile(PrintProfileOptions options)
	{
		// Exactly one profile must match the id. Zero matches and duplicate ids both fail; for
		// example, two profiles sharing an id return Error and nothing is selected.
		if (Enumerable.Count(SceneState.GetMachine().printprofiles, profile => profile.PId.Equals(options.ProfileId)) != 1)
		{
			AppStartup.LogConsole(EncodedStringTable.LookupString(-2032649933));
			return CommandResult.Error;
		}
		SceneState.SelectPrintProfile(options.ProfileId);
		// The id and name are read back from SceneState after selection, so the log shows the
		// profile now in effect.
		AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634130) + SceneState.GetPrintProfile().PId.ToString() + EncodedStringTable.LookupString(-2032513257) + SceneState.GetPrintProfile().PName);
		return CommandResult.Success;
	}

	public override CommandResult Run(params string[] args)
	{
		PrintProfileOptions options = new PrintProfileOptions();
		if (!options.Parse(args))
		{
			return CommandResult.InvalidArguments;
		}
		return this.ApplyPrintProfile(options);
	}

	public override void Save()
	{
		PrintProfileOptions options = new PrintProfileOptions();
		// The usage line is the command name with a string-table substring removed, then a
		// separator, then the option usage text.
		AppStartup.LogConsole(this.GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + options.GetUsage());
	}
}
