/*
 * Toolbar command that toggles the scene's DrawPrintibility setting and keeps its icon, element
 * type and read-only state in step with it. Triggering it flips the flag, refreshes the command's
 * look through Close, invalidates every scene object group, reruns shadow rendering on each model
 * and publishes an OptionFlags message.
 */
using FCore.objects;
using SkiaSharp;
using System;

/// <summary>
/// Shows under support areas
/// </summary>
[ToolbarHint(CommandCategory.View, "With the printability command you can detect and view under supported area's. They will highlight with a color different on your model. This is a coarse method to see if your model has enough supports.", 0)]
internal sealed class PrintabilityCommand : Command
{
	public PrintabilityCommand()
		: base(EncodedStringTable.LookupString(-2032649190))
	{
		SetCategory(EncodedStringTable.LookupString(-2032437095));
		SetDescription(EncodedStringTable.LookupString(-2032437023));
		SetElementType(typeof(ArcDemoPanel));
		// Syncs the icon and element type with the current setting at construction, replacing the
		// ArcDemoPanel type set just above.
		Close();
	}

	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText1022();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText1032();
	}

	protected override void OnChanged(EventArgs a)
	{
		base.OnChanged(a);
		SceneState.GetSettings().DrawPrintibility = !SceneState.GetSettings().DrawPrintibility;
		// Close runs after the flip so the icon and type reflect the new value.
		Close();
		foreach (ObjectGroup o in SceneState.stlObjects)
		{
			o.Invalidate();
		}
		// The view's models rerun their analysis with or without the map (PrintabilityCommand.2.cs: AppSettings.Models).
		foreach (RenderContext model in AppSettings.Models)
		{
			model.RenderShadow();
		}
		MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
	}

	public override void Close()
	{
		SKBitmap image;
		if (!SceneState.GetSettings().DrawPrintibility)
		{
			image = IconCache.GetIcon(typeof(GaugeCanvas), null);
		}
		else
		{
			image = IconCache.GetIcon(typeof(PrintabilityIcon), null);
		}
		SetIcon(image);
		Type type = typeof(GaugeCanvas);
		if (SceneState.GetSettings().DrawPrintibility)
		{
			type = typeof(PrintabilityIcon);
		}
		SetElementType(type);
		// The command becomes read-only while printability drawing is on.
		SetReadOnly(SceneState.GetSettings().DrawPrintibility);
	}
}
