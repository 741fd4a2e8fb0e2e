/// <summary>
/// Toolbar element for sending a slice job to a printer over UDP; any change raised through
/// OnChanged starts an upload with no file name. UploadSlice first checks the machine's UDP upload
/// flag and shows a warning instead when that flag is off. Otherwise it opens a discovery client on
/// the machine's server and client ports and hands it to a services panel.
/// </summary>
[ToolbarHint(CommandCategory.Slice, "\nWith this tool you can upload your slice job over the UDP Protocol to your printer. \nSupported printers are the ones that have the latest CTB (chitubox) boards that support network printing.", 0)]
internal sealed class UdpUploadTask : ElementBase2
{
    public UdpUploadTask() : base(EncodedStringTable.LookupString(-2032507524))
    {
        this.SetCategory(EncodedStringTable.LookupString(-2032466913));
        this.SetDescription(EncodedStringTable.LookupString(-2032466842));
        this.SetElementType(typeof(DemoSketch));
        this.Priority = 1037;
        this.SetHelpText(LocalizedStrings.ResourceText0692());
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText0462();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText0472();
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
        this.UploadSlice(null);
    }

    public void UploadSlice(string fileName)
    {
        if (!SceneState.GetMachine().SectionUdpUpload)
        {
            AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.ResourceText027());
            return;
        }
        // This method owns the client, which is disposed as soon as ShowWindow returns and the
        // block ends.
        using (UdpDiscoveryClient udpPrinter = new UdpDiscoveryClient(SceneState.GetMachine().UdpServerPort, SceneState.GetMachine().UdpClientPort))
        {
            new ServicesPanel(AppStartup.dialogFactory.CreateBuffer(), AppStartup.dialogFactory.CreateDirectoryStore(EncodedStringTable.LookupString(-2032651109), true), udpPrinter, fileName).ShowWindow();
        }
    }
}
