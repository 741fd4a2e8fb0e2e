/*
 * Defines two commands, each given a label, tooltip, painter type and category from resource
 * strings in its constructor, and each acting in OnChanged after calling the base. The shrink-wrap
 * command adds a MemoryMonitorPanel tied to a new scene node when the panel host allows one. The
 * upload command checks the selected machine's HTTP upload flag. When the flag is set, it opens a
 * LoginForm with the profile dialog, a new item argument and the machine's upload URL.
 */
using System;

[ImageAttribute(SettingsPage.Mesh, "\r\nThe shrink wrap function will attempt to wrap your mesh inside a new mesh closely approximating the surface of the existing mesh. With the accuracy parameter you control the size of the sampling grid that is used to generate the replacement surface. The program indicates what your approximate mesh triangle size will be with the used accuracy setting. If your accuracy is low the calculation goes faster. Please note that if your accuracy is to low you might lose detail\r\n", 0)]
internal sealed class ShrinkWrapTool : CommandBase
{
    public ShrinkWrapTool()
      : base(ResourceStrings.GetString(1582522020))
    {
        this.SetLabel(ResourceStrings.GetString(1582532893));
        this.SetTooltip(ResourceStrings.GetString(1582443261));
        this.SetItemType(typeof(BlossomIconPainter));
        this.SetCategory(ResourceStrings2.MeshToolsCategory());
    }

    public override string Code()
    {
            return ResourceStrings2.ShrinkWrapCode();
        }




    public override string Description()
    {
            return ResourceStrings2.ShrinkWrapTitle();
        }




    /// <summary>
    /// When CanAdd returns false, nothing is created, not even the scene node. Otherwise the node
    /// and its panel are registered together through AddEntry.
    /// </summary>
    protected override void OnChanged(EventArgs aca)
    {
        base.OnChanged(aca);
        if (AppHost.GetPanelHost().CanAdd<MemoryMonitorPanel>())
        {
            ISceneNode node = AppHost.SceneRoot.CreateNode(ResourceStrings.GetString(1582532893), false);
            MemoryMonitorPanel panel = new MemoryMonitorPanel(node);
            this.AddEntry(panel, node);
        }
    }
}

[ImageAttribute(SettingsPage.Slice, "\nWith this tool you can upload your slice job to an external machine over a HTTP Post protocol. The HTTP Protocol can be setup in the machine workflow properties tab.", 0)]
internal sealed class HttpUploadTool : CommandBase
{
    public HttpUploadTool()
      : base(ResourceStrings.GetString(1582373303))
    {
        this.SetLabel(ResourceStrings.GetString(1582556569));
        this.SetTooltip(ResourceStrings.GetString(1582556569));
        this.SetItemType(typeof(ShapePreviewPainter));
        this.SetCategory(ResourceStrings2.SliceToolsCategory());
    }

    public override string Code()
    {
            return ResourceStrings2.HttpUploadName();
        }




    /// <summary>
    /// Returns the same string as Code.
    /// </summary>
    public override string Description()
    {
            return ResourceStrings2.HttpUploadName();
        }




    /// <summary>
    /// Passes null, so a LoginForm opened from this path receives a null string.
    /// </summary>
    protected override void OnChanged(EventArgs aca)
    {
        base.OnChanged(aca);
        this.UploadSlice(null);
    }

    /// <summary>
    /// Stops with a message when the selected machine has HTTP upload turned off. Otherwise it
    /// reads the URL from that machine and builds a LoginForm with the given string, then calls
    /// Refresh on it.
    /// </summary>
    public void UploadSlice(string str)
    {
        if (!AppSettings.GetSelectedMachine().SectionHttpUpload)
        {
            AppHost.GetMainForm().ShowMessage(ResourceStrings2.HttpUploadDisabledMessage());
            return;
        }
        ProfileFileDialog dialog = AppHost.Document.GetProfileDialog();
        ItemEventArgs item = AppHost.Document.CreateItemArgs(ResourceStrings.GetString(1582373471), true);
        string url = AppSettings.GetSelectedMachine().HttpUploadUrl;
        string str2 = str;
        new LoginForm(dialog, item, url, str2).Refresh();
    }
}
