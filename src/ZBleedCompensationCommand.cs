/// <summary>
/// Sets up a read-only mesh command whose help text covers z bleed correction, and whose state
/// change can open a MeasurementPanel. Code and GetDescriptionText return fixed resource strings.
/// OnChanged first runs the base handling. Then, only when
/// AppHost.ajpy().peh&lt;MeasurementPanel&gt;() returns true, it builds the panel on a node from
/// AppHost.Locator and adds it with AddEntry.
/// </summary>
[ImageAttribute(SettingsPage.Mesh, "\r\nIf you notice in arches of your printed models you have to much material there is a change that you experience 'z bleed'. \r\nThe light penetrates to deep into the resin thereby exposing extra material in other layers than the current projected layer. \r\nYou can try to reduce this over exposure by applying a little correction.\r\n<br /><br />\r\nThis setting or command applies a correction to prevent over exposure of downward facing surfaces. \r\nIt compresses the mesh in vertical direction depending on face angle. A full downward face gets the full correction. A partially downward face only \r\n<br /><br />\r\nMake sure when using this function as a command in the editor that it is not enabled as a setting in the print profile. This would result in double correction.\r\n", 0)]
internal sealed class ZBleedCompensationCommand : CommandBase
{
	public ZBleedCompensationCommand()
		: base(ResourceStrings.GetString(1582522112))
	{
		SetLabel(ResourceStrings.GetString(1582542183));
		SetTooltip(ResourceStrings.GetString(1582542097));
		// The command is marked read-only and given ColorRingScene as its item type.
		this.IsReadOnly(true);
		this.SetItemType(typeof(ColorRingScene));
	}

	public override string Code()
	{
		return ResourceStrings2.kof();
	}

	public override string GetDescriptionText()
	{
		return ResourceStrings2.kog();
	}

	protected override void OnChanged(System.EventArgs e)
	{
		base.OnChanged(e);
		if (AppHost.ajpy().peh<MeasurementPanel>())
		{
			// The same node is passed both to the new panel and to AddEntry, so the entry and the
			// panel share it.
			ISceneNode node = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582453025), syncInvoke: false);
			MeasurementPanel panel = new MeasurementPanel(node);
			AddEntry(panel, node);
		}
	}
}
