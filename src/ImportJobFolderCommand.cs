/*
 * Lets the user pick a folder, starting at the desktop, and imports it as an image data source. A
 * FolderImportJob is attached to a PageEditor and sends values and log text to it. When the editor
 * ends with a result, every existing data source is deactivated, the new one is added, visibility
 * is updated and a viewport message is published. The editor is disposed after a confirmed
 * selection, and the dialog is always disposed.
 */
using System;

[ImageAttribute("Import job folder", SettingsPage.Job, "Import a slice job folder into the software to view. This automatically detects image files as layers inside the slice folder.", 0)]
internal sealed class ImportJobFolderCommand : CommandBase
{
    public ImportJobFolderCommand() : base(ResourceStrings.GetString(1582373495))
    {
        this.ShortDescription = ResourceStrings.GetString(1582555454);

        FullDescription = ResourceStrings.GetString(1582555454);

        Type = typeof(ImagesSource);

        ShowInMenu = true;

        Functionality = ResourceStrings2.ImportJobFolderFunctionality();
    }

    public override string GetName()
    {
        return ResourceStrings2.ImportJobFolderName();
    }

    public override string GetDescription()
    {
        return ResourceStrings2.ImportJobFolderName();
    }

    protected override void OnExecute(EventArgs a)
    {
        base.OnExecute(a);

        Compositor form = AppHost.Forms.CreateSelectFolder(); // show folder selection dialog

        try
        {
            form.SetInitialFolder(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

            // Nothing is imported unless Refresh returns true.
            if (form.Refresh())
            {
                PageEditor source = new PageEditor(AppHost.Forms.CreateImageSource(ResourceStrings.GetString(1582374323), true), ResourceStrings2.ImportJobFolderName());

                IComputeJob job = new FolderImportJob(
                    new CommandCallback(source.SetValueAndNotify),
                    new LogCallback(source.QueueTextWrite),
                    form.GetSelectedPath(), // set path
                    true
                    );

                source.Attach(job);

                // A null Result leaves the data sources untouched.
                if (source.Result != null)
                {
                    // All existing sources are deactivated before the new one is added.
                    foreach (DataOptions options in AppSettings.DataSources)
                    {
                        options.SetActive(false);
                    }

                    DataOptions seq = (DataOptions)source.Result; // add image source to session
                    AppSettings.DataSources.Add(seq);

                    AppSettings.UpdateVisibility();

                    EventBus.GetInstance().Publish<ViewportMessage>(new ViewportMessage());
                }

                source.Dispose(); // dispose image source
            }
        }
        finally
        {
            // The dialog is disposed even when the import throws.
            if (form != null)
            {
                form.Dispose(); // dispose selection dialog
            }
        }
    }
}
