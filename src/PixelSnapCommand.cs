/*
 * Toggles pixel snap. OnChanged flips the PixelSnap setting, publishes OptionFlags, and calls
 * Close to bring the icon, element type and read-only flag in line with the setting. The
 * constructor calls Close as well, so the initial look follows the stored setting.
 */
using System;
using SkiaSharp;

[ToolbarHint(CommandCategory.View, "With pixelsnap on the parts dragged on the build platform the boundingbox of a part automatically aligns to nearest pixel. ", 0)]
internal sealed class PixelSnapCommand : Command
{
	public PixelSnapCommand() : base(EncodedStringTable.LookupString(-2032648762))
	{
		this.SetCategory(EncodedStringTable.LookupString(-2032480257));
		this.SetDescription(EncodedStringTable.LookupString(-2032435960));
		this.SetElementType(typeof(CheckerboardPage));
		this.Close();
		this.Priority = 1118;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText0402();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText0412();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// The setting is flipped before Close runs, so Close shows the new state.
		SceneState.GetSettings().PixelSnap = !SceneState.GetSettings().PixelSnap;
		this.Close();
		MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
	}

	public override void Close()
	{
		// Both the element type and the icon come from CheckerboardPage when snap is on and from
		// PatternPreview when it is off.
		Type elementType = (SceneState.GetSettings().PixelSnap ? typeof(CheckerboardPage) : typeof(PatternPreview));
		this.SetElementType(elementType);
		SKBitmap icon = (SceneState.GetSettings().PixelSnap ? IconCache.GetIcon(typeof(CheckerboardPage), null) : IconCache.GetIcon(typeof(PatternPreview), null));
		this.SetIcon(icon);
		// Here the read-only flag equals the setting: snap on gives true.
		this.SetReadOnly(SceneState.GetSettings().PixelSnap);
	}
}
