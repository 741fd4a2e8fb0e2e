/*
 * Saves the current work. The constructor sets the name, icon, item type, shortcut and
 * description. The two bool overloads set FileWorkflow's reset and refresh flags and then execute
 * the command. OnChanged performs the save: it warns when there are no models, hands off to
 * another command for one white-label setting when a base path exists, asks for a path through a
 * save dialog when no file is current, and otherwise exports to the current path.
 */
using System;

[ImageAttribute("Save", SettingsPage.File, "Save your work as the current file. Gives the ability to enter a filename if the current work hasn't been saved yet.", 0)]
internal sealed class SaveCommand2 : CommandBase {
	public SaveCommand2() : base(ResourceStrings.GetString(1582518563)) {
		SetName(ResourceStrings.GetString(1582534364));
		SetIcon(ResourceStrings.GetString(1582534364));
		SetItemType(typeof(PrintHandler));
		SetShortcut(FCore.fservices.KeyService.FKey.F1 | FCore.fservices.KeyService.FKey.F15 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
		SetDescription(ResourceStrings2.SaveTitle());
	}

	/// <summary>
	/// Code and Caption return the same title.
	/// </summary>
	public override string Code() {
		return ResourceStrings2.SaveTitle();
	}

	public override string Caption() {
		return ResourceStrings2.SaveTitle();
	}

	// Names the registry's callers use: the open's save first (CommandRegistry.Save.SaveWithFlags), the new document's (CommandRegistry.SaveCommand.Execute).
	public void SaveWithFlags(bool resetRequested, bool refreshRequested) => SetSaveFlags(resetRequested, refreshRequested);
	public void Execute(bool resetRequested, bool refreshRequested) => SetSaveFlags(resetRequested, refreshRequested);

	/// <summary>
	/// The flags are assigned before Execute runs and are not restored afterwards.
	/// </summary>
	public void SetSaveFlags(bool resetRequested, bool refreshRequested) {
		FileWorkflow.ResetRequested = resetRequested;
		FileWorkflow.RefreshRequested = refreshRequested;
		Execute(System.EventArgs.Empty);
	}

	protected override void OnChanged(System.EventArgs e) {
		base.OnChanged(e);
		// With no models nothing is written, and the user is only warned.
		if (AppSettings.Models.Count == 0)
		{
			AppHost.Messages().ShowWarning(ResourceStrings2.NothingToSaveMessage());
			return;
		}
		// Both conditions must hold; the save is then left entirely to FileCommand14.
		if (ThemeConfig.GetWhiteLabel() == FCore.WhiteLabel.DordaNor && !string.IsNullOrEmpty(ActiveWork.GetBasePath()))
		{
			CommandRegistry.FileCommand14.Execute(new System.EventArgs());
			return;
		}
		// The dialog starts on the stored filter index. The index is saved and the file exported
		// only when IsOpen returns true, and the using block disposes the session either way.
		if (string.IsNullOrEmpty(FileWorkflow.GetCurrentFilePath()))
		{
			using (IDocumentSession session = AppHost.Dialogs.CreateSaveFileDialog())
			{
				session.Code(ResourceStrings2.SaveTitle());
				session.SaveRecords(AppHost.FileFilters(), false);
				session.Revision(AppSettings.GetSettings().SaveDialogFilterIndex);
				if (session.IsOpen())
				{
					AppSettings.GetSettings().SaveDialogFilterIndex = session.Revision();
					FileWorkflow.ExportFile(session.Path(), false, false);
				}
			}
			return;
		}
		// When a path is already known, the file is exported to it directly with no dialog.
		FileWorkflow.ExportFile(FileWorkflow.GetCurrentFilePath(), false, false);
	}
}
