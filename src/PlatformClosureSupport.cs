/*
 * Support command for closing holes in the build platform. With no parts in the scene it opens a
 * PlatformChartView node instead. Otherwise it requires the machine's platform STL file to be
 * present in the thumbnail cache, and then opens a PlatformClosurePanel unless one is already
 * open.
 */
using System;

[ToolbarHint(CommandCategory.Supports, "The platform closure tool can be used if you have a build platform geometry loaded and your platform has holes in it. \r\n\r\nThe platform closure tool generates small caps of custom size to close the holes and mimimize the chance of supports not building because of build platform holes.\r\n<br><br>\r\nIf you don't have a geometry loaded for your build platform you can load one or generate one in the machine configuration under 'build platform file'. \r\n", 0)]
internal sealed class PlatformClosureSupport : SupportOptionsBase
{
    public PlatformClosureSupport()
        : base(EncodedStringTable.LookupString(-2032649171))
    {
        SetCategory(EncodedStringTable.LookupString(-2032480727));
        SetDescription(EncodedStringTable.LookupString(-2032436108));
        SetElementType(typeof(RegisterDefaultItems));
        // Unlike the base plate command, this one marks itself modified at construction.
        SetModified(true);
        SetHelpText(LocalizedStrings.rea());
    }

    public override string GetTag()
    {
        // GetTag and GetDescription return different localized texts.
        return LocalizedStrings.LocalizedText0562();
    }

    public override string GetDescription() => LocalizedStrings.LocalizedText0572();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // With no part in the scene the window's parts are closed: the window layer's panel, PlatformChartView, in the window,
        // on the window's platform (AppSettings.PreviewCache, which the window's view loads); the panel tells when there is none.
        if (SceneState.stlObjects.Count == 0)
        {
            // The chart view is created only when the panel host allows another one, and either
            // way the method returns here.
            if (AppHost.GetPanelHost().CanOpen<PlatformChartView>())
            {
                ISceneNode node = AppHost.SceneRoot.CreateNode(EncodedStringTable.LookupString(-2032480727), false);
                AddEntry(new PlatformChartView(node), node);
            }
            return;
        }
        string platformStlFileName = SceneState.GetMachine().PlatformStlFileName;
        // An unset file name and a name missing from the thumbnail cache both end in the same
        // error.
        if (string.IsNullOrEmpty(platformStlFileName) || !SceneState.thumbnailCache.ContainsKey(platformStlFileName))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText216());
        }
        else if (AppStartup.GetMainWindow().IsToolClosed<PlatformClosurePanel>())
        {
            // The store uses the same encoded key as the category and the chart node.
            IToolItem group = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032480727), false);
            PlatformClosurePanel tool = new PlatformClosurePanel(group);
            PlaceElement(tool, group);
        }
    }
}
