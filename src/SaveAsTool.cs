/*
 * Provides the File command that exports the loaded work under a file name the user picks in a
 * save dialog.
 */
using System;
using System.Text;

[ImageAttribute("Save as", SettingsPage.File, "Save your work as a new file. Gives the ability to enter a filename.", 0) ]
internal sealed class SaveAsTool : CommandBase
{
	/// <summary>
	/// Constructor
	/// </summary>
	public SaveAsTool() : base(ResourceStrings.GetString(1582518733)) 
	{
		SetLabel(ResourceStrings.GetString(1582534353));
		SetTooltip(ResourceStrings.GetString(1582534353));
		SetItemType(typeof(PolygonSetup));
		IsReadOnly(true);
		SetCategory(ResourceStrings2.FileCategory());
	}

	public override string Code()
	{
		return ResourceStrings2.SaveAsName();
	}

	public override string Description()
	{
		return ResourceStrings2.SaveAsName();
	}

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // With no loaded models, a message is shown and no dialog opens.
        if (AppSettings.LoadedModels.Count == 0)
        {
            AppHost.GetMain().ShowGlobalMessage(ResourceStrings2.NoModelMessage());
            return;
        }
        using (IDocumentSession sfd = AppHost.Locator.GetSettingsStore())
        {
            sfd.Code(ResourceStrings2.SaveAsName());
            sfd.SaveRecords(AppHost.GetFileFilters(), false);
            // Preselects the filter index used last time; only a confirmed dialog writes the
            // chosen index back, so cancelling keeps the old one.
            sfd.Revision(AppSettings.GetSettings().SaveDialogFilterIndex);

            if (sfd.IsOpen())
            {
                AppSettings.GetSettings().SaveDialogFilterIndex = sfd.Revision();
                string selectedFile = sfd.Path();
                // Export runs only after IsOpen reports a confirmed dialog, inside the using block
                // that disposes the session.
                FileWorkflow.ExportFile(selectedFile, false, false);
            }
        }
    }
}
