/// <summary>
/// Shown at start when the licence is not valid and is not an online licence: tells the user the
/// program runs without a licence (the licensed features stay locked).
/// </summary>
internal sealed class LicenseReminder
{
    private readonly object panel;
    private readonly ApplicationLicense license;

    public LicenseReminder(object panel, ApplicationLicense license)
    {
        this.panel = panel;
        this.license = license;
    }

    public void Refresh()
    {
        if (license != null && license.IsValid())
            return;
        AppHost.ShowMessage(ResourceStrings2.GetProductName() + ": no valid licence. Licensed features are not available.");
    }
}
