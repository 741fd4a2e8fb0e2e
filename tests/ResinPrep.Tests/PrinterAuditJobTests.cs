using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using FCore.pelleria;
using Xunit;

// Printer connections: faults in the connectors and the device connector pane, run against the stand-ins.
[Collection(nameof(PrinterJobTests))]
public class PrinterAuditJobTests
{
    [Fact]
    public void DeviceConnectorPaneShowsTheConnectorsLogAndCameraFrames()
    {
        using var printer = new MiiCraftPrinterStandIn(PrinterJobTests.FreeTcpPort());
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { SectionDeviceConnector = true, DeviceConnectorType = FDeviceConnectorType.YoungOptics_Miicraft });
        DeviceConnector connector = DeviceConnector.Create(FDeviceConnectorType.YoungOptics_Miicraft);
        var frame = new SkiaSharp.SKBitmap(4, 3);
        string log = null;
        SkiaSharp.SKBitmap shown = null;
        try
        {
            // Tick the log box, type the printer's address and Connect; a camera frame from the connector goes to the preview.
            PrinterJobTests.Modal(() => new PrinterPanel(AppStartup.dialogFactory.GetMainPanel(), AppStartup.dialogFactory.FindToolItem(EncodedStringTable.LookupString(-2032634534), true), connector, null).Open(), (tick, buttons, form) =>
            {
                var texts = PrinterJobTests.Controls(form).OfType<ExtendedTextBox>().Cast<IOptionItem>().ToList();
                if (tick == 2)
                {
                    PrinterJobTests.Controls(form).OfType<System.Windows.Forms.CheckBox>().Single(c => c.Text == ResourceStrings2.LogCaption()).Checked = true;
                    texts.First(t => ((IPersistable)t).GetLabel() == "IP").SetTitle("127.0.0.1:" + printer.Port + "/");
                    PrinterJobTests.Click(buttons.First(b => b.Heading() == LocalizedStrings.ConnectText()));
                }
                if (tick == 6)
                    connector.PreviewReceived?.Invoke(frame);
                log = texts.Select(t => t.GetTitle()).FirstOrDefault(t => t.Contains(EncodedStringTable.LookupString(-2032434218)));
                shown = PrinterJobTests.Controls(form).OfType<ClickableImageBox>().Single().GetImageBitmap();
                return tick > 6 && connector.IsConnected();
            });

            // The log shows the status request the connect made (its address, then its answer).
            Assert.NotNull(log);
            Assert.Contains("http://127.0.0.1:" + printer.Port + "/", log);
            Assert.Equal((4, 3), (shown?.Width, shown?.Height));
        }
        finally
        {
            SceneState.SetMachine(before);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task MiiCraftListsFilesAtTheNewFirmwaresAddress()
    {
        // The stand-in reports firmware 5.6.0.8: newer than 5.6.0.2, so the file list comes from the newer firmware's address.
        using var printer = new MiiCraftPrinterStandIn(PrinterJobTests.FreeTcpPort());
        printer.Start();
        DeviceConnector client = DeviceConnector.Create(FDeviceConnectorType.YoungOptics_Miicraft);
        var logged = new List<string>();
        client.MessageLogged = logged.Add;

        Assert.True((await client.ConnectAsync("127.0.0.1:" + printer.Port + "/")).IsSuccess());

        Assert.Contains(logged, l => l.EndsWith(EncodedStringTable.LookupString(-2032433729)));
        Assert.DoesNotContain(logged, l => l.EndsWith(EncodedStringTable.LookupString(-2032433836)));
    }

    [Fact]
    public void CtbUdpClientStillHearsTheBoardAfterADatagramBeforeItsFirstCommand()
    {
        int printerPort = PrinterJobTests.FreeUdpPort(), localPort = PrinterJobTests.FreeUdpPort();
        using var printer = new CtbUdpPrinterStandIn(printerPort);
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { DeviceConnectorMachineAddress = IPAddress.Loopback.ToString() });
        try
        {
            using var client = new UdpDiscoveryClient(localPort, printerPort);
            // A datagram reaches the client's port before it sent anything (a late answer to an earlier run).
            using (var early = new UdpClient())
                early.Send(new byte[] { 65 }, 1, new IPEndPoint(IPAddress.Loopback, localPort));
            System.Threading.Thread.Sleep(300);

            Assert.Equal(EncodedStringTable.LookupString(-2032468069) + " idle", client.GetResult());
        }
        finally
        {
            SceneState.SetMachine(before);
        }
    }

    [Fact]
    public void CtbUdpDiscoveryReachesBoardsByBroadcast()
    {
        // The loopback network's broadcast address stands for the LAN's one the search is sent to without an address.
        var broadcast = IPAddress.Parse("127.255.255.255");
        int boardPort = PrinterJobTests.FreeUdpPort();
        using var board = new UdpClient(new IPEndPoint(broadcast, boardPort));
        var heard = board.ReceiveAsync();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { DeviceConnectorMachineAddress = broadcast.ToString() });
        try
        {
            using var client = new UdpDiscoveryClient(PrinterJobTests.FreeUdpPort(), boardPort);

            Assert.Empty(client.GetActions());
            Assert.True(heard.Wait(2000));
            Assert.Equal(EncodedStringTable.LookupString(-2032484105), System.Text.Encoding.ASCII.GetString(heard.Result.Buffer));
        }
        finally
        {
            SceneState.SetMachine(before);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task SdcpVideoStartsAgainAfterItWasStopped()
    {
        using var printer = new SdcpPrinterStandIn(PrinterJobTests.FreeUdpPort(), PrinterJobTests.FreeTcpPort());
        printer.Start();
        var client = (PrinterClient)DeviceConnector.Create(FDeviceConnectorType.Chitubox_SDCP);
        var logged = new List<string>();
        client.MessageLogged = l => { lock (logged) logged.Add(l); };
        await ConnectSdcp(client, printer);

        // Stop the video: the printer's answer to the disable leaves the error marker behind.
        Assert.True((await client.HomeAsync()).IsSuccess());
        for (int i = 0; i < 100 && client.Label == null; i++)
            await System.Threading.Tasks.Task.Delay(50);
        // Start it again: the call waits for this request's answer and takes the stream address it gives.
        var start = client.StartVideoAsync(1, 2);
        for (int i = 0; i < 100 && !start.IsCompleted && !logged.ToArray().Any(l => l.Contains("Camera url")); i++)
            await System.Threading.Tasks.Task.Delay(50);

        Assert.False(start.IsCompleted, start.IsCompleted ? start.Result.GetError() : null);
        Assert.Contains("[Websocket] Camera url rtsp://127.0.0.1:554/video", logged.ToArray());
    }

    // ConnectAsync builds its WebSocket address from hidden strings (no address with the stand-in table), so this
    // opens the stand-in's WebSocket and joins it to the client as ConnectAsync does.
    private static async System.Threading.Tasks.Task ConnectSdcp(PrinterClient client, SdcpPrinterStandIn printer)
    {
        const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        var socket = new WebSocketClient("ws://127.0.0.1:" + printer.HttpPort + "/");
        await socket.ConnectAsync();
        socket.AddMessageReceivedHandler((System.Action<string>)System.Delegate.CreateDelegate(typeof(System.Action<string>), client, "HandleSdcpWebSocketMessage"));
        typeof(PrinterClient).GetField("webSocketClient", Private).SetValue(client, socket);
        typeof(PrinterClient).GetField("sdcpIpAddress", Private).SetValue(client, "127.0.0.1");
        typeof(DeviceConnector).GetField("isConnected", Private).SetValue(client, true);
    }
}
