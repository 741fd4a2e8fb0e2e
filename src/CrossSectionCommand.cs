/*
 * Toggles whether the cross section is drawn. OnChanged flips the DrawCrossSection setting, and
 * Close then sets the icon, element type and read-only flag from the new value. The constructor
 * also calls Close, so the button matches the setting from the start.
 */
using System;
using SkiaSharp;

[ToolbarHint(CommandCategory.View, "With this tool you can toggle to fill in the cross section or to leave it empty and look inside your mesh. ", 0)]
internal sealed class CrossSectionCommand : Command
{
	public CrossSectionCommand() : base(EncodedStringTable.LookupString(-2032532488))
	{
		this.SetCategory(EncodedStringTable.LookupString(-2032442725));
		this.SetDescription(EncodedStringTable.LookupString(-2032442725));
		this.SetElementType(typeof(SaddleBrownShape));
		this.Close();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText0353();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText0353();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// The setting is flipped before Close runs, so Close reads the new value.
		SceneState.GetSettings().DrawCrossSection = !SceneState.GetSettings().DrawCrossSection;
		this.Close();
		MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
	}

	/// <summary>
	/// With DrawCrossSection on, the icon and element type come from ArcOverlay and read-only is
	/// false. With it off, both come from SaddleBrownShape and read-only is true.
	/// </summary>
	public override void Close()
	{
		SKBitmap icon;
		if (SceneState.GetSettings().DrawCrossSection)
		{
			icon = IconCache.GetIcon(typeof(ArcOverlay), null);
		}
		else
		{
			icon = IconCache.GetIcon(typeof(SaddleBrownShape), null);
		}
		this.SetIcon(icon);
		Type elementType = (SceneState.GetSettings().DrawCrossSection ? typeof(ArcOverlay) : typeof(SaddleBrownShape));
		this.SetElementType(elementType);
		this.SetReadOnly(!SceneState.GetSettings().DrawCrossSection);
	}
}
