/*
 * Command that writes the bounds of selected parts to the console. Run parses its arguments into a
 * PartFilter and returns InvalidArguments without logging if parsing fails; otherwise LogSelection
 * logs each selected part's primary bounds when PartOnly is set, or its secondary bounds if not,
 * and reports Success. Save logs the command's name and the properties of a freshly created
 * filter.
 */
using FCore.objects;
using System;

internal sealed class SelectionLogCommand : ElementBase2
{
	public SelectionLogCommand()
		: base(EncodedStringTable.LookupString(-2032633235))
	{
		SetCategory(EncodedStringTable.LookupString(-2032633226));
		SetDescription(EncodedStringTable.LookupString(-2032633226));
		// The command starts not dirty, in preview mode, at sort order 2.
		SetDirty(false);
		SetPreview(true);
		SetSortOrder(2);
	}

	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText266();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText266();
	}

	protected override void OnChanged(EventArgs a)
	{
		base.OnChanged(a);
	}

	public CommandResult LogSelection(PartFilter filter)
	{
		foreach (ObjectGroup stlObject in filter.selectedParts)
		{
			if (filter.PartOnly)
			{
				AppStartup.LogConsole(stlObject.GetPrimaryBounds().ToString());
				continue;
			}
			AppStartup.LogConsole(stlObject.GetSecondaryBounds().ToString());
		}
		return CommandResult.Success;
	}

	public override CommandResult Run(params string[] args)
	{
		var filter = new PartFilter();
		if (!filter.TryParse(args)) return CommandResult.InvalidArguments;

		return LogSelection(filter);
	}

	public override void Save()
	{
		var filter = new PartFilter();
		// The filter here is new and unparsed, so its default properties are what get described.
		AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + filter.DescribeProperties());
	}
}
