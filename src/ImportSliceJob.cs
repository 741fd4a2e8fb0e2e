using System;

[ToolbarHint("Import slice job", CommandCategory.Job, "Import a slice job file into the software to view.\r\nSupported formats are all available formats for export.", 0)]
internal sealed class ImportSliceJob : ElementBase2
{
    public ImportSliceJob()
        : base(EncodedStringTable.LookupString(-2032663997))
    {
        SetCategory(EncodedStringTable.LookupString(-2032488810));
        SetDescription(EncodedStringTable.LookupString(-2032488810));
        SetModified(false);
        SetCompressed(true);
        SetElementType(typeof(ArcPattern));
        SetHelpText(LocalizedStrings.LocalizedText291());
        // With no entries in ColorPalette.FileTypeTemplates the element starts collapsed, and OnChanged shows no
        // dialog.
        if (ColorPalette.FileTypeTemplates.Count == 0)
        {
            SetExpanded(false);
        }
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText159();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText159();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        if (ColorPalette.FileTypeTemplates.Count != 0)
        {
            using DialogBase fileDialog = AppStartup.dialogFactory.CreateBuffer();
            // ColorPalette.FileTypeTemplates is passed to the file dialog, and nothing happens unless the dialog
            // returns true.
            if (fileDialog.PickFile(ColorPalette.FileTypeTemplates, true, false, LocalizedStrings.ResourceText159(), -1))
            {
                using ProgressDialog progress = new ProgressDialog(AppStartup.dialogFactory.CreateDirectoryStore(EncodedStringTable.LookupString(-2032662938), true), LocalizedStrings.ResourceText159());
                IProgressReporter loadTask = new DataLoadTask(new MessageCallback(progress.ShowResult), new LogCallback(progress.UpdateStatus), fileDialog.GetPickedFile(), false);
                progress.Attach(loadTask);
                // On a null result the job list and the scene are left untouched.
                if (progress.Result != null)
                {
                    PrintJob job = (PrintJob)progress.Result;
                    // Every existing job is disabled before the new one is added. Slicing is
                    // refreshed and SliceJobImportedMessage is published only after the list has changed.
                    foreach (PrintJob item in SceneState.extraObjects)
                    {
                        item.SetEnabled(false);
                    }

                    SceneState.extraObjects.Add(job);
                    SceneState.RefreshSlicing();
                    MessageBus.GetInstance().Publish(new SliceJobImportedMessage());
                }
            }
        }
    }
}
