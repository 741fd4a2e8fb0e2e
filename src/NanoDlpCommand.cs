/*
 * A toolbar command that, when triggered, gets a print machine from the dialog factory and builds
 * a NanoDlpUploader for it. OnChanged always passes a null address. OpenNanoDlp can also be called
 * directly, and its address goes unchanged into the uploader's constructor. The uploader lives
 * only in a local variable.
 */
using System;

[ToolbarHint(CommandCategory.Slice, "\r\nThe  icon leads you to an integrated NanoDLP connection. \r\nIf your printer is running a version of NanoDLP then chances are you can pretty easily connect to it. \r\nOnce you know the IP address you can load the resin profiles available on your printer. \r\nNext you can choose to upload in SLC (vector format) or upload the entire STL for slicing on the NanoDLP machine. \r\nIf you like to use the correction factors build into this software you need to slice on your pc and upload the file as PNG's.\r\nThis is also most efficient in terms of file size. The NanoDLP dialog can be setup to appear after slicing to PNG's is done.\r\n\r\nThe following defaults are set in the configuration at machine level:\r\n<br><br>\r\n- If to start up the NanoDLP connection after slicing<br>\r\n- The default IP Address\r\n<br><br>\r\nPlease note that if you want to slice to PNG before uploading you need to follow a strict formatting; otherwise NanoDLP might not recognize your slice job: <br>\r\n- 32 bit PNG output <br>\r\n- #slicenumber# as slice filename. Yielding 1.png, 2.png etc.<br>\r\n- packaged as regular .zip<br>\r\n- no other export files.\r\n", 0)]
internal sealed class NanoDlpCommand : ElementBase2
{
    public NanoDlpCommand() : base(EncodedStringTable.LookupString(-2032507625))
    {
        SetCategory(EncodedStringTable.LookupString(-2032447932));
        SetDescription(EncodedStringTable.LookupString(-2032447932));
        SetElementType(typeof(BadgeIcon));
        SetHelpText(LocalizedStrings.ResourceText0692());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText183();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText183();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // A null address is passed as is; this class picks no default address.
        OpenNanoDlp(null);
    }

    public void OpenNanoDlp(string address)
    {
        // Each call asks the shared AppStartup.dialogFactory again, using a looked-up key and a
        // true flag, so no machine is cached here.
        IPrintMachine machine = AppStartup.dialogFactory.GetMachine(EncodedStringTable.LookupString(-2032648852), true);
        NanoDlpUploader uploader = new NanoDlpUploader(machine, address);
        // CancelUpload is the only call made on the new uploader in this class.
        uploader.CancelUpload();
    }
}
