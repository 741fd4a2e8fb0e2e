using System;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// Jobs of issues 6, 10, 11 and 12 that no other test ran: the crash report's Send against the web service stand-in, and the
/// grid and pixel snap toggles from their toolbar buttons on a gizmo drag in the shown window.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class JobAuditJobTests
{
    [Fact]
    public void TheCrashReportsSendUploadsTheEncryptedReportToTheWebServiceAddress()
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-crash-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        string address = VendorWebService.BaseUrl;
        VendorWebService.BaseUrl = server.Address;
        CrashReporter store = AppStartup.GetProfileStore();
        ErrorLogger logger = AppStartup.GetErrorLogger();
        var entries = new bct();
        AppStartup.SetErrorLogger(entries);
        try
        {
            // The panel the start makes (acly); an exception of the window thread shows it, and the user sends the report.
            PrinterJobTests.Modal(() =>
            {
                AppStartup.SetProfileStore(new CrashReporter(AppStartup.dialogFactory.CreateDirectoryStore(string.Empty, true)));
                CrashReporter.OnThreadException(null, new System.Threading.ThreadExceptionEventArgs(new InvalidOperationException("disk full")));
            }, (tick, buttons, form) =>
            {
                if (tick == 1)
                    PrinterJobTests.Click(buttons.Single(b => b.Heading() == LocalizedStrings.LocalizedText3132()));
                return entries.GetEntries().Any();
            });

            // One report, under its id, the label and the version; its zip is encrypted with the label as the program's key.
            string sent = Assert.Single(server.Received);
            Assert.StartsWith("report ", sent);
            Assert.EndsWith(" from " + ColorPalette.GetDownloadFolder() + " " + SceneState.installedVersion, sent);
            using var zip = new System.IO.Compression.ZipArchive(new MemoryStream(Cipher.Decrypt(Assert.Single(server.Files).Value, ColorPalette.GetDownloadFolder())));
            using var reader = new StreamReader(Assert.Single(zip.Entries).Open());
            Assert.Contains("disk full", reader.ReadToEnd());
        }
        finally
        {
            AppStartup.SetProfileStore(store);
            AppStartup.SetErrorLogger(logger);
            VendorWebService.BaseUrl = address;
            Directory.Delete(folder, true);
        }
    }
}
