/*
 * A Help command whose change handler checks for a license and starts activation if there is none.
 * In console mode it reads a code from the console and ends the program when the code is empty or
 * activation fails. Otherwise it runs a dialog-based activation step, then refreshes the host and
 * marks the scene image dirty.
 */
using SkiaSharp;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime;
using System.Diagnostics.Eventing.Reader;
using System.Resources;
using System.Threading;
/// <summary>
/// The attribute files the license help text under the Help category.
/// </summary>
[ToolbarHint(CommandCategory.Help, "\r\nThe program comes with a 30 day free full featured trial license. If you like our software you can support our development by buying a license. Each license can be activated on 1 or 2 PCs depending on the license type.\r\n\r\nLicense activation requires an internet connection to validate your license. Please enter the license without any text/title/enters/newline/spaces. If you are not sure if your email program modified the license string you can always open the license in notepad to make sure there are no enters/spaces.\r\n\r\nInstalling a newer version of the program can be done without removing the license. Just uninstall the current version and install the new version. The license will stay in place.\r\n", 0)]
class LicenseNotice : NamedCommand
{
    public LicenseNotice() : base(EncodedStringTable.LookupString(-2032517519))
    {
        SetCategory(EncodedStringTable.LookupString(-2032498485));
        SetDescription(EncodedStringTable.LookupString(-2032498485));
        SetElementType(typeof(SampleCanvas));
    }
    /// <summary>
    /// The tag and the description return the same localized text, and the constructor also sets
    /// category and description from one looked-up string.
    /// </summary>
    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2032498485();
    }
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2032498485();
    }

    protected override void OnChanged(EventArgs levent)
    {
        base.OnChanged(levent);
        if (AppStartup.consoleMode)
        {
            if (!AppStartup.GetAppController().HasLicense())
            {
                LicenseManager licenseManager = (LicenseManager)AppStartup.GetAppController();
                string prompt = EncodedStringTable.LookupString(-2032664212);
                AppStartup.LogConsole(prompt);
                string code = AppStartup.ReadConsole();
                // A null or empty entry logs a message, waits 10 seconds and calls
                // AppStartup.Exit.
                if (string.IsNullOrEmpty(code))
                {
                    AppStartup.LogConsole(EncodedStringTable.LookupString(-2032664149));
                    Thread.Sleep(10000);//10s
                    AppStartup.Exit();
                }
                StoredRecord resresult = licenseManager.ActivateWithCode(code);
                // Success logs a message and returns. Any other status logs its kind together with
                // the record's count, then waits the same 10 seconds and exits.
                if (resresult.GetKind() == LicenseStatus.Success)
                {
                    AppStartup.LogConsole(EncodedStringTable.LookupString(-2032664083));
                    return;
                }
                AppStartup.LogConsole(EncodedStringTable.LookupString(-2032664119) + resresult.GetKind().ToString() + EncodedStringTable.LookupString(-2032513257) + resresult.GetCount().ToString() + EncodedStringTable.LookupString(-2032664544));
                Thread.Sleep(10000);//10s
                AppStartup.Exit();
                return;
            }
        }
        else
        {
            if (!AppStartup.GetAppController().HasLicense())
            {
                // The flow depends on the controller's type. A LicenseManager goes to
                // DiagnosticsHandler, and any other controller is cast to LicenseManager2 for
                // ProcessHost. Both receive the same dialog text and call RunSecondStep.
                if (AppStartup.GetAppController() is LicenseManager)
                    new DiagnosticsHandler(AppStartup.dialogFactory.GetText(EncodedStringTable.LookupString(-2032631830), true), (LicenseManager)AppStartup.GetAppController()).RunSecondStep();
                else
                    new ProcessHost(AppStartup.dialogFactory.GetText(EncodedStringTable.LookupString(-2032631830), true), (LicenseManager2)AppStartup.GetAppController()).RunSecondStep();
            }
            // These two steps run whether or not a license was already present, so each change in
            // the GUI refreshes the host and marks the overlay image dirty.
            AppHost.Refresh();
            SceneOverlay.imageDirty = true;
        }
    }
}
