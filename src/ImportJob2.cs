using SkiaSharp;
using System;
using System.Collections.Generic;

[ImageAttribute("Import slice job", SettingsPage.Job, "Import a slice job file into the software to view.\r\nSupported formats are all available formats for export.", 0)]
sealed class ImportJob2 : CommandBase
{
    public ImportJob2()
       : base(ResourceStrings.GetString(1582373454))
    {
        SetLabel(ResourceStrings.GetString(1582555430));
        SetTooltip(ResourceStrings.GetString(1582555430));
        IsReadOnly(false);
        IsDirty(true);
        SetItemType(typeof(ContactPointIcon));
        SetCategory(ResourceStrings2.JobCategory());

        // With no default labels the command starts collapsed, and OnChanged returns before any
        // dialog opens.
        if (ThemeConfig.DefaultLabels.Count == 0)
        {
            IsExpanded(false);
        }
    }

    public override string Code()
    {
        return ResourceStrings2.ImportJobLabel();
    }
    public override string Get_ScriptMethodHelp()
    {
        return ResourceStrings2.ImportJobLabel();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        if (ThemeConfig.DefaultLabels.Count == 0)
        {
            return;
        }
        using (ProfileFileDialog saveFileDialog = AppHost.Shell.CreateProfileDialog())
        {
            if (saveFileDialog.Prompt(ThemeConfig.DefaultLabels, true, false, ResourceStrings2.ImportJobLabel(), -1))
            {
                PageEditor saveImasseinjob = new PageEditor(AppHost.Shell.GetLocalFileName(ResourceStrings.GetString(1582374323), true), ResourceStrings2.ImportJobLabel());

                IComputeJob tt = new BackgroundLoadJob(new CommandCallback(saveImasseinjob.SetValueAndNotify), new LogCallback(saveImasseinjob.QueueTextWrite),
                    saveFileDialog.GetFileName(), false);

                saveImasseinjob.Attach(tt);

                // A null result adds nothing and leaves the existing support objects active.
                if (saveImasseinjob.Result is not null)
                {
                    var name = (DataOptions)saveImasseinjob.Result;

                    // Every earlier entry is deactivated before the import is added. The print
                    // state is then refreshed and the viewport message registered, in that order.
                    foreach (DataOptions item in AppSettings.SupportObjects)
                    {
                        item.SetActive(false);
                    }

                    AppSettings.SupportObjects.Add(name);

                    AppSettings.RefreshPrintState();

                    EventBus.Instance().Register<ViewportMessage>(new ViewportMessage());
                }

                saveImasseinjob.Dispose();
            }
        }
    }
}
