using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

[ToolbarHint("Export to Program as .stl", CommandCategory.File, "Will export the selected models to a temporary file and then opens a program of choice with these files.\r\nThis can be used if your printer has a proprietary file format. ", 0)]
internal sealed class ExportToProgramCommand : ElementBase2
{
	public ExportToProgramCommand()
		: base(EncodedStringTable.LookupString(-2032531952))
	{
		SetCategory(EncodedStringTable.LookupString(-2032478629));
		SetDescription(EncodedStringTable.LookupString(-2032478629));
		SetElementType(typeof(TriangleSketch));
		SetModified(true);
		SetHelpText(LocalizedStrings.LocalizedText2032478615());
		SetPrintable(false);
	}

	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText2032478629();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText2032478629();
	}

	/// <summary>
	/// An ObjectEventArgs payload (the scene layer's pick) is passed on to its Stl link; a program
	/// picked in the window's menu (FileOpenedEventArgs, the sub-item's description) goes to the
	/// window's Stl link, which exports the window's parts. Other event args only reach the base handler.
	/// </summary>
	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		if (e is ObjectEventArgs objectEventArgs)
		{
			AppHost.lse.nej(objectEventArgs.GetPayload().ToString());
		}
		else if (e is FileOpenedEventArgs picked)
		{
			CommandRegistry.StlLink.ExportMesh(picked.GetValue().ToString());
		}
	}

	/// <summary>
	/// The window's menu lists the configured programs (GetActions) as its sub-items: the file name
	/// as title, the full path as the description a click hands on.
	/// </summary>
	public override List<PreviewItem> Children()
	{
		List<PreviewItem> items = new List<PreviewItem>();
		foreach (MenuAction action in GetActions())
		{
			items.Add(new PreviewItem { Thumbnail = action.IconImage, Title = action.Caption, Description = action.ItemValue });
		}
		return items;
	}

	/// <summary>
	/// One action per configured program, holding its icon, full path and file name.
	/// </summary>
	public override List<MenuAction> GetActions()
	{
		List<MenuAction> list = new List<MenuAction>();
		List<string> programs = AppStartup.GetCommandRouter().GetFilePaths(EncodedStringTable.LookupString(-2032511765));
		foreach (string program in programs)
		{
			// A program whose icon or name cannot be read is logged and skipped, so the other
			// programs still appear.
			try
			{
				SKBitmap icon = AppStartup.GetCommandRouter().GetProgramIcon(program);
				string fileName = Path.GetFileName(program);
				MenuAction action = new MenuAction();
				action.IconImage = icon;
				action.ItemValue = program;
				action.Caption = fileName;
				list.Add(action);
			}
			catch (Exception ex)
			{
				DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032662922) + ex.Message);
			}
		}
		// Expansion is turned off only when no program is configured; if every entry fails, the
		// state is left as it is.
		if (programs.Count == 0)
		{
			SetExpanded(false);
		}
		return list;
	}
}
