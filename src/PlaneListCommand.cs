/*
 * Menu command that shares one string for its code and description text and, when changed, calls
 * peh for a DataBoundControl.
 */
using System;

internal sealed class PlaneListCommand : CommandBase
{
	public PlaneListCommand()
		: base(ResourceStrings.GetString(1582489755))
	{
		SetLabel(ResourceStrings.GetString(1582489789));
		SetTooltip(ResourceStrings.GetString(1582489789));
		DefaultSize = 1185;
		SetCategory(ResourceStrings2.mvp());
		SetItemType(typeof(ImageIcon));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings2.nkv();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override string GetDescriptionText()
	{
		return ResourceStrings2.nkv();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// The bool that peh returns is ignored here.
		AppHost.ajpy().peh<DataBoundControl>();
	}
}
