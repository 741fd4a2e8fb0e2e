using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FCore.code;
using FCore.pelleria;
using Xunit;

// Printer connections and services (issues 10 and 11), audit: EvreVia calibrate and clock sync, upload checksums, the start's
// update check, run against the stand-ins.
[Collection(nameof(PrinterJobTests))]
public class ConnectorAuditJobTests
{
    private static string K(int key) => EncodedStringTable.LookupString(key);

    /// <summary>
    /// The device connector pane of the machine's EvreVia printer (saved address: the stand-in), opened with the job file: the
    /// panel's buttons are clicked in turn, each when the one before has finished (the pane unlocked). Returns the profile list
    /// and the item list the pane shows then.
    /// </summary>
    private static (List<string> Profiles, List<string> Items) EvreViaPane(EvreViaPrinterStandIn printer, string job, params string[] clicks)
    {
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { SectionDeviceConnector = true, DeviceConnectorType = FDeviceConnectorType.EvreVia, DeviceConnectorMachineAddress = "127.0.0.1:" + printer.Port + "/" });
        DeviceConnector connector = DeviceConnector.Create(FDeviceConnectorType.EvreVia);
        PrinterPanel panel = null;
        List<string> profiles = null, items = null;
        int clicked = 0;
        try
        {
            PrinterJobTests.Modal(() => (panel = new PrinterPanel(AppStartup.dialogFactory.GetMainPanel(), AppStartup.dialogFactory.FindToolItem(K(-2032634534), true), connector, job)).Open(), (tick, buttons, form) =>
            {
                object Field(string name) => typeof(PrinterPanel).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
                var combo = PrinterJobTests.Controls(form).OfType<System.Windows.Forms.ComboBox>().Last();
                profiles = combo.Items.Cast<object>().Select(p => combo.GetItemText(p)).ToList();
                items = ((System.Windows.Forms.ListView)Field("itemList")).Items.Cast<ThumbnailListItem>().Select(i => i.Caption).ToList();
                bool idle = tick > 1 && !(bool)Field("isLocked");
                if (idle && clicked < clicks.Length)
                {
                    PrinterJobTests.Click((ImageButton)Field(clicks[clicked++]));
                    return false;
                }
                return idle;
            });
        }
        finally
        {
            SceneState.SetMachine(before);
        }
        return (profiles, items);
    }

    [Fact]
    public void EvreViaCalibrateReloadsThePrintersProfilesWithTheLayerHeightsInTheirNames()
    {
        using var printer = new EvreViaPrinterStandIn(PrinterJobTests.FreeTcpPort(), PrinterJobTests.FreeTcpPort());
        printer.Start();
        // Connect (its calibrate loads the profiles), then the profile row's button asks for them again.
        var (profiles, _) = EvreViaPane(printer, null, "connectButton", "calibrateButton");

        Assert.Equal(new[] { "profiles", "profiles" }, printer.Received);
        // Each profile once: its id, name and the layer height read from the name (50 and 25 um).
        Assert.Equal(new[] { "1" + K(-2032500816) + "Standard 50um" + K(-2032504282) + 50f.ToString(K(-2032503058)) + K(-2032430697),
            "2" + K(-2032500816) + "Fine 25um" + K(-2032504282) + 25f.ToString(K(-2032503058)) + K(-2032430697) }, profiles);
    }

    [Fact]
    public void EvreViaClockSyncListsTheSentJobAsAModelOfTheSelectedProfile()
    {
        using var printer = new EvreViaPrinterStandIn(PrinterJobTests.FreeTcpPort(), PrinterJobTests.FreeTcpPort());
        printer.Start();
        string job = PrinterJobTests.JobFile("cube.bin", 3000);
        try
        {
            // Connect (nothing stored yet), Send the job (registered under the selected first profile), then the clock sync button.
            var (_, items) = EvreViaPane(printer, job, "connectButton", "sendButton", "syncClockButton");

            Assert.Equal("register cube.bin (3000 bytes) in profile 1", printer.Received.Last());
            Assert.Equal(new[] { "cube.bin" + K(-2032434455) + 1 + K(-2032434435) + 1 + K(-2032509569) }, items);
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task EvreViaUploadGoesUnderTheFilesMd5WhichThePrinterChecksBeforeTheRegistration()
    {
        using var printer = new EvreViaPrinterStandIn(PrinterJobTests.FreeTcpPort(), PrinterJobTests.FreeTcpPort());
        printer.Start();
        string job = PrinterJobTests.JobFile("cube.bin", 3000);
        try
        {
            DeviceConnector client = DeviceConnector.Create(FDeviceConnectorType.EvreVia);
            Assert.True((await client.ConnectAsync("127.0.0.1:" + printer.Port + "/")).IsSuccess());
            OperationResult<bool> sent = await client.SendFileAsync(null, job, null, "2");

            // The stand-in keeps an upload only when the MD5 of the bytes it got is the one in the address, and knows it by that
            // MD5 when asked before the registration.
            Assert.True(sent.IsSuccess(), sent.GetError());
            string md5;
            using (var hash = System.Security.Cryptography.MD5.Create())
                md5 = BitConverter.ToString(hash.ComputeHash(File.ReadAllBytes(job))).Replace(K(-2032513267), string.Empty).ToLowerInvariant();
            Assert.Equal(new[] { "upload " + K(-2032512081) + " (3000 bytes, md5 " + md5 + ")", "device info " + md5 + " (known)", "register cube.bin (3000 bytes) in profile 2" },
                printer.Received.Skip(1));
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public void TheStartsUpdateCheckFindsTheNewerVersionAndTheMachinesNewerProfileOnTheWebService()
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-web-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "machine"));
        var machine = new FCore.pelleria.Machine(MachineType.DLP, "checked") { TypeId = Guid.NewGuid(), LastUpdated = new DateTime(2024, 1, 1) };
        File.WriteAllText(Path.Combine(folder, "publishes.json"), "[{\"Version\":4300,\"Stable\":false},{\"Version\":4205,\"Stable\":true}]");
        File.WriteAllText(Path.Combine(folder, "machine", "GetMachineSolutions.json"),
            "[{\"MachineId\":\"" + Guid.NewGuid() + "\",\"TypeId\":\"" + machine.TypeId + "\",\"Name\":\"checked\",\"LastUpdate\":\"2025-06-01T00:00:00\",\"LastUpdateComment\":\"new profiles\"}]");
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        string address = VendorWebService.BaseUrl;
        PelleRia settings = SceneState.GetSettings();
        int installed = SceneState.installedVersion;
        VendorWebService.BaseUrl = server.Address;
        SceneState.SetSettings(new PelleRia { CheckForUpdates = false });
        SceneState.GetSettings().Machines2.Add(machine);
        (SceneState.installedVersion, SceneState.newVersionAvailable, SceneState.machineUpdateAvailable, SceneState.machineListLoaded) = (4100, false, false, false);
        try
        {
            // Switched off in the settings: the start asks nothing.
            AppStartup.StartUpdateCheck();
            Thread.Sleep(1500);
            Assert.Empty(server.Received);

            SceneState.GetSettings().CheckForUpdates = true;
            AppStartup.StartUpdateCheck();
            Assert.True(SpinWait.SpinUntil(() => SceneState.machineListLoaded, 10000));

            // The published versions first (only the first stable one counts), then the machine list (beside the media check).
            Assert.Equal((true, 4205, true), (SceneState.newVersionAvailable, SceneState.latestVersion, SceneState.machineUpdateAvailable));
            Assert.Contains("publishes?label=" + ThemeConfig.GetWhiteLabel(), server.Received[0]);
            Assert.Contains(server.Received, r => r.StartsWith("GET /machine/GetMachineSolutions"));
        }
        finally
        {
            VendorWebService.BaseUrl = address;
            SceneState.SetSettings(settings);
            (SceneState.installedVersion, SceneState.newVersionAvailable, SceneState.machineUpdateAvailable, SceneState.machineListLoaded) = (installed, false, false, false);
            Directory.Delete(folder, true);
        }
    }
}
