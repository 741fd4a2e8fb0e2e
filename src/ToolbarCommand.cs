/*
 * Toolbar command that calls ShiftOrigin on each displayed model with the X and Y of the table
 * center, then runs a workflow update.
 */
using System;
using Axtra3D.Bridge.SDK;
using FCore.objects;

/// <summary>
/// Command that centers the selected objects on the build table.
/// </summary>
[ImageAttribute(SettingsPage.Move, "This centers the selection on your build table and on z=0.", 0)]
internal sealed class ToolbarCommand : CommandBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings2.GetCommandCode();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Description()
	{
		return ResourceStrings2.GetCommandCode();
	}

	/// <summary>
	/// The label and the tooltip use the same resource string.
	/// </summary>
	public ToolbarCommand() : base(ResourceStrings.GetString(1582521829))
	{
		SetLabel(ResourceStrings.GetString(1582542963));
		SetTooltip(ResourceStrings.GetString(1582542963));
		SetItemType(typeof(TriangleMarkerDrawing));
		SetCategory(ResourceStrings2.GetCategoryText());
	}

	protected override void OnChanged(EventArgs a)
	{
		base.OnChanged(a);
		// With no displayed models, it only warns and returns.
		if (AppSettings.CountDisplayModels() == 0)
		{
			Profiler.WarnEmpty();
			return;
		}
		// IsSliceEnabled is true only while the models are being shifted, and it is reset before
		// the workflow update.
		AppSettings.IsSliceEnabled = true;
		foreach (RenderContext o in AppSettings.GetDisplayModels())
		{
			o.ShiftOrigin(true, AppSettings.ViewOptions.GetTableCenter().X, AppSettings.ViewOptions.GetTableCenter().Y);
		}
		AppSettings.IsSliceEnabled = false;
		AppSettings.RunWorkflowUpdate(false);
	}
}
