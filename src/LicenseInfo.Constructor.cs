/// <summary>The empty licence the clients fill with TryParse (then check with Validate).</summary>
internal sealed partial class LicenseInfo
{
	public LicenseInfo()
	{
	}
}
