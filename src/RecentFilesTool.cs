/*
 * Defines a command whose child items are the recent file paths stored in the application
 * settings. A FileOpenedEventArgs change opens its path through the file command.
 * RefreshRecentFiles rebuilds the items with Children and hands them to every registered callback
 * set that has an OnItemsReady handler.
 */
#pragma warning disable CS1591

using System;

[ImageAttribute("Recent files", SettingsPage.File, "Recently opened files", 0)]
internal sealed partial class RecentFilesTool : CommandBase
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public void UpdateRecentFiles() => RefreshRecentFiles();

    public RecentFilesTool() : base(ResourceStrings.GetString(1582376900))
    {
        SetName(ResourceStrings.GetString(1582533984));
        SetLabel(ResourceStrings.GetString(1582533984));
        SetItemType(typeof(CurvesDemoPage));
        SetSingleClickPerSelect(false);
        SetMenuItemKind(1);

        ToolbarOrder = 1165;

        SetShowOutSideOnlyInRibbon(false);

        SetImage(ResourceStrings2.RecentFilesImage());
    }

    public override string Code()
    {
        return ResourceStrings2.RecentFilesTooltip();
    }

    public override string Description()
    {
        return ResourceStrings2.RecentFilesTooltip();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // Changes of any other event type only run the base handling.
        if (e is FileOpenedEventArgs)
        {
            FileOpenedEventArgs x = (FileOpenedEventArgs)e;

            PathSettings n = new PathSettings();
            // When the event carries no value, the method returns before anything is opened, and
            // the PathSettings created above goes unused.
            if (x.GetValue() == null)
                return;
            n.Path = GeometryExtensions.ToStringOrEmpty(x.GetValue());
            CommandRegistry.FileCommand2.OpenPath(n);
        }
    }
    public void RefreshRecentFiles()
    {
        // The whole notification loop runs through Profiler.SafeRun as a single delegate.
        Profiler.SafeRun(delegate
        {
            foreach (CallbackSet cmd in Entries())
            {
                // Callback sets without a handler are skipped. Children is called once per
                // handler, so each handler receives its own newly built list.
                if (cmd.OnItemsReady != null)
                    cmd.OnItemsReady(Children());

            }

        });

    }

    public override System.Collections.Generic.List<PreviewItem> Children()
    {

        System.Collections.Generic.List<PreviewItem> ret =
        new System.Collections.Generic.List<PreviewItem>();

        // If no recent-files setting exists, the result is an empty list rather than null.
        if (AppSettings.GetInstance().RecentFiles == null)
            return ret;


        foreach (string s in AppSettings.GetInstance().RecentFiles)
        {
            PreviewItem item = new PreviewItem();
            // The full path serves as both title and description, and items keep the order of the
            // settings list.
            item.Title = s;
            item.Description = s;
            ret.Add(item);
        }


        return ret;

    }

}
