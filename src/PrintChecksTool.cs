/*
 * Defines the print checks command. Its constructor sets the resource-based name, text, menu order
 * and image, and ties it to PrintChecksType. When the command changes, it shows a new generation
 * settings page in a tab group, but only if that view is currently closed.
 */
#pragma warning disable CS1591
using System;

[ImageAttribute(SettingsPage.Slice,
    "\r\n        The print checks command allows you to run a number of print checks. You can use this if you don't want these checks, like cups\r\nisland or intersections to be calculated live while you edit. This can save calculation time when working with large files. \r\n\r\n", 0)]

internal sealed class PrintChecksTool : CommandBase
{
    public override string Code()
    {

        return ResourceStrings2.PrintChecksTooltip();
    }

    public override string Description()
    {

        return ResourceStrings2.PrintChecksKey();
    }

    public PrintChecksTool() : base(ResourceStrings.GetString(1582376767))
    {
        SetName(ResourceStrings.GetString(1582533812));
        SetText(ResourceStrings.GetString(1582439668));
        PreferredMenuOrder = 1038;
        SetImage(ResourceStrings2.PrintChecksImage());
        DependsonType(typeof(PrintChecksType));
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // A page is created only while the main window reports this view as closed; otherwise the
        // change does nothing beyond the base handling.
        if (AppStartup.GetMainWindow().IsToolClosed<GenerationSettingsView>())
        {
            // Looks up the tab group using the same resource string as the command's name.
            var jobTab = AppHost.Tabs.GetTabGroup(ResourceStrings.GetString(1582533812), false);

            GenerationSettingsView p = new GenerationSettingsView(jobTab);
            ShowPage(p, jobTab);

        }

    }

}
