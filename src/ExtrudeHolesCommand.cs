/*
 * Registers a mesh command whose label, tooltip, item type and default size are set in the
 * constructor. When it changes, it adds a DrawingPanel entry only if
 * AppHost.ajpy().peh<DrawingPanel>() returns true.
 */
using System;

[ImageAttribute(SettingsPage.Mesh, "\r\nWith this command you can extrude any open holes to a choosen plane. You have the option to close the open end.\r\nThis command assumes sensible geometry with naked edges forming a consistent loop.\r\n", 0)]
internal sealed class ExtrudeHolesCommand2 : CommandBase
{
    public ExtrudeHolesCommand2() : base(ResourceStrings.GetString(1582520418))
    {
        this.SetLabel(ResourceStrings.GetString(1582532016));
        this.SetTooltip(ResourceStrings.GetString(1582552981));
        this.SetItemType(typeof(FramePainter));
        this.DefaultSize = 1067;
    }

    public override string Code()
    {
        return ResourceStrings2.lgj();
    }

    public override string GetDescriptionText()
    {
        return ResourceStrings2.lgk();
    }

    protected override void OnChanged(EventArgs e)
    {
        // The base handler runs first, then the panel is added.
        base.OnChanged(e);

        if (AppHost.ajpy().peh<DrawingPanel>())
        {
            // The same label string given to SetLabel is passed to the locator, and the returned
            // value both builds the panel and is passed again to AddEntry.
            var fNewBoundaries = AppHost.Locator.__n015a69a70f1aebcacad00a7a(ResourceStrings.GetString(1582532016), false);
            var usModel = new DrawingPanel(fNewBoundaries);

            this.AddEntry(usModel, fNewBoundaries);
        }
    }
}
