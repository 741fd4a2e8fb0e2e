/*
 * Offers recently opened files as menu actions. GetActions turns each path in the scene's
 * RecentFiles into an action whose text and value are both that path. ScheduleRefresh pushes a
 * fresh list to each child's ActionsChanged handler on the UI thread. OnChanged opens the path
 * carried by an ObjectEventArgs payload.
 */
using System;
using System.Collections.Generic;

[ToolbarHint(
	"Recent files", 
	CommandCategory.File,
	"Recently opened files",
	0
	)]
internal sealed class RecentFilesCommand : ElementBase2
{
	public RecentFilesCommand() : base(EncodedStringTable.LookupString(-2032649095))
	{
		SetCategory(EncodedStringTable.LookupString(-2032480593));
		SetDescription(EncodedStringTable.LookupString(-2032480593));
		SetElementType(typeof(PolygonSample2));
		SetPreview(false);
		SetSortOrder(1);
		Priority = 1165;
		SetPrintable(false);
		SetHelpText(LocalizedStrings.LocalizedText291());
	}

	public override string GetTag() => LocalizedStrings.LocalizedText1432();

	public override string GetDescription() => LocalizedStrings.LocalizedText1432();

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);

		if (e is ObjectEventArgs l)
		{
			var args = new PathSettings();

			// A null payload leaves nothing to open, and event args of any other type are ignored
			// entirely.
			if (l.GetPayload() == null)
			{
				return;
			}

			args.Path = ListUtil.ToPathString(l.GetPayload());
			CommandRegistry.Window.OpenPath(args);
		}
	}

	public void ScheduleRefresh()
	{
		SelectionHelper.InvokeOnUiThread(() =>
		{
			foreach (ElementEvents cds in GetChildren())
			{
				if (cds.ActionsChanged != null)
				{
					// GetActions is called again for each child, so every handler receives its own
					// list.
					cds.ActionsChanged(GetActions());
				}
			}

		});
	}

	public override List<MenuAction> GetActions()
	{
		var list = new List<MenuAction>();

		// A null recent-files list yields an empty menu rather than an exception.
		if (SceneState.GetSettings().RecentFiles == null)
		{
			return list;
		}

		foreach (string file in SceneState.GetSettings().RecentFiles)
		{
			list.Add(new MenuAction
			{
				Text = file,
				Value = file
				
			});
		}

		return list;
	}
}
