using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FCore.pelleria;
using Xunit;

// Mono loads assemblies for test classes that run side by side unreliably (the host crashed now and then): every class runs in turn.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition(nameof(PrinterJobTests), DisableParallelization = true)]
public class PrinterJobCollection : ICollectionFixture<StartLogo>
{
}

/// <summary>The white-label logo the start loads after the key check (ThemeConfig.LoadBitmaps), which the watermark of a slice's job preview draws.</summary>
public sealed class StartLogo : IDisposable
{
    private readonly SkiaSharp.SKBitmap logo = ThemeConfig.GetLogoBitmap();
    public StartLogo() => ThemeConfig.SetLogoBitmap(logo ?? new SkiaSharp.SKBitmap(8, 8));
    public void Dispose() => ThemeConfig.SetLogoBitmap(logo);
}

[Collection(nameof(PrinterJobTests))]
public class PrinterJobTests
{
    internal static int FreeTcpPort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    internal static int FreeUdpPort()
    {
        using var u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)u.Client.LocalEndPoint).Port;
    }

    [Fact]
    public async System.Threading.Tasks.Task StartStopsAtWhiteLabelKeyCheckWithoutKeyFile()
    {
        string exe = new Uri(typeof(MachineProfiles).Assembly.CodeBase).LocalPath;
        Assert.DoesNotContain(Enum.GetValues(typeof(FCore.WhiteLabel)).Cast<FCore.WhiteLabel>(),
            w => File.Exists(Path.Combine(Path.GetDirectoryName(exe), w + EncodedStringTable.LookupString(-2032506479))));
        // The console start: it says so on its output (the window's start shows it in a message box).
        var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + AppStartup.ConsoleArgument)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = Path.GetDirectoryName(exe),
        };
        using Process program = Process.Start(start);
        var stdout = program.StandardOutput.ReadToEndAsync();
        var stderr = program.StandardError.ReadToEndAsync();
        bool exited = await System.Threading.Tasks.Task.Run(() => program.WaitForExit(20000));
        if (!exited)
            program.Kill();

        Assert.True(exited);
        Assert.Equal(1, program.ExitCode);
        Assert.Contains(EncodedStringTable.LookupString(-2032506398), await stdout + await stderr);
    }

    [Fact]
    public void MachineListDownloadReadsTheServedList()
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-web-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "machine"));
        Guid id = Guid.NewGuid();
        File.WriteAllText(Path.Combine(folder, "machine", "GetMachineSolutions.json"),
            "[{\"MachineId\":\"" + id + "\",\"Name\":\"Stand-in printer\",\"LastUpdate\":\"2023-11-14T22:13:20.123\"}]");
        using var server = new VendorWebServiceStandIn(FreeTcpPort(), folder);
        server.Start();
        string before = VendorWebService.BaseUrl;
        VendorWebService.BaseUrl = server.Address;
        try
        {
            var done = new ManualResetEventSlim();
            bool failed = true;
            object data = null;
            string message = null;
            new SettingsManager().DownloadMachineList(0, null, (f, d, m) => { failed = f; data = d; message = m; done.Set(); }, false);

            Assert.True(done.Wait(5000));
            Assert.False(failed, message);
            var list = Assert.IsType<List<FMachineListDto>>(data);
            Assert.Equal(id, Assert.Single(list).MachineId);
            Assert.Equal("Stand-in printer", list[0].Name);
            Assert.False(list[0].IsDefault);
            Assert.Equal(0, list[0].LastUpdate.Millisecond);
            Assert.StartsWith("GET /machine/GetMachineSolutions", Assert.Single(server.Received));
        }
        finally
        {
            VendorWebService.BaseUrl = before;
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void MachineListDownloadReportsAMissingList()
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-web-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        using var server = new VendorWebServiceStandIn(FreeTcpPort(), folder);
        server.Start();
        string before = VendorWebService.BaseUrl;
        VendorWebService.BaseUrl = server.Address;
        try
        {
            var done = new ManualResetEventSlim();
            bool failed = false;
            object data = new object();
            new SettingsManager().DownloadMachineList(0, null, (f, d, m) => { failed = f; data = d; done.Set(); }, false);

            Assert.True(done.Wait(5000));
            Assert.True(failed);
            Assert.Null(data);
            Assert.Contains("404", Assert.Single(server.Received));
        }
        finally
        {
            VendorWebService.BaseUrl = before;
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task EvreViaPrinterIsFoundByItsAnnouncement()
    {
        using var printer = new EvreViaPrinterStandIn(FreeTcpPort());
        printer.Start();
        var client = new EvreViaPrinterClient();

        OperationResult<bool> result = await client.DiscoverDevicesAsync();

        Assert.True(result.GetResult());
        var device = Assert.Single(client.GetDevices());
        Assert.Equal("127.0.0.1", device.IpAddress);
        Assert.Equal(EncodedStringTable.LookupString(-2032431316) + EncodedStringTable.LookupString(-2032513250) + EvreViaPrinterStandIn.Serial + EncodedStringTable.LookupString(-2032509569), device.Name);
    }

    [Fact]
    public void CtbUdpBoardIsFoundAndReportsItsStatus()
    {
        int printerPort = FreeUdpPort();
        using var printer = new CtbUdpPrinterStandIn(printerPort);
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { DeviceConnectorMachineAddress = IPAddress.Loopback.ToString() });
        try
        {
            Assert.Equal(IPAddress.Loopback.ToString(), SceneState.GetMachine().DeviceConnectorMachineAddress);
            using var client = new UdpDiscoveryClient(FreeUdpPort(), printerPort);

            ConfigLine board = Assert.Single(client.GetActions());
            Assert.Equal("CTBStandIn", board.GetTitle());
            Assert.Equal("127.0.0.1", board.GetSuffix());
            Assert.Equal(printerPort, board.GetOrder());

            Assert.Equal(EncodedStringTable.LookupString(-2032468069) + " idle", client.GetResult());
            Assert.Equal(new[] { "discovery", "status" }, printer.Received.Select(r => r.Split(' ')[0]));
        }
        finally
        {
            SceneState.SetMachine(before);
        }
    }

    internal static string JobFile(string name, int size)
    {
        string path = Path.Combine(Path.GetTempPath(), "resinprep-job-" + Guid.NewGuid().ToString("N"), name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i * 7)).ToArray());
        return path;
    }

    [Fact]
    public async System.Threading.Tasks.Task ChiTuBoxHttpPostSendsTheJobFile()
    {
        using var printer = new HttpPostPrinterStandIn(FreeTcpPort());
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { DeviceConnectorParam1 = "upload" });
        string job = JobFile("cube.ctb", 3000);
        try
        {
            DeviceConnector connector = DeviceConnector.Create(FDeviceConnectorType.ChiTuBox);
            // The path separator is a hidden-string number: the address ends with it, so the port stays a port.
            OperationResult<bool> connected = await connector.ConnectAsync("127.0.0.1:" + printer.Port + "/" + EncodedStringTable.LookupString(-2032513870));
            Assert.True(connected.IsSuccess(), connected.GetError());
            OperationResult<bool> sent = await connector.SendFileAsync(null, job, "cube", null);

            Assert.True(sent.IsSuccess(), sent.GetError());
            Assert.Equal(File.ReadAllBytes(job), printer.Files["cube.ctb"]);
            Assert.EndsWith("upload: cube.ctb (3000 bytes)", Assert.Single(printer.Received));
        }
        finally
        {
            SceneState.SetMachine(before);
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task SdcpUploadSendsTheJobInMegabyteChunks()
    {
        using var printer = new SdcpPrinterStandIn();
        printer.Start();
        string job = JobFile("cube.ctb", 2100000);
        try
        {
            var client = (PrinterClient)DeviceConnector.Create(FDeviceConnectorType.Chitubox_SDCP);
            // The WebSocket address is two hidden strings around the IP: no URI with the stand-in table.
            // The connect keeps the printer address first; the upload goes there over HTTP.
            await Assert.ThrowsAsync<UriFormatException>(() => client.ConnectAsync("127.0.0.1"));
            OperationResult<bool> sent = await client.SendFileAsync(null, job, null, null);

            Assert.Equal(File.ReadAllBytes(job), printer.Files["/local/cube.ctb"]);
            Assert.Equal(new[] { "0 length 1000000", "1000000 length 1000000", "2000000 length 100000" },
                printer.Received.Where(r => r.StartsWith("upload chunk")).Select(r => r.Split(new[] { " offset " }, 0)[1].Replace(" of 2100000", "")));
            Assert.Equal(EncodedStringTable.LookupString(-2032432229), sent.GetError()); // file list refresh needs the WebSocket
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task EvreViaConnectUploadsRegistersAndResets()
    {
        using var printer = new EvreViaPrinterStandIn(FreeTcpPort(), FreeUdpPort());
        printer.Start();
        string job = JobFile("cube.bin", 5000);
        try
        {
            DeviceConnector client = DeviceConnector.Create(FDeviceConnectorType.EvreVia);
            // The paths are hidden-string numbers, so the address ends with a separator they can follow.
            OperationResult<bool> connected = await client.ConnectAsync("127.0.0.1:" + printer.Port + "/");
            Assert.True(connected.IsSuccess(), connected.GetError());
            Assert.Equal(EvreViaPrinterStandIn.Serial, client.GetStatus().SerialNumber);
            Assert.Equal(new[] { "1", "2" }, client.GetPrintProfiles().Select(p => p.Id));

            OperationResult<bool> sent = await client.SendFileAsync(null, job, null, "2");
            Assert.True(sent.IsSuccess(), sent.GetError());
            Assert.Equal(File.ReadAllBytes(job), printer.Files["cube.bin"]);
            Assert.True((await client.ResetAsync()).IsSuccess());
            Assert.Equal(new[] { "profiles", "register cube.bin (5000 bytes) in profile 2", "reset" },
                printer.Received.Where(r => !r.Contains("upload") && !r.Contains("device info") && !r.StartsWith("GET")));
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task MiiCraftUploadsStartsAndStopsAJob()
    {
        using var printer = new MiiCraftPrinterStandIn(FreeTcpPort());
        printer.Start();
        string name = "cube" + EncodedStringTable.LookupString(-2032433908);
        string job = JobFile(name, 4000);
        try
        {
            DeviceConnector client = DeviceConnector.Create(FDeviceConnectorType.YoungOptics_Miicraft);
            OperationResult<bool> connected = await client.ConnectAsync("127.0.0.1:" + printer.Port + "/");
            Assert.True(connected.IsSuccess(), connected.GetError());

            OperationResult<bool> sent = await client.SendFileAsync(null, job, null, null);
            Assert.True(sent.IsSuccess(), sent.GetError());
            Assert.Equal(File.ReadAllBytes(job), printer.Files[name]);
            Assert.Equal(new[] { name }, client.GetWarnings());
            Assert.Equal("MC-STANDIN-0001", client.GetStatus().SerialNumber);

            Assert.True((await client.UploadAsync(null)).IsSuccess());
            Assert.Equal(FMiiCraftState.Printing, printer.State);
            Assert.True(client.IsReadyState());
            Assert.True((await client.PauseAsync()).IsSuccess());
            Assert.Equal(FMiiCraftState.Idle, printer.State);
            Assert.False(client.IsReadyState());
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task NanoDlpConnectReadsProfilesAndUploadsTheJob()
    {
        using var printer = new NanoDlpPrinterStandIn(FreeTcpPort());
        printer.Start();
        string job = JobFile("cube.zip", 6000);
        try
        {
            DeviceConnector client = DeviceConnector.Create(FDeviceConnectorType.NanoDLP);
            OperationResult<bool> connected = await client.ConnectAsync("127.0.0.1:" + printer.Port + "/");
            Assert.True(connected.IsSuccess(), connected.GetError());
            Assert.Equal(new[] { "1", "2" }, client.GetPrintProfiles().Select(p => p.Id));

            OperationResult<bool> sent = await client.SendFileAsync(null, job, null, "2");
            Assert.True(sent.IsSuccess(), sent.GetError());
            Assert.Equal(File.ReadAllBytes(job), printer.Files["cube.zip"]);
            Assert.Equal("upload cube.zip (6000 bytes, part " + EncodedStringTable.LookupString(-2032431769) + " file cube.zip) for 2", printer.Received.Last());
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public void HttpUploadCommandPostsTheSliceToTheMachineUploadUrl()
    {
        using var printer = new HttpPostPrinterStandIn(FreeTcpPort(), "slice");
        printer.Start();
        Machine before = SceneState.GetMachine();
        DialogFactory dialogs = AppStartup.dialogFactory;
        SceneState.SetMachine(new Machine { SectionHttpUpload = true, HttpUploadUrl = printer.Address + "jobs", HttpUploadParamFileName = "slice", HttpUploadParamName = "name" });
        AppStartup.dialogFactory = new DefaultFactory();
        // FileUploader takes zip archives only (a .cws slice is one).
        string job = JobFile("cube.cws", 0);
        using (var zip = System.IO.Compression.ZipFile.Open(job, System.IO.Compression.ZipArchiveMode.Update))
            zip.CreateEntry("1.png");
        try
        {
            new HttpUploadCommand().UploadSlice(job);

            Assert.True(SpinWait.SpinUntil(() => printer.Received.Count > 0, 20000));
            // The extra field carries the file name when the machine names a field and no value.
            Assert.Equal("POST /jobs: cube.cws (" + new FileInfo(job).Length + " bytes), name=cube.cws", Assert.Single(printer.Received));
            Assert.Equal(File.ReadAllBytes(job), printer.Files["cube.cws"]);
        }
        finally
        {
            SceneState.SetMachine(before);
            AppStartup.dialogFactory = dialogs;
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public void HttpUploadRefusesASliceThatIsNotAZipArchiveAndPostsNothing()
    {
        using var printer = new HttpPostPrinterStandIn(FreeTcpPort(), "slice");
        printer.Start();
        Machine before = SceneState.GetMachine();
        ErrorLogger logger = AppStartup.GetErrorLogger();
        DialogFactory dialogs = AppStartup.dialogFactory;
        AppStartup.dialogFactory = new DefaultFactory();
        SceneState.SetMachine(new Machine { SectionHttpUpload = true, HttpUploadUrl = printer.Address + "jobs", HttpUploadParamFileName = "slice" });
        AppStartup.SetErrorLogger(null);
        string job = JobFile("cube.cws", 2500);
        try
        {
            new HttpUploadCommand().UploadSlice(job);

            // With no error window the refusal goes to the program's console lines.
            lock (AppHost.ConsoleLines)
                Assert.Equal(string.Format(ResourceStrings2.InvalidZipFileContentError(), job), AppHost.ConsoleLines.Last());
            Thread.Sleep(300);
            Assert.Empty(printer.Received);
        }
        finally
        {
            SceneState.SetMachine(before);
            AppStartup.SetErrorLogger(logger);
            AppStartup.dialogFactory = dialogs;
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task ChiTuBoxPostUsesTheMachineFieldNamesForFileAndComment()
    {
        using var printer = new HttpPostPrinterStandIn(FreeTcpPort(), "job");
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { DeviceConnectorParam2 = "job", DeviceConnectorParam3 = "title" });
        string job = JobFile("cube.ctb", 100);
        try
        {
            DeviceConnector connector = DeviceConnector.Create(FDeviceConnectorType.ChiTuBox);
            Assert.True((await connector.ConnectAsync(printer.Address)).IsSuccess());
            OperationResult<bool> sent = await connector.SendFileAsync(null, job, "Cube job", null);

            Assert.True(sent.IsSuccess(), sent.GetError());
            Assert.EndsWith(": cube.ctb (100 bytes), title=Cube job", Assert.Single(printer.Received));
        }
        finally
        {
            SceneState.SetMachine(before);
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task EvreViaStatusReadsPrintingAsReadyWithProgressAsLayer()
    {
        using var printer = new EvreViaPrinterStandIn(FreeTcpPort(), FreeUdpPort());
        printer.Start();
        DeviceConnector client = DeviceConnector.Create(FDeviceConnectorType.EvreVia);
        Assert.True((await client.ConnectAsync("127.0.0.1:" + printer.Port + "/")).IsSuccess());
        Assert.False(client.IsReadyState());

        printer.StartPrinting();
        Assert.True((await client.FetchStatusAsync()).IsSuccess());

        Assert.True(client.IsReadyState());
        Assert.Equal(1, client.GetStatus().CurrentLayer);
        Assert.Equal(100, client.GetStatus().TotalLayers);
        Assert.Equal(SkiaSharp.SKColors.Green, client.GetStatusColor());
    }

    [Fact]
    public async System.Threading.Tasks.Task MiiCraftPauseMarksBusyAndResumeClearsIt()
    {
        using var printer = new MiiCraftPrinterStandIn(FreeTcpPort());
        printer.Start();
        DeviceConnector client = DeviceConnector.Create(FDeviceConnectorType.DentaMileDeskMC5_Connector);
        Assert.True((await client.ConnectAsync("127.0.0.1:" + printer.Port + "/")).IsSuccess());
        Assert.Equal(SkiaSharp.SKColors.SkyBlue, client.GetStatusColor());

        Assert.True((await client.ResumeAsync()).IsSuccess());
        Assert.Equal(FMiiCraftState.Pause, printer.State);
        Assert.Equal(SkiaSharp.SKColors.Orange, client.GetStatusColor());
        Assert.False((await client.ResumeAsync()).IsSuccess());

        Assert.True((await client.StartPrintAsync()).IsSuccess());
        Assert.Equal(FMiiCraftState.Printing, printer.State);
        Assert.Equal(SkiaSharp.SKColors.Green, client.GetStatusColor());
    }

    /// <summary>
    /// Runs <paramref name="open"/>, which shows a modal panel, with the program's factories; a timer of the panel's message loop
    /// hands <paramref name="step"/> the tick count and the panel's buttons every 100 ms, until it answers true (or 5 s pass):
    /// then the panel is closed. Returns the ticks taken.
    /// </summary>
    private sealed class LoopContext : SynchronizationContext
    {
        public readonly System.Collections.Concurrent.ConcurrentQueue<Tuple<SendOrPostCallback, object>> Posted = new System.Collections.Concurrent.ConcurrentQueue<Tuple<SendOrPostCallback, object>>();

        public override void Post(SendOrPostCallback d, object state) => Posted.Enqueue(Tuple.Create(d, state));
    }

    internal static int Modal(Action open, Func<int, List<ImageButton>, System.Windows.Forms.Form, bool> step)
    {
        DialogFactory dialogs = AppStartup.dialogFactory;
        ControlFactory controls = AppStartup.notifier;
        int owner = AppStartup.ownerThreadId;
        AppStartup.dialogFactory = new DefaultFactory();
        AppStartup.notifier = new ElementFactory();
        AppStartup.ownerThreadId = Environment.CurrentManagedThreadId;
        // The panels' awaits come back through the timer below: Mono's WinForms context posts to the thread that first made one
        // (another test's, when the classes run together).
        SynchronizationContext context = SynchronizationContext.Current;
        bool install = System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall;
        var loop = new LoopContext();
        System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
        SynchronizationContext.SetSynchronizationContext(loop);
        int ticks = 0;
        using var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            while (loop.Posted.TryDequeue(out var posted))
                posted.Item1(posted.Item2);
            var form = System.Windows.Forms.Application.OpenForms.OfType<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal);
            if (form != null && (step(++ticks, Buttons(form).ToList(), form) || ticks > 50))
                form.Close();
        };
        timer.Start();
        try
        {
            open();
            return ticks;
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(context);
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = install;
            AppStartup.dialogFactory = dialogs;
            AppStartup.notifier = controls;
            AppStartup.ownerThreadId = owner;
        }
    }

    [Fact]
    public void DeviceConnectorPaneConnectsToTheSavedAddressAndSendsTheSlicedFile()
    {
        using var printer = new HttpPostPrinterStandIn(FreeTcpPort());
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { SectionDeviceConnector = true, DeviceConnectorType = FDeviceConnectorType.ChiTuBox,
            DeviceConnectorMachineAddress = "127.0.0.1:" + printer.Port + "/" + EncodedStringTable.LookupString(-2032513870) });
        string job = JobFile("cube.ctb", 1500);
        try
        {
            // Connect, then Send (it reads Cancel while sending and gets its title back when the send is done), then close.
            int ticks = Modal(() => new DeviceConnectorCommand().SendToDevice(job), (tick, buttons, form) =>
            {
                if (tick == 3)
                    Click(buttons.First(b => b.Heading() == LocalizedStrings.ConnectText()));
                if (tick == 6)
                    Click(buttons.First(b => b.Heading() == LocalizedStrings.ResourceText0692()));
                return tick > 6 && printer.Received.Count > 0 && buttons.Any(b => b.Heading() == LocalizedStrings.ResourceText0692());
            });

            Assert.InRange(ticks, 7, 50);
            Assert.Equal(File.ReadAllBytes(job), printer.Files["cube.ctb"]);
            Assert.Equal("POST /" + EncodedStringTable.LookupString(-2032513870) + ": cube.ctb (1500 bytes)", Assert.Single(printer.Received));
        }
        finally
        {
            SceneState.SetMachine(before);
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public void SliceEndHandsTheResultToTheDeviceConnectorPane()
    {
        using var printer = new HttpPostPrinterStandIn(FreeTcpPort());
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { SectionDeviceConnector = true, DeviceConnectorStartAfterSlicing = true, DeviceConnectorType = FDeviceConnectorType.ChiTuBox,
            DeviceConnectorMachineAddress = "127.0.0.1:" + printer.Port + "/" + EncodedStringTable.LookupString(-2032513870) });
        string job = JobFile("plate.ctb", 700);
        try
        {
            // The pane opens with the sliced file: Connect, then Send.
            Modal(() => ((SliceCommand)AppHost.FindCommand(nameof(SliceCommand))).ScheduleSliceCompletion(job, false), (tick, buttons, form) =>
            {
                if (tick == 2)
                    Click(buttons.First(b => b.Heading() == LocalizedStrings.ConnectText()));
                if (tick == 4)
                    Click(buttons.First(b => b.Heading() == LocalizedStrings.ResourceText0692()));
                return tick > 4 && printer.Received.Count > 0;
            });

            Assert.Equal(File.ReadAllBytes(job), printer.Files["plate.ctb"]);
        }
        finally
        {
            SceneState.SetMachine(before);
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public void DeviceConnectorPaneListsTheSdcpPrinterItFindsAndTakesItsAddress()
    {
        using var printer = new SdcpPrinterStandIn();
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { SectionDeviceConnector = true, DeviceConnectorType = FDeviceConnectorType.Chitubox_SDCP, DeviceConnectorMachineAddress = IPAddress.Loopback.ToString() });
        List<string> devices = null;
        string address = null;
        try
        {
            // Clear the address the pane starts with, refresh the devices: the first one found is selected and its address goes to the box.
            Modal(() => new DeviceConnectorCommand().SendToDevice(null), (tick, buttons, form) =>
            {
                var box = (IOptionItem)Controls(form).OfType<ExtendedTextBox>().First(t => ((IPersistable)t).GetLabel() == "IP");
                if (tick == 2)
                {
                    box.SetTitle(string.Empty);
                    Click(buttons.First(b => b.Heading() == LocalizedStrings.LocalizedText1602()));
                }
                var list = Controls(form).OfType<System.Windows.Forms.ComboBox>().First();
                devices = list.Items.Cast<object>().Select(d => list.GetItemText(d)).ToList();
                address = box.GetTitle();
                return devices.Count > 0;
            });

            string sep = EncodedStringTable.LookupString(-2032513257);
            Assert.Equal(new[] { "StandIn" + sep + "SDCP stand-in" + sep + "V1.0.0" + EncodedStringTable.LookupString(-2032513250) + "127.0.0.1" + EncodedStringTable.LookupString(-2032509569) }, devices);
            Assert.Equal("127.0.0.1", address);
            Assert.StartsWith("discovery from", Assert.Single(printer.Received));
        }
        finally
        {
            SceneState.SetMachine(before);
        }
    }

    [Fact]
    public void NanoDlpPanelLoadsThePrintersProfiles()
    {
        using var printer = new NanoDlpPrinterStandIn(FreeTcpPort());
        printer.Start();
        List<string> listed = null;
        int selected = -1;
        // Type the printer's address, Reload, then read the profile list.
        int ticks = Modal(() => new NanoDlpCommand().OpenNanoDlp(null), (tick, buttons, form) =>
        {
            if (tick == 3)
            {
                ((IOptionItem)Controls(form).OfType<ExtendedTextBox>().First()).SetTitle("http://127.0.0.1:" + printer.Port + "/");
                Click(buttons.First(b => b.Heading() == LocalizedStrings.LocalizedText1602()));
            }
            var profiles = Controls(form).OfType<System.Windows.Forms.ComboBox>().First();
            listed = profiles.Items.Cast<object>().Select(p => profiles.GetItemText(p)).ToList();
            selected = profiles.SelectedIndex;
            return listed.Count > 0;
        });

        Assert.InRange(ticks, 4, 50);
        Assert.Equal(new[] { "1,Standard,50.00,8.00ms", "2,Fine,25.00,6.00ms" }, listed);
        // The first profile is selected (the status line then shows its depth and cure time).
        Assert.Equal(0, selected);
        Assert.Equal(new[] { "profiles" }, printer.Received);
    }

    [Fact]
    public void UdpUploadPanelListsTheCtbBoardOffersTheSlicedFileAndStartsOnTheChosenBoard()
    {
        int printerPort = FreeUdpPort();
        using var printer = new CtbUdpPrinterStandIn(printerPort);
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { SectionUdpUpload = true, UdpServerPort = FreeUdpPort(), UdpClientPort = printerPort, DeviceConnectorMachineAddress = IPAddress.Loopback.ToString() });
        string job = JobFile("cube.ctb", 3000);
        List<string> boards = null, texts = null;
        try
        {
            int ticks = Modal(() => new UdpUploadTask().UploadSlice(job), (tick, buttons, form) =>
            {
                // Start leaves the panel open while it uploads (closing it ends the client): the test closes it.
                if (tick == 2)
                    return true;
                var list = Controls(form).OfType<System.Windows.Forms.ComboBox>().First();
                boards = list.Items.Cast<object>().Select(b => list.GetItemText(b)).ToList();
                texts = Controls(form).OfType<ExtendedTextBox>().Select(t => ((IOptionItem)t).GetTitle()).ToList();
                // Start (OK): the job goes to the board chosen in the list, not to the machine's address (now elsewhere).
                SceneState.GetMachine().DeviceConnectorMachineAddress = "127.0.0.2";
                Click(buttons.First(b => b.Heading() == "OK"));
                Assert.True(SpinWait.SpinUntil(() => printer.Received.Count > 1, 10000));
                return false;
            });

            Assert.Equal(2, ticks);
            Assert.Equal(new[] { "discovery", "open" }, printer.Received.Select(r => r.Split(' ')[0]));
            // A board is listed by its line text: its value (none from the stand-in), the separator, its address.
            Assert.Equal(new[] { EncodedStringTable.LookupString(-2032513257) + "127.0.0.1" }, boards);
            Assert.Equal(new[] { job, "cube.ctb" }, texts);
        }
        finally
        {
            SceneState.SetMachine(before);
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    internal static IEnumerable<System.Windows.Forms.Control> Controls(System.Windows.Forms.Control parent) =>
        parent.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => Controls(c).Prepend(c));

    private static IEnumerable<ImageButton> Buttons(System.Windows.Forms.Control parent) => Controls(parent).OfType<ImageButton>();

    internal static void Click(ImageButton button) =>
        typeof(System.Windows.Forms.Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });

    [Fact]
    public async System.Threading.Tasks.Task SdcpDiscoveryListsThePrinterThatAnswers()
    {
        using var printer = new SdcpPrinterStandIn();
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { DeviceConnectorMachineAddress = IPAddress.Loopback.ToString() });
        try
        {
            DeviceConnector client = DeviceConnector.Create(FDeviceConnectorType.Chitubox_SDCP);
            OperationResult<bool> found = await client.DiscoverDevicesAsync();

            Assert.True(found.IsSuccess(), found.GetError());
            var device = Assert.Single(client.GetDevices());
            Assert.Equal("127.0.0.1", device.IpAddress);
            string sep = EncodedStringTable.LookupString(-2032513257);
            Assert.Equal("StandIn" + sep + "SDCP stand-in" + sep + "V1.0.0" + EncodedStringTable.LookupString(-2032513250) + "127.0.0.1" + EncodedStringTable.LookupString(-2032509569), device.Name);
            Assert.StartsWith("discovery from 127.0.0.1:49000", Assert.Single(printer.Received));
        }
        finally
        {
            SceneState.SetMachine(before);
        }
    }
}
