/// <summary>
/// Registers a collapsed command for the PolygonTestPattern item type at toolbar order 1159.
/// </summary>
internal sealed class ToolRegistration : CommandBase
{
    public ToolRegistration() : base(ResourceStrings.GetString(1582374554))
    {
        AssignLabel(GetDisplayName());
        AssignTooltip(GetDescriptionText());
        AssignItemType(typeof(PolygonTestPattern));
        SetIsCollapsed(true);
        AssignCategory(ResourceStrings2.ljz());
        IsLocked(false);
        ToolbarOrder = 1159;
    }

	public override string Code()
	{
		return ResourceStrings.GetString(1582374591);
	}

	public override string GetDescriptionText()
	{
		return ResourceStrings.GetString(1582374562);
	}

	protected override void OnChanged(System.EventArgs e)
	{
		base.OnChanged(e);
		// After the base handler runs, a SupportColumnDesigner is created only when
		// peh<SupportColumnDesigner>() returns true, using the node the locator returns for a
		// resource key.
		if (AppHost.ajpy().peh<SupportColumnDesigner>())
		{
			ISceneNode node = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582374758), true);
			SupportColumnDesigner designer = new SupportColumnDesigner(node);
			ActivateEntry(designer, node);
		}
	}
}
