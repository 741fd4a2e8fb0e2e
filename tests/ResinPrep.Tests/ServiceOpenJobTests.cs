using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.fcode.whitelabel_settings.axtra;
using Xunit;

// Service jobs that other tests do not reach: the ERP helper run, the Magics help update list,
// the NanoDLP uploads and the crash report.
[Collection(nameof(PrinterJobTests))]
public class ServiceOpenJobTests
{
    public ServiceOpenJobTests() => new FileJobTests();

    [Theory]
    [InlineData(0)]
    [InlineData(3)]
    public void ErpLauncherRunsTheHelperWithTheJobFileAndOpensThePartsItWritesBackOnlyWhenItEndsWithZero(int exitCode)
    {
        // The helper program beside the program (its folder, name and the path separator are hidden strings: the stand-ins make
        // one long file name beside the install folder): a script that records its argument,
        // writes the machine and one part into the job file it is given, and ends with the exit code.
        string helper = FileUtils.JoinPaths(new[] { AppHost.GetInstallFolder(), ResourceStrings.GetString(1582501386), ResourceStrings.GetString(1582490089) }) + ResourceStrings.GetString(1582490083);
        string stl = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 5f });
        var settings = AppSettings.GetSettings();
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "erp");
        machine.Validate();
        File.WriteAllText(helper, "#!/bin/sh\necho \"$1\" > \"$0.arg\"\nf=\"${1#" + ResourceStrings.GetString(1582489868) + "}\"\nprintf '{\"MachineProfileId\":\"" + machine.Id
            + "\",\"PlatformName\":\"Plate 9\",\"Files\":[{\"Path\":\"" + stl + "\"}]}' > \"$f\"\nexit " + exitCode + "\n");
        Process.Start("chmod", "+x \"" + helper + "\"").WaitForExit();
        var (console, scene, deselect, thin, tool) = (AppStartup.consoleMode, AppSettings.LoadedModels.ToList(), CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool);
        (CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool) = (new DeselectAllCommand2(), new ImportThinSupportsCommand(), new RecentFilesTool());
        AppStartup.consoleMode = true;
        settings.Machines2.Add(machine);
        // Choosing the machine also chooses its profiles and the build-table margin: they are put back afterwards.
        var chosen = new[] { "printProfile", "supportProfile", "pendingPrintProfile", "OutsideBuildTableMargin" }
            .Select(n => typeof(AppSettings).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            .Select(f => (f, f.GetValue(null))).ToList();
        try
        {
            SceneJobTests.AppHostLayer(() =>
            {
                AxtraErpLauncher.ErpFilePath = null;
                AxtraErpLauncher.LaunchErpTool(false);

                // The helper got the job file in the data folder; the machine it named is selected, its part opened.
                Assert.Equal(ResourceStrings.GetString(1582489868) + AxtraErpLauncher.ErpFilePath, File.ReadAllText(helper + ".arg").Trim());
                Assert.StartsWith(AppStartup.GetDataFolder(), AxtraErpLauncher.ErpFilePath);
                if (exitCode != 0)
                {
                    // A helper that fails is not read back.
                    Assert.NotSame(machine, AppSettings.GetSelectedMachine());
                    Assert.Null(AxtraErpLauncher.PlatformName);
                    Assert.Empty(AppSettings.LoadedModels);
                    return;
                }
                Assert.Same(machine, AppSettings.GetSelectedMachine());
                Assert.Equal("Plate 9", AxtraErpLauncher.PlatformName);
                Assert.True(System.Threading.SpinWait.SpinUntil(() => AppSettings.LoadedModels.Count > 0, 20000));
                var box = Assert.Single(AppSettings.LoadedModels).GetSecondaryBox();
                Assert.Equal(new[] { 10f, 20f, 5f }, new[] { box.GetMax().X - box.GetMin().X, box.GetMax().Y - box.GetMin().Y, box.GetMax().Z - box.GetMin().Z });
            });
        }
        finally
        {
            settings.Machines2.Remove(machine);
            foreach (var (field, value) in chosen) field.SetValue(null, value);
            AppSettings.SetSelectedMachine(null);
            (AppStartup.consoleMode, CommandRegistry.EditCommand8, CommandRegistry.ImportThinSupportsCommand, CommandRegistry.RecentFilesTool) = (console, deselect, thin, tool);
            AppSettings.LoadedModels.Clear();
            AppSettings.LoadedModels.AddRange(scene);
            File.Delete(AxtraErpLauncher.ErpFilePath);
            AxtraErpLauncher.ErpFilePath = AxtraErpLauncher.PlatformName = null;
            File.Delete(helper);
            File.Delete(helper + ".arg");
            File.Delete(stl);
        }
    }

    /// <summary>Runs the click in console mode with a fresh error logger; returns what it logged.</summary>
    internal static string[] Logged(Action click)
    {
        var (console, input, previous) = (AppStartup.consoleMode, Console.In, AppStartup.GetErrorLogger());
        var logger = new DefaultErrorLogger();
        AppStartup.consoleMode = true;
        Console.SetIn(new StringReader(string.Empty));
        AppStartup.SetErrorLogger(logger);
        try { click(); return logger.GetEntries().ToArray(); }
        finally { AppStartup.consoleMode = console; Console.SetIn(input); AppStartup.SetErrorLogger(previous); }
    }

    [Fact]
    public void NanoDlpUploadToolListsThePrintersProfilesAndItsSendStopsAtTheHiddenEncodingName()
    {
        using var printer = new NanoDlpPrinterStandIn(PrinterJobTests.FreeTcpPort());
        printer.Start();
        string[] listed = null;
        ImageButton ok = null;
        // Type the address, Reload; with the profiles listed, pick the second and press the upload (OK) button.
        var model = FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }));
        AppSettings.LoadedModels.Add(model);
        string[] logged = Logged(() =>
        {
            PrinterJobTests.Modal(() =>
            {
                new NanoDlpUploadTool().Upload(null);
                // The OK close starts the upload; its end is posted to the window's thread, whose posts Modal's timer runs: the
                // messages run until it has ended: something logged and the upload button enabled again.
                System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return ok.Enabled && ((DefaultErrorLogger)AppStartup.GetErrorLogger()).GetEntries().Any(); }, 10000);
            }, (tick, buttons, form) =>
            {
                var profiles = PrinterJobTests.Controls(form).OfType<ComboBox>().First();
                if (tick == 2)
                {
                    ((IToggleItem)PrinterJobTests.Controls(form).OfType<ExtendedTextBox>().First()).Heading(printer.Address);
                    PrinterJobTests.Click(buttons.First(b => b.Heading() == ResourceStrings2.Reload()));
                }
                else if (listed == null && profiles.Items.Count > 0)
                {
                    listed = profiles.Items.Cast<object>().Select(p => profiles.GetItemText(p)).ToArray();
                    profiles.SelectedIndex = 1;
                    PrinterJobTests.Click(ok = buttons.Single(b => b.DialogResult == DialogResult.OK));
                }
                return false;
            });
            AppSettings.LoadedModels.Remove(model);
        });

        Assert.Equal(new[] { "1,Standard,50.00,8.00ms", "2,Fine,25.00,6.00ms" }, listed);
        // The STL of the scene is made; the request's text encoding is named by a hidden string (a stand-in limit), so the send
        // ends in the program's error message and nothing is posted; the job then tells of no export sent.
        Assert.Equal(new[] { "profiles" }, printer.Received);
        Assert.StartsWith("info: " + ResourceStrings2.UnknownError() + ResourceStrings.GetString(1582503739) + "'" + ResourceStrings.GetString(1582415356) + "'", Assert.Single(logged));
    }

    [Fact]
    public void MagicsHelpsUpdateFormListsTheStableVersionsTheWebServicePublishesWithTheirNotes()
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-pub-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "publishes.json"), "[{\"Version\":4300,\"Stable\":false,\"ReleaseNotesDetails\":[]},"
            + "{\"Version\":4205,\"Stable\":true,\"ReleaseNotesDetails\":[{\"Type\":\"Fix\",\"Text\":\"Faster slicing\"}]}]");
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        string before = VendorWebService.BaseUrl;
        VendorWebService.BaseUrl = server.Address;
        string[] listed = null, texts = null;
        try
        {
            // The form checks at once (no versions known yet) with the service address the setting gives.
            string[] logged = Logged(() => PrinterJobTests.Modal(() => new MagicsHelpCommand().RaiseChanged(), (tick, buttons, form) =>
            {
                var versions = PrinterJobTests.Controls(form).OfType<ComboBox>().First();
                listed = versions.Items.Cast<object>().Select(v => ((FCore.fcode.versioncheck.PublishesDto)v).Version.ToString()).ToArray();
                texts = PrinterJobTests.Controls(form).Select(c => c.Text).ToArray();
                return listed.Length > 0;
            }));

            Assert.Equal(new[] { "4205" }, listed);
            Assert.Contains(texts, t => t.Contains("Faster slicing"));
            Assert.Contains(server.Received, r => r.Contains("publishes?label=" + ThemeConfig.GetWhiteLabel()));
            Assert.Empty(logged);
        }
        finally
        {
            VendorWebService.BaseUrl = before;
            Directory.Delete(folder, true);
        }
    }

    /// <summary>The user's part in a save dialog: it is confirmed with the offered name in the folder given.</summary>
    private sealed class SaveInto : DialogFactory, IReportWriter
    {
        private readonly string folder;
        private string name;
        public SaveInto(string folder) => this.folder = folder;
        public IReportWriter CreateSession() => this;
        public string GetName() => Path.Combine(folder, name);
        public void SetName(string value) => name = value;
        public bool IsOpen() => true;
        public int GetCount() => 1;
        public void SetCount(int count) { }
        public string GetTag() => string.Empty;
        public void SetTag(string tag) { }
        public void WriteEntries(System.Collections.Generic.List<TemplateEntry> entries, bool append) { }
        public void Append(string key, string value) { }
        public bool IsClosed() => true;
        public string GetSource() => GetName();
        public void Dispose() { }
        public DialogBase CreateBuffer() => throw new NotSupportedException();
        public ColorPicker CreateStore() => throw new NotSupportedException();
        public ConfigurationSession CreateReader() => throw new NotSupportedException();
        public IViewportHost CreateGraphicsContext(int samples) => throw new NotSupportedException();
        public MainForm CreateTimer() => throw new NotSupportedException();
        public IToolItem CreateFileStore(string text, bool wrap = false) => throw new NotSupportedException();
        public IPrintMachine CreateDirectoryStore(string path, bool create = true) => throw new NotSupportedException();
    }

    [Fact]
    public void AWindowThreadsExceptionShowsTheCrashReportWhoseSaveWritesTheReportZip()
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-crash-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        CrashReporter store = AppStartup.GetProfileStore();
        ErrorLogger logger = AppStartup.GetErrorLogger();
        var entries = new DefaultErrorLogger();
        AppStartup.SetErrorLogger(entries);
        bool console = AppStartup.consoleMode;
        AppStartup.consoleMode = false; // with windows
        string[] shown = null;
        try
        {
            // The panel the start makes (acly); an exception of the window thread shows it, and the user saves the report.
            // The save tells where the zip went in a box (no caption: its text) and on the error logger.
            string[] boxes = LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () => PrinterJobTests.Modal(() =>
            {
                AppStartup.SetProfileStore(new CrashReporter(AppStartup.dialogFactory.CreateDirectoryStore(string.Empty, true)));
                CrashReporter.OnThreadException(null, new System.Threading.ThreadExceptionEventArgs(new InvalidOperationException("disk full")));
            }, (tick, buttons, form) =>
            {
                shown = PrinterJobTests.Controls(form).Select(c => c.Text).ToArray();
                AppStartup.dialogFactory = new SaveInto(folder);
                PrinterJobTests.Click(buttons.Single(b => b.Heading() == LocalizedStrings.LocalizedText2332()));
                return true;
            }));

            Assert.Contains("disk full", shown);
            string zip = Assert.Single(Directory.GetFiles(folder));
            using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
            using (var reader = new StreamReader(Assert.Single(archive.Entries, e => e.FullName == EncodedStringTable.LookupString(-2032609389)).Open()))
                Assert.Contains("disk full", reader.ReadToEnd());
            Assert.EndsWith(zip, Assert.Single(boxes));
            Assert.EndsWith(zip, Assert.Single(entries.GetEntries()));
        }
        finally
        {
            AppStartup.consoleMode = console;
            AppStartup.SetProfileStore(store);
            AppStartup.SetErrorLogger(logger);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void HttpUploadToolPostsTheSliceToTheSelectedMachinesUploadUrl() => WindowJobTests.WithMainWindow(window =>
    {
        using var printer = new HttpPostPrinterStandIn(PrinterJobTests.FreeTcpPort(), "job");
        printer.Start();
        var machine = new FCore.pelleria.Machine { SectionHttpUpload = true, HttpUploadUrl = printer.Address + "print", HttpUploadParamFileName = "job" };
        AppSettings.SetSelectedMachine(machine);
        // The upload takes zip archives (a slice is one).
        string job = Path.Combine(Path.GetTempPath(), "resinprep-" + Guid.NewGuid().ToString("N") + ".zip");
        using (var zip = System.IO.Compression.ZipFile.Open(job, System.IO.Compression.ZipArchiveMode.Create))
            zip.CreateEntry("1.png");
        try
        {
            new HttpUploadTool().UploadSlice(job);

            Assert.True(System.Threading.SpinWait.SpinUntil(() => printer.Received.Count > 0, 20000));
            Assert.Equal("POST /print: " + Path.GetFileName(job) + " (" + new FileInfo(job).Length + " bytes)", Assert.Single(printer.Received));
            Assert.Equal(File.ReadAllBytes(job), printer.Files[Path.GetFileName(job)]);
        }
        finally
        {
            // Unset, the selected machine follows the scene's again.
            AppSettings.SetSelectedMachine(null);
            File.Delete(job);
        }
    });
}
