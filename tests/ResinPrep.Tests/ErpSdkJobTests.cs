using System.IO;
using Xunit;

/// <summary>The Axtra SDK's start and stop, which the start (AppStartup.Shutdown once the window is up) and the exit (AppStartup.Exit) run.</summary>
[Collection(nameof(PrinterJobTests))]
public class ErpSdkJobTests
{
    // An error logger that keeps what the program reports and shows nothing (the exit below runs with windows).
    private sealed class KeptLog : ErrorLogger
    {
        protected override void Present(string text, string caption, System.Windows.Forms.MessageBoxIcon icon) { }

        protected override bool? Ask(string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon) => false;
    }

    [Fact]
    public void TheAxtraLabelsSdkIsStartedWhenTheWindowIsUpAndStoppedAtExitAndWithoutALicenceSerialItStaysShut()
    {
        var hooks = (ColorPalette.SdkInitializer, ColorPalette.SdkTerminator);
        string before = Environment.GetEnvironmentVariable("AXTRA_SDK_FOLDER");
        // The SDK stand-in's host folder, holding one machine profile.
        string folder = Path.Combine(Path.GetTempPath(), "axtra-" + Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(folder, "machines"));
        File.WriteAllText(Path.Combine(folder, "machines", "Stand-in printer.xml"), "<Machine><Name>Stand-in printer</Name></Machine>");
        Environment.SetEnvironmentVariable("AXTRA_SDK_FOLDER", folder);
        // The Axtra white label's SDK hooks, as its white-label step (MachineProfiles.Axtra3dWhitLeableStep) sets them.
        ColorPalette.SdkInitializer = ProfileManager.InitializeSdk;
        ColorPalette.SdkTerminator = ProfileManager.TerminateSdk;
        ErrorLogger logger = AppStartup.GetErrorLogger();
        AppController controller = AppStartup.GetAppController();
        bool console = AppStartup.consoleMode;
        try
        {
            WindowJobTests.WithShownWindow((window, form) =>
            {
                var entries = AppStartup.GetErrorLogger().GetEntries();
                // The start asked the SDK helper to start it with the licence serial; the test host's licence checks give none,
                // so the SDK is not initialized, and the machine profiles asked for next are refused by it.
                Assert.Contains(entries, e => e.StartsWith("exception: VXCByyT0VLSPD75mZHTy6w==: System.ArgumentNullException"));
                Assert.Contains(entries, e => e.StartsWith("exception: Lmv6dUQc1mxWjLEDrInjJg==: ") && e.Contains("Axtra3D Bridge SDK is not initialized."));
                Assert.DoesNotContain(SceneState.GetSettings().Machines2, m => m.Name == "Stand-in printer");
            }, "VXCByyT0VLSPD75mZHTy6w==", "Lmv6dUQc1mxWjLEDrInjJg==");
            var log = new KeptLog();
            AppStartup.SetErrorLogger(log);
            // The exit (with the licence controller of the test host, as the window had it) asks the SDK helper to stop it,
            // with the same serial.
            AppStartup.SetAppController(new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0));
            // The windowed exit (the console's ends the process).
            AppStartup.consoleMode = false;
            AppStartup.Exit();
            Assert.StartsWith("exception: mr0XUb8yb2jnuYONGey2XA==: System.ArgumentNullException", Assert.Single(log.GetEntries()));
        }
        finally
        {
            AppStartup.consoleMode = console;
            AppStartup.SetErrorLogger(logger);
            AppStartup.SetAppController(controller);
            (ColorPalette.SdkInitializer, ColorPalette.SdkTerminator) = hooks;
            Environment.SetEnvironmentVariable("AXTRA_SDK_FOLDER", before);
            Directory.Delete(folder, true);
        }
    }
}
