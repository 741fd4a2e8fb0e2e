/*
 * Writes a one-line report for each loaded model to the host output, and writes the command's help
 * text on commit. Execute only reads model data and always returns Success, and with no loaded
 * models it writes nothing.
 */
using System;
using FCore.objects;

internal sealed class ItemReportTool : CommandBase
{
	public ItemReportTool()
		: base(ResourceStrings.GetString(1582375998))
	{
		SetLabel(ResourceStrings.GetString(1582375975));
		SetTooltip(ResourceStrings.GetString(1582375975));
		IsLocked(false);
		SetIsLoaded(true);
		SetIndex(0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings2.ItemReportToolCode();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Description()
	{
		return ResourceStrings2.ItemReportToolCode();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
	}

	public override CommandResult Execute(params string[] args)
	{
		foreach (RenderContext item in AppSettings.LoadedModels)
		{
			Guid idBox = item.Id;
			// Each line joins the model id, name, total size, and the min and max corners of its
			// secondary box, with resource strings placed between the fields. One resource string
			// is used as the number format for both the size and the vectors.
			AppHost.WriteLine(string.Concat(idBox.ToString(), ResourceStrings.GetString(1582504114), item.Name, ResourceStrings.GetString(1582504114), item.GetTotalSize().ToString(ResourceStrings.GetString(1582503692)), ResourceStrings.GetString(1582376151), GeometryExtensions.FormatVector3d(item.GetSecondaryBox().GetMin(), ResourceStrings.GetString(1582503692)), ResourceStrings.GetString(1582376132), GeometryExtensions.FormatVector3d(item.GetSecondaryBox().GetMax(), ResourceStrings.GetString(1582503692))));
		}
		return CommandResult.Success;
	}

	public override void Commit()
	{
		// The help text (Description, which this command overrides) is logged with every occurrence of one resource string removed.
		AppHost.WriteLine(Description().Replace(ResourceStrings.GetString(1582527902), string.Empty));
	}
}
