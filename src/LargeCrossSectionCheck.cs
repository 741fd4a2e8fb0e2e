/*
 * Toggles the large cross section display on and off as a command. Each change flips the shared
 * setting, then Reset makes the icon, item type and visibility match the new value. After that,
 * every loaded model re-renders its shadow and a change message is posted. Reset reads only the
 * setting, so it can run at any time.
 */
using System;
using FCore.objects;

[ImageAttribute(SettingsPage.View, "Large cross sections can create excessive release forces in 3d printer operation. Forces are usually correlated to \r\nthe circumference of a part and/or the surface area of a part. If one or both are large then the release force will be large. For both a maximum can be set. ", 0)]
internal sealed class LargeCrossSectionCheck : CommandBase2
{
	public LargeCrossSectionCheck()
		: base(ResourceStrings.GetString(1582374228))
	{
		AssignLabel(ResourceStrings.GetString(1582442823));
		AssignTooltip(ResourceStrings.GetString(1582442823));
		// Reset below replaces this item type when the setting is off.
		AssignItemType(typeof(CurveShape));
		Reset();
		ToolbarOrder = 1248;
	}

	public override string Code()
	{
		return ResourceStrings2.mtf();
	}

	public override string GetDescriptionText()
	{
		return ResourceStrings2.mtf();
	}

	/// <summary>
	/// The flip happens after the base handler runs, so the setting is inverted on each change.
	/// </summary>
	protected override void OnChanged(EventArgs a)
	{
		base.OnChanged(a);
		AppSettings.GetSettings().ShowLargeCrossSections = !AppSettings.GetSettings().ShowLargeCrossSections;
		Reset();
		// Shadows are redrawn for every loaded model so the new setting shows in all of them at
		// once.
		foreach (RenderContext item in AppSettings.LoadedModels)
		{
			item.RenderShadow();
		}
		EventBus.Instance().Register(new ChangedMessage(true, false, false, false, false, true));
	}

	/// <summary>
	/// With the setting on, the icon and item type come from CurveShape; with it off, both come
	/// from DiamondPattern.
	/// </summary>
	public override void Reset()
	{
		if (AppSettings.GetSettings().ShowLargeCrossSections)
		{
			SetPreviewImage(TypeHelper.GetIcon(typeof(CurveShape), null));
		}
		else
		{
			SetPreviewImage(TypeHelper.GetIcon(typeof(DiamondPattern), null));
		}
		AssignItemType(AppSettings.GetSettings().ShowLargeCrossSections ? typeof(CurveShape) : typeof(DiamondPattern));
		SetIsVisible(AppSettings.GetSettings().ShowLargeCrossSections);
	}
}
