/*
 * Opens a NanoDLP upload session whenever the command is changed, and carries the help text for
 * the Slice settings page. OnChanged first runs the base handling and then calls Upload with no
 * address. Upload opens a material context through the host locator and passes it, with the
 * address, to a new ProfileUploader whose session it resets at once. The constructor sets the
 * label, tooltip, BrandMark item type and NanoDLP category.
 */
using System;

[ImageAttribute(SettingsPage.Slice, "\r\nThe  icon leads you to an integrated NanoDLP connection. \r\nIf your printer is running a version of NanoDLP then chances are you can pretty easily connect to it. \r\nOnce you know the IP address you can load the resin profiles available on your printer. \r\nNext you can choose to upload in SLC (vector format) or upload the entire STL for slicing on the NanoDLP machine. \r\nIf you like to use the correction factors build into this software you need to slice on your pc and upload the file as PNG's.\r\nThis is also most efficient in terms of file size. The NanoDLP dialog can be setup to appear after slicing to PNG's is done.\r\n\r\nThe following defaults are set in the configuration at machine level:\r\n<br><br>\r\n- If to start up the NanoDLP connection after slicing<br>\r\n- The default IP Address\r\n<br><br>\r\nPlease note that if you want to slice to PNG before uploading you need to follow a strict formatting; otherwise NanoDLP might not recognize your slice job: <br>\r\n- 32 bit PNG output <br>\r\n- #slicenumber# as slice filename. Yielding 1.png, 2.png etc.<br>\r\n- packaged as regular .zip<br>\r\n- no other export files.\r\n", 0)]
internal sealed class NanoDlpUploadTool : CommandBase
{
	public NanoDlpUploadTool()
		: base(ResourceStrings.GetString(1582510633))
	{
		SetLabel(ResourceStrings.GetString(1582434227));
		SetTooltip(ResourceStrings.GetString(1582434227));
		SetItemType(typeof(BrandMark));
		SetCategory(ResourceStrings2.NanoDlpCategory());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Code()
	{
		return ResourceStrings2.NanoDlpToolCode();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string Description()
	{
		return ResourceStrings2.NanoDlpToolCode();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// The address here is null, so this path gives the uploader no address, and any other
		// address has to come through a direct call to Upload.
		Upload(null);
	}

	public void Upload(string address)
	{
		ItemEventArgs context = AppHost.Locator.OpenMaterial(ResourceStrings.GetString(1582376665), true);
		string parentControl = address;
		new ProfileUploader(context, parentControl).ResetSession();
	}
}
