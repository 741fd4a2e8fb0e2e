using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The update window's download (UpdateForm.OnDownloadClick): the installer of a version the vendor web service offers
// is saved where the user chose in the save dialog.
[Collection(nameof(PrinterJobTests))]
public class UpdateDownloadJobTests
{
    public UpdateDownloadJobTests() => new FileJobTests();

    /// <summary>The user's part in the update window's save dialog: it is confirmed with the given path.</summary>
    public sealed class SaveTo : DialogFactory, IDocumentSession
    {
        private string path;
        public SaveTo(string path) => this.path = path;
        public IDocumentSession CreateSaveFileDialog() => this;
        public string Path() => path;
        public void Path(string value) { }
        public bool IsOpen() => true;
        public void Rename(string oldName, string newName) { }
        public int Revision() => 1;
        public void Revision(int value) { }
        public string Code() => string.Empty;
        public void Code(string value) { }
        public void SaveRecords(System.Collections.Generic.List<ExportFileName> records, bool overwrite) { }
        public bool IsDirty() => true;
        public string Owner() => string.Empty;
        public void Dispose() { }
        IReportWriter DialogFactory.CreateSession() => throw new System.NotSupportedException();
        DialogBase DialogFactory.CreateBuffer() => throw new System.NotSupportedException();
        ColorPicker DialogFactory.CreateStore() => throw new System.NotSupportedException();
        ConfigurationSession DialogFactory.CreateReader() => throw new System.NotSupportedException();
        IViewportHost DialogFactory.CreateGraphicsContext(int samples) => throw new System.NotSupportedException();
        MainForm DialogFactory.CreateTimer() => throw new System.NotSupportedException();
        IToolItem DialogFactory.CreateFileStore(string text, bool wrap) => throw new System.NotSupportedException();
        IPrintMachine DialogFactory.CreateDirectoryStore(string path, bool create) => throw new System.NotSupportedException();
    }

    /// <summary>
    /// Serves a newer version whose installer lies on the vendor's server and opens the update window (Magics help), which
    /// checks at once; with the version listed, the user presses its download button, the save dialog answered by
    /// <paramref name="dialogs"/> (the program's own when null). Returns what was logged; the window closes once <paramref name="saved"/> exists.
    /// </summary>
    private static string[] Download(byte[] installer, string saved, DialogFactory dialogs, System.Collections.Generic.List<string> received)
    {
        string folder = System.IO.Path.GetDirectoryName(saved);
        File.WriteAllBytes(System.IO.Path.Combine(folder, "setup-4300.exe"), installer);
        // The version's address starts with the vendor's own (a hidden string): the window downloads it in the program.
        File.WriteAllText(System.IO.Path.Combine(folder, "publishes.json"), "[{\"Version\":4300,\"Stable\":true,\"InSoftwareDownloadUrl\":\""
            + ResourceStrings.GetString(1582503244) + "setup-4300.exe\",\"ReleaseNotesDetails\":[]}]");
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        string before = VendorWebService.BaseUrl;
        VendorWebService.BaseUrl = server.Address;
        bool clicked = false;
        try
        {
            return ServiceOpenJobTests.Logged(() => PrinterJobTests.Modal(() => new MagicsHelpCommand().RaiseChanged(), (tick, buttons, form) =>
            {
                if (!clicked && PrinterJobTests.Controls(form).OfType<ComboBox>().First().Items.Count > 0)
                {
                    clicked = true;
                    AppStartup.dialogFactory = dialogs ?? AppStartup.dialogFactory;
                    PrinterJobTests.Click(buttons.Single(b => b.Heading().StartsWith(ResourceStrings2.DownloadLabel())));
                }
                return File.Exists(saved);
            }));
        }
        finally
        {
            // A click that throws leaves the update window open: it is closed for the tests after this one.
            foreach (Form left in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) left.Close();
            VendorWebService.BaseUrl = before;
            received.AddRange(server.Received);
        }
    }

    private static string TempFile()
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "resinprep-upd-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return System.IO.Path.Combine(folder, "chosen.exe");
    }

    [Fact]
    public void TheUpdateWindowsDownloadSavesTheInstallerTheWebServiceServesWhereTheUserChose()
    {
        string saved = TempFile();
        byte[] installer = Enumerable.Range(0, 200000).Select(i => (byte)(i * 7)).ToArray();
        var received = new System.Collections.Generic.List<string>();
        try
        {
            string[] logged = Download(installer, saved, new SaveTo(saved), received);

            Assert.Equal(installer, File.ReadAllBytes(saved));
            Assert.Contains(received, r => r.StartsWith("GET /setup-4300.exe "));
            // Saved, the installer is run only if the user agrees (here: no).
            Assert.Equal(new[] { "question: " + ResourceStrings2.InstallTitle() + ": " + ResourceStrings2.InstallPrompt() + " -> False" }, logged);
        }
        finally { Directory.Delete(System.IO.Path.GetDirectoryName(saved), true); }
    }

    [Fact]
    public void TheUpdateWindowsDownloadOpensTheProgramsSaveDialog()
    {
        string saved = TempFile();
        var received = new System.Collections.Generic.List<string>();
        try
        {
            // The program's own save dialog (the factory's, as AppHost.DialogFactory gives it) takes the installer filter, which
            // Windows Forms refuses for the stand-in's texts (as in HoleCutJobTests); nothing is downloaded.
            Assert.IsType<System.ArgumentException>(Record.Exception(() => Download(new byte[1], saved, null, received)).InnerException);
            Assert.DoesNotContain(received, r => r.StartsWith("GET /setup-4300.exe "));
        }
        finally { Directory.Delete(System.IO.Path.GetDirectoryName(saved), true); }
    }
}
