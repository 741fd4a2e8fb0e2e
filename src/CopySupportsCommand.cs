/*
 * Defines a command that shows a dialog built around a sketch tool. When AppSettings.ShowDialog
 * returns true, it sets the interactive and waiting-for-input flags and may add a selection
 * presenter for a named scene node. The tool gets ResetBusyState as its callback, and that is the
 * only shown code that clears the waiting flag set here.
 */
using System;

[ImageAttribute(SettingsPage.Supports, "With the shell copy command for supports you can copy supports over one or more disjoint shells. The algoritm figures out shell orientation automatically based on best fit. This works ideal for chains/prongs and other repetitive patterns.", 0)]
sealed class CopySupportsCommand : CommandBase
{
	public CopySupportsCommand() : base(ResourceStrings.GetString(1582378868))
	{
		SetCategory(ResourceStrings.GetString(1582535688));
		SetName(ResourceStrings.GetString(1582449687));
		SetItemType(typeof(PresenterBase));
		DefaultSize = 1038;
		SetImage(ResourceStrings2.CopySupportsIcon());
	}

	override
	public string Code()
	{
		return ResourceStrings2.CopySupportsTitle();
	}

	public override string Description()
	{
		return ResourceStrings2.CopySupportsDescription();
	}

	protected override void OnChanged(EventArgs e)
	{
		var m = new SketchTool(ResourceStrings2.CopySupportsTitle(), new Action(ResetBusyState));
		m.SetEnabled(false);

		if (AppSettings.ShowDialog(m, false))
		{
			IsInteractive = true;
			IsWaitingForInput = true;
			// A presenter is added only when ClearToolIfNotOfType returns true. The node looked up
			// is named by the same resource string used for the category in the constructor.
			if (AppHost.GetToolHost().ClearToolIfNotOfType<SelectionPresenter>())
			{
				ISceneNode node = AppHost.SceneRoot.FindNode(ResourceStrings.GetString(1582535688), false);
				var presenter = new SelectionPresenter(node);
				AddEntry(presenter, node);
			}
		}
	}

	public void ResetBusyState()
	{
		IsWaitingForInput = false;
	}
}
