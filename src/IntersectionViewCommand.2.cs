/// <summary>
/// Switches the view between the normal and the intersection selection mode whenever the command
/// changes state. OnChanged picks the new mode from IsVisible(), resets the tabs, stores the mode
/// in AppSettings.Selection and posts a ChangedMessage on the event bus. Reset repeats
/// IsVisible(poseChanged: true) while Selection is still Intersection.
/// </summary>
[ImageAttribute(SettingsPage.View, "When you switch to intersection mode only the supports that are still intersecting with the part are drawn as a mesh. This allows you to easily see where there are still intersections.", 0)]
internal sealed class IntersectionViewCommand : CommandBase4
{
	public IntersectionViewCommand()
		: base(ResourceStrings.GetString(1582521538))
	{
		SetLabel(ResourceStrings.GetString(1582451693));
		SetTooltip(ResourceStrings.GetString(1582451693));
		this.SetItemType(typeof(MarkerPainter));
		__n09ccaa8d69285215973080cb(FCore.fservices.KeyService.FKey.F7 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Shift | FCore.fservices.KeyService.FKey.Control);
	}

	public override string Code()
	{
		return ResourceStrings2.nin();
	}

	public override string __n2f613f4dfeabb1b45565e8fc()
	{
		return ResourceStrings2.nin();
	}

	protected override void OnChanged(System.EventArgs e)
	{
		base.OnChanged(e);
		if (IsVisible())
		{
			ResetTabs();
			AppSettings.Selection = bqz.Normal;
		}
		else
		{
			ResetTabs();
			// Only the switch into intersection mode calls IsVisible with poseChanged true; the
			// switch back to normal does not.
			IsVisible(poseChanged: true);
			AppSettings.Selection = bqz.Intersection;
		}
		EventBus.Instance().Register(new ChangedMessage());
	}

	public override void Reset()
	{
		// In normal mode Reset does nothing.
		if (AppSettings.Selection == bqz.Intersection)
		{
			IsVisible(poseChanged: true);
		}
	}
}
