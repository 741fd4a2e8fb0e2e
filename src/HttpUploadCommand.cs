/*
 * Toolbar command that uploads a slice job to a machine over HTTP POST when the machine profile
 * enables it. UploadSlice builds a dialog and a machine object through dialogFactory and passes
 * them, with the profile's upload URL and the slice path, to an UploadJob that is started by
 * Refresh.
 */
using System;

[ToolbarHint(CommandCategory.Slice, "\nWith this tool you can upload your slice job to an external machine over a HTTP Post protocol. The HTTP Protocol can be setup in the machine workflow properties tab.", 0)]
internal sealed class HttpUploadCommand : ElementBase2
{
	public HttpUploadCommand()
		: base(EncodedStringTable.LookupString(-2032663958))
	{
		SetCategory(EncodedStringTable.LookupString(-2032487730));
		SetDescription(EncodedStringTable.LookupString(-2032487730));
		SetElementType(typeof(ShapeDemo));
		SetHelpText(LocalizedStrings.ResourceText0692());
	}

	public override string GetTag()
	{
		return LocalizedStrings.ResourceText120();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.ResourceText120();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// The toolbar path passes no slice path, so UploadJob receives null.
		UploadSlice(null);
	}

	public void UploadSlice(string slicePath)
	{
		// When the upload section is disabled, the user gets a warning and nothing is created.
		if (!SceneState.GetMachine().SectionHttpUpload)
		{
			AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.ResourceText027());
			return;
		}
		DialogBase dialog = AppStartup.dialogFactory.CreateBuffer();
		IPrintMachine machine = AppStartup.dialogFactory.CreateDirectoryStore(EncodedStringTable.LookupString(-2032663950), true);
		string url = SceneState.GetMachine().HttpUploadUrl;
		// The job object is not kept, so nothing here tracks or awaits it.
		new UploadJob(dialog, machine, url, slicePath).Refresh();
	}
}
