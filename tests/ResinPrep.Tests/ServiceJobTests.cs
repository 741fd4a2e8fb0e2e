using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FCore.code;
using FCore.fcode.whitelabel_settings.axtra;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class ServiceJobTests
{
    private static string Folder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-svc-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Runs the action in console mode with standard input and output redirected; returns what was written.</summary>
    private static string InConsole(string input, Action action)
    {
        bool console = AppStartup.consoleMode;
        TextWriter output = Console.Out;
        TextReader reader = Console.In;
        var written = new StringWriter();
        AppStartup.consoleMode = true;
        Console.SetOut(written);
        Console.SetIn(new StringReader(input));
        try
        {
            action();
        }
        finally
        {
            AppStartup.consoleMode = console;
            Console.SetOut(output);
            Console.SetIn(reader);
        }
        return written.ToString();
    }

    [Fact]
    public void UpdateCheckReportsANewerPublishedVersionAndNotAnEqualOne()
    {
        string folder = Folder();
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        string before = VendorWebService.BaseUrl;
        int installed = SceneState.installedVersion;
        VendorWebService.BaseUrl = server.Address;
        if (SceneState.GetSettings() == null) SceneState.SetSettings(new PelleRia());
        try
        {
            SceneState.installedVersion = 4100;
            foreach (int served in new[] { 4100, 4205 })
            {
                File.WriteAllText(Path.Combine(folder, "publishes.json"), "[{\"Version\":4300,\"Stable\":false},{\"Version\":" + served + ",\"Stable\":true},{\"Version\":4000,\"Stable\":true}]");
                SceneState.newVersionAvailable = false;
                SceneState.latestVersion = 0;
                SceneState.CheckForUpdates();
                Assert.Equal(served > 4100, SceneState.newVersionAvailable);
                Assert.Equal(served > 4100 ? 4205 : 0, SceneState.latestVersion);
            }
            Assert.Contains(server.Received, r => r.Contains("publishes?label=" + ThemeConfig.GetWhiteLabel()));
        }
        finally
        {
            VendorWebService.BaseUrl = before;
            SceneState.installedVersion = installed;
            SceneState.newVersionAvailable = false;
        }
    }

    [Fact]
    public void ErpJobFileInTheDataFolderIsReadBackAndSlicedPartsAreMarkedDone()
    {
        var previous = SceneState.GetSettings();
        var profile = AppSettings.GetPrintProfile();
        var machine = SceneState.GetMachine();
        var settings = new PelleRia();
        var first = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "first");
        var second = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "second");
        first.Validate();
        second.Validate();
        second.printprofiles.Add(new FCore.pelleria.PrintProfile(second));
        second.supportprofiles.Add(new FCore.pelleria.SupportProfile(second.Id));
        settings.Machines2.AddRange(new[] { first, second });
        SceneState.SetSettings(settings);
        AppSettings.SetSelectedMachine(first);
        string stl = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        try
        {
            AxtraErpLauncher.ErpFilePath = null;
            Assert.True(AxtraErpLauncher.EnsureErpFile());
            string job = AxtraErpLauncher.ErpFilePath;
            Assert.StartsWith(AppStartup.GetDataFolder(), job);
            string ids = "\"PlatformName\":\"Plate 7\",\"MachineProfileId\":\"" + second.Id + "\",\"MaterialProfileId\":\"" + second.printprofiles[1].PId
                + "\",\"SupportProfileId\":\"" + second.supportprofiles[1].SId + "\"";
            File.WriteAllText(job, "{" + ids + "}");

            AxtraErpLauncher.ImportErpSettings();

            Assert.Same(second, AppSettings.GetSelectedMachine());
            Assert.Same(second.printprofiles[1], AppSettings.GetPrintProfile());
            Assert.Same(second.supportprofiles[1], AppSettings.GetSupportProfile());
            Assert.Equal("Plate 7", AxtraErpLauncher.PlatformName);

            // The bridge's side: the part sliced from the first file marks that entry done.
            var importer = new StlImporter(null, null, stl) { SkipPlacement = true };
            importer.Start2(true);
            importer.ProcessImports();
            SceneState.stlObjects.AddRange(importer.Objects);
            SceneState.SetMachine(second);
            AxtraErpBridge.SettingsFilePath = job;
            File.WriteAllText(job, "{" + ids + ",\"Files\":[{\"Path\":" + System.Text.Json.JsonSerializer.Serialize(stl.ToUpperInvariant())
                + ",\"Label\":\"A7\"},{\"Path\":\"/no/such/other.stl\"}]}");
            // After saving, the bridge looks for its helper beside the program; the test host has no program folder.
            var helper = Record.Exception(() => AxtraErpBridge.MarkFilesDone());
            Assert.Equal("Failed to get application path", helper?.Message);

            var back = System.Text.Json.JsonSerializer.Deserialize<AxtraErpJsonFile>(File.ReadAllText(job));
            Assert.Equal(new[] { true, false }, back.Files.Select(f => f.Done));
            Assert.Equal(second.Id, back.MachineProfileId);
        }
        finally
        {
            SceneState.stlObjects.Clear();
            SceneState.SetSettings(previous);
            AppSettings.SetSelectedMachine(null);
            AppSettings.SetPrintProfile(profile);
            SceneState.SetMachine(machine);
            File.Delete(stl);
            File.Delete(AxtraErpLauncher.ErpFilePath);
            AxtraErpLauncher.ErpFilePath = AxtraErpBridge.SettingsFilePath = null;
        }
    }

    [Fact]
    public void LicenceRemovalInTheConsoleReportsTheControllersRefusalAndKeepsRunning()
    {
        var command = new ActivateLicenseCommand();
        var controller = AppStartup.GetAppController();
        AppStartup.SetAppController(new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0));
        CommandResult result = CommandResult.Success;
        string confirm = EncodedStringTable.LookupString(-2032664498);

        try
        {
            InConsole("no" + Environment.NewLine, () => result = command.ActivateLicense(new CommandArgs()));
            Assert.Equal(CommandResult.Cancelled, result);

            string refused = InConsole(confirm + Environment.NewLine, () => result = command.ActivateLicense(new CommandArgs()));
            Assert.Equal(CommandResult.Error, result);
            // LicenseManager.ReturnLicense without a licence: its "no licence" text, no server call.
            Assert.Contains(EncodedStringTable.LookupString(-2032576644), refused);
        }
        finally
        {
            AppStartup.SetAppController(controller);
        }
    }

    [Fact]
    public void LicenceManagerWithoutALicenceFileRefusesEveryFeatureAndSetsTheExpiryAhead()
    {
        DateTime? expiry = SceneState.GetLicenseExpiry();
        try
        {
            var manager = new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0);
            Assert.False(manager.TryLoadLicense());
            Assert.Equal(nameof(LicenseStatus.LicenseCouldNotLoadLicFile), manager.GetStatusName());
            Assert.False(manager.HasLicense());
            Assert.False(manager.HasLicense(LicenseType.ServerLicense));
            Assert.False(manager.IsLimitedLicense());
            DateTime now = DateTime.Now;
            manager.ScheduleRetry();
            double ahead = (SceneState.GetLicenseExpiry().Value - now).TotalSeconds;
            Assert.InRange(ahead, 10, 15.5);
        }
        finally
        {
            SceneState.SetLicenseExpiry(expiry);
        }
    }

    [Fact]
    public void ConsoleListsMachinesAndProfilesAndReportsThePartBounds()
    {
        var previous = SceneState.GetSettings();
        var settings = new PelleRia();
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "Console machine");
        machine.Validate();
        settings.Machines2.Add(machine);
        SceneState.SetSettings(settings);
        SceneState.SetMachine(machine);
        string stl = BinaryStlBox.Write(new[] { 1f, 2f, 0f }, new[] { 11f, 22f, 5f });
        try
        {
            var importer = new StlImporter(null, null, stl) { SkipPlacement = true };
            string output = InConsole(string.Empty, () =>
            {
                importer.Start2(true);
                importer.ProcessImports();
                SceneState.stlObjects.AddRange(importer.Objects);
                Assert.Equal(CommandResult.Success, new MachineListCommand().Run(new string[0]));
                Assert.Equal(CommandResult.Success, new ProfilesCommand().Run(new string[0]));
                Assert.Equal(CommandResult.Success, new ListProfilesCommand().Run(new string[0]));
                Assert.Equal(CommandResult.Success, new ReportCommand().Run(new string[0]));
            });
            string sep = EncodedStringTable.LookupString(-2032513257);
            var part = Assert.Single(importer.Objects);
            string[] lines = output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[]
            {
                machine.Id + sep + "Console machine",
                machine.printprofiles[0].PId + sep + machine.printprofiles[0].PName,
                machine.supportprofiles[0].SId + sep + machine.supportprofiles[0].SName,
            }, lines.Take(3));
            // The line: id, name, volume, then the lowest and highest Z (the volume is left out: MeshModel.ComputeVolume sums face areas).
            string f = EncodedStringTable.LookupString(-2032524594), mid = EncodedStringTable.LookupString(-2032500816);
            Assert.StartsWith(part.Id + mid + Path.GetFileName(stl) + mid, lines[3]);
            Assert.EndsWith(EncodedStringTable.LookupString(-2032648342) + 0.0.ToString(f, System.Globalization.CultureInfo.InvariantCulture)
                + EncodedStringTable.LookupString(-2032648327) + 5.0.ToString(f, System.Globalization.CultureInfo.InvariantCulture), lines[3]);
            Assert.Equal(4, lines.Length);
        }
        finally
        {
            SceneState.stlObjects.Clear();
            SceneState.SetSettings(previous);
            File.Delete(stl);
        }
    }

    [Fact]
    public void LicenceActivationWithACodeIsRefusedAndLeavesNoLicence()
    {
        var manager = new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0);

        var answer = manager.ActivateWithCode("ABCD-1234");

        Assert.Equal(LicenseStatus.ConnectionError, answer.GetKind());
        Assert.Equal(9999, answer.GetCount());
        Assert.False(manager.HasLicense());
        Assert.False(manager.TryLoadLicense());
    }

    [Fact]
    public void CrashInConsoleModeIsReportedOnTheConsole()
    {
        string output = InConsole(string.Empty, () => CrashReporter.OnUnhandledException(null, new UnhandledExceptionEventArgs(new InvalidOperationException("disk full"), false)));

        Assert.Equal(new[] { EncodedStringTable.LookupString(-2032609435), "disk full" }, output.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void UpdateRulesOnlyTheFirstStableVersionCountsAndAMachineNeedsANewerDateWithAComment()
    {
        string folder = Folder();
        Directory.CreateDirectory(Path.Combine(folder, "machine"));
        var previous = SceneState.GetSettings();
        var settings = new PelleRia();
        var commented = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "commented");
        var silent = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "silent");
        settings.Machines2.AddRange(new[] { commented, silent });
        SceneState.SetSettings(settings);
        File.WriteAllText(Path.Combine(folder, "publishes.json"), "[{\"Version\":4000,\"Stable\":true},{\"Version\":4500,\"Stable\":true}]");
        string later = commented.LastUpdated.AddDays(1).ToString("s");
        File.WriteAllText(Path.Combine(folder, "machine", "GetMachineSolutions.json"), "[{\"TypeId\":\"" + commented.TypeId + "\",\"LastUpdate\":\"" + later + "\",\"LastUpdateComment\":\"new pixels\"},"
            + "{\"TypeId\":\"" + silent.TypeId + "\",\"LastUpdate\":\"" + later + "\"}]");
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        string before = VendorWebService.BaseUrl;
        int installed = SceneState.installedVersion;
        VendorWebService.BaseUrl = server.Address;
        try
        {
            SceneState.installedVersion = 4100;
            SceneState.newVersionAvailable = SceneState.machineUpdateAvailable = SceneState.machineListLoaded = false;
            SceneState.CheckForUpdates();
            for (int i = 0; i < 50 && !SceneState.machineListLoaded; i++) Thread.Sleep(100);

            Assert.False(SceneState.newVersionAvailable);
            Assert.True(SceneState.machineUpdateAvailable);
            Assert.True(SceneState.IsMachineUpdateAvailable(commented));
            Assert.False(SceneState.IsMachineUpdateAvailable(silent));
        }
        finally
        {
            VendorWebService.BaseUrl = before;
            SceneState.installedVersion = installed;
            SceneState.machineUpdateAvailable = SceneState.machineListLoaded = false;
            SceneState.machineListDtos = null;
            SceneState.SetSettings(previous);
        }
    }

    [Fact]
    public void ErpFileRulesMatrixListsAreColumnsAnythingButFourByFourIsIdentityAndEmptyIdsKeepTheProfiles()
    {
        var file = new AxtraErpStlSlcFile { TransformationMatrix = Enumerable.Range(0, 4).Select(c => Enumerable.Range(0, 4).Select(r => (float)(c * 10 + r)).ToList()).ToList() };
        Matrix4 m = file.BuildMatrix();
        Assert.Equal(13f, m[3, 1]);
        Assert.Equal(31f, m[1, 3]);
        file.TransformationMatrix.RemoveAt(3);
        Assert.Equal(Matrix4.Identity, file.BuildMatrix());

        var previous = SceneState.GetSettings();
        var settings = new PelleRia();
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "kept");
        machine.Validate();
        settings.Machines2.Add(machine);
        SceneState.SetSettings(settings);
        AppSettings.SetSelectedMachine(machine);
        try
        {
            AxtraErpLauncher.ErpFilePath = null;
            Assert.True(AxtraErpLauncher.EnsureErpFile());
            string written = File.ReadAllText(AxtraErpLauncher.ErpFilePath);
            Assert.Contains("\"MachineProfileId\": \"" + Guid.Empty + "\"", written);
            Assert.Contains("\"Files\": []", written);
            AxtraErpLauncher.ImportErpSettings();
            Assert.Same(machine, AppSettings.GetSelectedMachine());
        }
        finally
        {
            File.Delete(AxtraErpLauncher.ErpFilePath);
            AxtraErpLauncher.ErpFilePath = null;
            SceneState.SetSettings(previous);
            AppSettings.SetSelectedMachine(null);
        }
    }

    [Fact]
    public void HelpCommandWritesThePageToTheDataFolderAndOpensIt()
    {
        // The desktop's opener (xdg-open) stands in as a script that notes what it was asked to open.
        string bin = Folder(), opened = Path.Combine(bin, "opened.txt");
        File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$@\" > '" + opened + "'\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
        string path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        string page = AppStartup.GetDataFolder() + ResourceStrings.GetString(1582495190);
        // The label's logo, which the start sets after the key check.
        var logo = ThemeConfig.GetLogoBitmap();
        ThemeConfig.SetLogoBitmap(new SkiaSharp.SKBitmap(8, 8));
        try
        {
            new HelpGenerator().RaiseChanged();

            Assert.True(SpinWait.SpinUntil(() => File.Exists(opened), 20000));
            Assert.Equal(page, File.ReadAllText(opened).Trim());
            Assert.Equal(ResourceStrings.GetString(1582493663), File.ReadAllText(page));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
            ThemeConfig.SetLogoBitmap(logo);
            Directory.Delete(bin, true);
            File.Delete(page);
        }
    }

    [Fact]
    public void AboutShowsTheLicenceAgreementToReadOnlyAndRecordsNothing()
    {
        var previous = SceneState.GetSettings();
        SceneState.SetSettings(new PelleRia());
        List<string> shown = null;
        try
        {
            int ticks = PrinterJobTests.Modal(() => new AboutCommand().RaiseChanged(), (tick, buttons, form) =>
            {
                shown = PrinterJobTests.Controls(form).OfType<ExtendedTextBox>().Select(t => ((IOptionItem)t).GetTitle())
                    .Concat(buttons.Where(b => b.Visible).Select(b => b.Heading())).ToList();
                PrinterJobTests.Click(buttons.First(b => b.Heading() == LocalizedStrings.ViewOnlyButtonText()));
                return false;
            });

            Assert.Equal(1, ticks);
            Assert.Equal(new[] { string.Format(LocalizedStrings.LocalizedText2032499029(), ThemeConfig.GetCloseLabel()), LocalizedStrings.ViewOnlyButtonText() }, shown);
            Assert.False(SceneState.GetSettings().AcceptedEULA);
        }
        finally
        {
            SceneState.SetSettings(previous);
        }
    }
}
