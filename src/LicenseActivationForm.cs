/// <summary>
/// Help page for activating a license, titled and labelled from resource strings, whose code and
/// description both return the license title. On each change, an unattended run with an invalid
/// license tries to activate the key passed as a program argument. It reports the outcome as status
/// text and exits after a 10 second pause when there is no key or activation fails. An interactive
/// run with an invalid license opens a reminder or diagnostics window instead. It then reapplies
/// license filters to commands and flags the views for refresh.
/// </summary>
[ImageAttribute(SettingsPage.Help, "\r\nThe program comes with a 30 day free full featured trial license. If you like our software you can support our development by buying a license. Each license can be activated on 1 or 2 PCs depending on the license type.\r\n\r\nLicense activation requires an internet connection to validate your license. Please enter the license without any text/title/enters/newline/spaces. If you are not sure if your email program modified the license string you can always open the license in notepad to make sure there are no enters/spaces.\r\n\r\nInstalling a newer version of the program can be done without removing the license. Just uninstall the current version and install the new version. The license will stay in place.\r\n", 0)]
sealed class LicenseActivationForm : NamedPage
{
    /// <summary>
    /// Label and description read the same resource id, so they show the same text; the title uses
    /// a different id.
    /// </summary>
    public LicenseActivationForm() : base(ResourceStrings.GetString(1582520610))
    {
        this.SetLabel(ResourceStrings.GetString(1582550949));
        this.SetDescription(ResourceStrings.GetString(1582550949));
        this.SetItemType(typeof(SampleCanvas));
    }
    public override System.String Code()
    {
        return ResourceStrings2.LicenseTitle();
    }
    public override System.String Description()
    {
        return ResourceStrings2.LicenseTitle();
    }
    protected override void OnChanged(System.EventArgs a)
    {
        base.OnChanged(a);
        // Unattended runs get their key from the program arguments instead of from a window.
        if (AppHost.Unattended)
        {
            if (!AppHost.GetLicense().IsValid())
            {
                // The cast expects the unattended license to be an OnlineLicense; any other
                // license type throws InvalidCastException here.
                OnlineLicense license = (OnlineLicense)AppHost.GetLicense();
                var status = ResourceStrings.GetString(1582373593);
                AppHost.SetStatus(status);
                var lic = AppHost.GetLicenseKeyArgument();
                if (System.String.IsNullOrEmpty(lic))
                {
                    AppHost.SetStatus(ResourceStrings.GetString(1582373526));
                    // The 10 second pause keeps the status text readable before the process exits;
                    // a failed activation below uses the same pause.
                    System.Threading.Thread.Sleep(10000);
                    AppHost.Exit();
                }

                var ar = license.Activate(lic);
                if (ar.GetStatus() == LicenseStatus.Success)
                {
                    AppHost.SetStatus(ResourceStrings.GetString(1582373720));
                    // On success the status message stays in place and nothing further is done for
                    // unattended mode.
                    return;
                }
                AppHost.SetStatus(ResourceStrings.GetString(1582373748) + ar.GetStatus().ToString() + ResourceStrings.GetString(1582503020) + ar.GetReason().ToString() + ResourceStrings.GetString(1582373645));
                System.Threading.Thread.Sleep(10000);
                AppHost.Exit();
                return;
            }
        }
        else
        {
            if (!AppHost.GetLicense().IsValid())
            {
                // Online licenses get a DiagnosticsReporter, all others a LicenseReminder cast to
                // ApplicationLicense, both refreshed right after construction.
                if (AppHost.GetLicense() is OnlineLicense)
                {
                    new DiagnosticsReporter(AppHost.Locator.__n457240f10ed0bc2d6b24bf02(ResourceStrings.GetString(1582491035), true), (OnlineLicense)AppHost.GetLicense()).Refresh();
                }
                else
                {
                    new LicenseReminder(AppHost.Locator.__n457240f10ed0bc2d6b24bf02(ResourceStrings.GetString(1582491035), true), (ApplicationLicense)AppHost.GetLicense()).Refresh();
                }
            }
            // Runs after every interactive change, valid license or not, so command availability
            // follows the current license state.
            CommandRegistry.ApplyLicenseFilters();
            ViewRefresher.RefreshPending = true;
        }
    }
}
