/*
 * Registers a mirroring command on the Move settings page for ShapeDrawing items. The label and
 * tooltip share one string, and Code and GetDescriptionText return one same value. After base
 * handling, OnChanged checks AppHost.ajpy().peh<RenderSettingsPanel>(). When that returns true, it
 * adds a RenderSettingsPanel entry.
 */
using System;

[ImageAttribute(SettingsPage.Move, "Mirroring allows you to create a mirror of the part in a chosen axis. This can be handy if you are printing mechanical parts that need a mirrored duplicate. You only have to support your part once in this case, saving you work.")]
internal sealed class MirrorTool2 : CommandBase
{
	public MirrorTool2()
		: base(ResourceStrings.GetString(1582521731))
	{
		SetLabel(ResourceStrings.GetString(1582531286));
		SetTooltip(ResourceStrings.GetString(1582531286));
		SetItemType(typeof(ShapeDrawing));
		SetCategory(ResourceStrings2.nfn());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings2.lyy();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescriptionText()
	{
		return ResourceStrings2.lyy();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		if (AppHost.ajpy().peh<RenderSettingsPanel>())
		{
			// The node is found with the same string used for the label and tooltip. That one node
			// is passed both to the new panel and to AddEntry.
			ISceneNode node = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582531286), false);
			RenderSettingsPanel panel = new RenderSettingsPanel(node);
			AddEntry(panel, node);
		}
	}
}
