/*
 * Runs the New command: with an empty undo stack the workspace resets at once, otherwise the user
 * is asked about unsaved changes first. Yes hands off to the save command, No resets directly, and
 * Cancel leaves everything as it is; in every case but Cancel the view bounds are reset last.
 */
using System;
using System.Windows.Forms;
using FCore.fext;
using FCore.fext.fcit;
using FCore.fservices;
using FCore.fwf;
using FCore.io;
using FCore.ui;
using FCore.ui.controls;
using FCore.ui.customControls;
using FCore.ui.trigger;
using FCore.ui.viewBase;
using SkiaSharp;

[ImageAttribute("New", SettingsPage.File, "Start with a new blank document.", 0)]
internal sealed class NewDocumentCommand2 : CommandBase
{
	public NewDocumentCommand2()
		: base(ResourceStrings.GetString(1582518450))
	{
		SetLabel(ResourceStrings.GetString(1582432516));
		SetTooltip(ResourceStrings.GetString(1582432516));
		SetItemType(typeof(BracketIcon));
		SetShortcut(KeyService.FKey.Escape | KeyService.FKey.F3 | KeyService.FKey.F7 | KeyService.FKey.A | KeyService.FKey.Control);
		SetCategory(ResourceStrings2.NewDocument());
	}

	public override string Code()
	{
		return ResourceStrings2.NewDocument();
	}

	public override string Description()
	{
		return ResourceStrings2.NewDocument();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		if (AppSettings.UndoStack.GetCount() == 0)
		{
			FileWorkflow.ResetWorkspace();
		}
		else
		{
			bool? flag = AppHost.GetErrorLogger().AskYesNoCancel(ResourceStrings2.UnsavedChangesTitle(), ResourceStrings2.UnsavedChangesQuestion());
			if (!flag.HasValue)
			{
				// Cancel returns here, so the view reset at the end is skipped too.
				return;
			}
			if (flag.Value)
			{
				// Yes saves first; the save's end resets the workspace (FileWorkflow.ResetRequested).
				CommandRegistry.SaveCommand.Execute(true, false);
			}
			else if (!flag.Value && flag.HasValue)
			{
				FileWorkflow.ResetWorkspace();
			}
		}
		// Runs after the reset, or after the save was started.
		CommandRegistry.ViewportResetCommand.ApplyViewBounds(null, null);
	}
}
