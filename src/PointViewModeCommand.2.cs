/*
 * Toggles the point viewing mode for CircleMarkerAnnotation items. OnChanged resets the tabs on
 * both paths. It then either clears the shared AppSettings.Selection to the default bqz value or
 * marks the command visible and sets Selection to bqz.Points. Either way it registers a
 * ChangedMessage on the event bus.
 */
using System;
using FCore.fservices;

[ImageAttribute(SettingsPage.View, "You can also change the viewing mode to 'point' mode. This will only show the support's contact points on the object. You can drag these freely and they will snap back to the object to stay attached.")]
internal sealed class PointViewModeCommand : CommandBase4
{
	public PointViewModeCommand()
		: base(ResourceStrings.GetString(1582521557))
	{
		SetLabel(ResourceStrings.GetString(1582437076));
		SetTooltip(ResourceStrings.GetString(1582437076));
		SetItemType(typeof(CircleMarkerAnnotation));
		__n09ccaa8d69285215973080cb(KeyService.FKey.F3 | KeyService.FKey.A | KeyService.FKey.Control);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings2.miy();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string __n2f613f4dfeabb1b45565e8fc()
	{
		return ResourceStrings2.miy();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		if (IsVisible())
		{
			ResetTabs();
			AppSettings.Selection = default(bqz);
		}
		else
		{
			ResetTabs();
			IsVisible(true);
			AppSettings.Selection = bqz.Points;
		}
		// Sent on both paths, so listeners hear about entering and leaving the mode alike.
		EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
	}

	public override void Reset()
	{
		// Restores visibility whenever the shared Selection is still bqz.Points.
		if (AppSettings.Selection == bqz.Points)
		{
			IsVisible(true);
		}
	}
}
