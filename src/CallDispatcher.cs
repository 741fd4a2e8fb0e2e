/// <summary>
/// Each constructor packs this object, the text if given, and the host, in that order, into an
/// object array and hands it to arrw on ResourceLoader's shared instance, together with an embedded
/// stream and a string key.
/// </summary>
internal sealed class CallDispatcher
{
	public string Text;

	public LicenseManager2 Target;

	public CallDispatcher(LicenseManager2 host, string text)
	{
		Initialize(text, host);
	}

	public CallDispatcher(LicenseManager2 host)
	{
		Initialize(host);
	}

	private void Initialize(string text, LicenseManager2 host)
	{
		object[] args = new object[3];
		args[0] = this;
		args[1] = text;
		args[2] = host;
		ResourceLoader.GetSharedInstance().arrw(ResourceLoader.OpenEmbeddedStream(), "$s6_;?!LaY", args);
	}

	private void Initialize(LicenseManager2 host)
	{
		object[] args = new object[2];
		args[0] = this;
		args[1] = host;
		ResourceLoader.GetSharedInstance().arrw(ResourceLoader.OpenEmbeddedStream(), "P#tpl?!LaY", args);
	}
}
