/*
 * Drives a printer over SDCP. UDP discovery on port 3000 finds devices, a websocket to the chosen
 * mainboard IP carries JSON commands, and multipart HTTP posts on port 3030 upload files in
 * chunks. Commands go out through SendCommand and their answers arrive separately, on
 * HandleSdcpWebSocketMessage. That handler writes the shared state: the cached machine and print
 * status, the isReady and isBusy flags, the file-name list kept in the warnings list, and Label,
 * which holds the video URL. Most public operations send one command and then poll
 * FetchStatusAsync every few seconds until that cached state reaches a target value or a counter
 * runs out. ConnectAsync must succeed before any command is sent, and a prior DiscoverDevicesAsync
 * lets it learn the printer's mainboard identity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using FCore.fprinterconnect;
using FCore.fprinterconnect.sdcp_ctb;
using FCore.fprinterconnect.sdcp_ctb.requests;
using FCore.fprinterconnect.sdcp_ctb.responses;

#nullable disable

internal sealed partial class PrinterClient : DeviceConnector
{
    /// <summary>
    /// Reused for every chunk POST in SendFileAsync and never replaced.
    /// </summary>
    private HttpClient sdcpClient = new HttpClient();

    /// <summary>
    /// Created anew by each ConnectAsync; SendCommand and DisconnectAsync use whichever instance
    /// the last connect made.
    /// </summary>
    private WebSocketClient webSocketClient;

    /// <summary>
    /// Replies from the latest DiscoverDevicesAsync, cleared when each run starts; ConnectAsync
    /// looks its printer up here by MainboardIP.
    /// </summary>
    private List<FSdcpFindDeviceResponse> sdcpDiscovery = new List<FSdcpFindDeviceResponse>();

    /// <summary>
    /// Set by ConnectAsync once the address passes IsValidIpAddress; SendCommand and SendFileAsync
    /// refuse to run while it is empty.
    /// </summary>
    private string sdcpIpAddress;

    /// <summary>
    /// Null when the connected IP did not answer the last discovery; SendCommand then uses a
    /// fallback Id and an empty mainboard ID, and the status handler skips the identity fields.
    /// </summary>
    private FSdcpFindDeviceResponse sdcpConnectedPrinter;

    /// <summary>
    /// Written by the websocket status handler and read by the polling loops; it holds the enum
    /// default until the first status message arrives.
    /// </summary>
    private FSdcpStatus lastMachineStatus;

    /// <summary>
    /// Same lifecycle as lastMachineStatus, but taken from PrintInfo.Status.
    /// </summary>
    private FSdcpPrintStatus lastPrintStatus;

    #region FStatic

    /// <summary>
    /// Set once the init attempt finishes, whether it succeeded or threw. It is set on the
    /// background task, so two calls close together can both start an init.
    /// </summary>
    public static bool ffmpegInitialized = false;

    /// <summary>
    /// Guards appends to the warnings list from the websocket handler thread in HandleSdcpFileList.
    /// </summary>
    public static readonly object fileListLock = new object();

    /// <summary>
    /// Returns at once: the loading runs on the thread pool and its exceptions are swallowed.
    /// ConnectAsync calls this after each successful connect, and the flag stops repeat work once a
    /// first attempt has completed.
    /// </summary>
    public static async void StartFfmpegInit()
    {
        if (!ffmpegInitialized)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    string abspath = AppStartup.GetExecutableDirectory();
                    // Points the FFmpeg bindings at the executable's directory before they load
                    // the native libraries.
                    FFmpeg.AutoGen.ffmpeg.RootPath = abspath;
                    FFmpeg.AutoGen.DynamicallyLoadedBindings.Initialize();
                }
                catch (Exception)
                {
                }
                // Placed after the try/catch, so a failed load also marks init as done and it is
                // not retried.
                ffmpegInitialized = true;
            });
        }
    }

    #endregion

    #region FOverrides

    /// <summary>
    /// This connector lists no ports, so the result is an empty list.
    /// </summary>
    public override List<string> GetAvailablePorts()
    {
        return new List<string>();
    }

    /// <summary>
    /// Two fixed name/value entries whose text comes from EncodedStringTable.
    /// </summary>
    public override List<TemplateEntry> GetDeviceJobs()
    {
        return new List<TemplateEntry>
        {
            new TemplateEntry(EncodedStringTable.LookupString(-2032526287), EncodedStringTable.LookupString(-2032432811)),
            new TemplateEntry(EncodedStringTable.LookupString(-2032528709), EncodedStringTable.LookupString(-2032432733)),
        };
    }

    /// <summary>
    /// Binds UDP port 49000 and starts a background receiver, then sends one discovery datagram to
    /// port 3000. It collects replies for 1.5 seconds, stops and closes the receiver, and turns
    /// each JSON reply into an FDevice plus a cached discovery record. The whole call takes about
    /// two seconds. The UdpClient constructor throws if port 49000 is already bound, and nothing
    /// here catches it.
    /// </summary>
    public override async Task<OperationResult<bool>> DiscoverDevicesAsync()
    {
        const int LOCAL_PORT = 49000;
        const int DEVICE_PORT = 3000;

        var udpClient = new UdpClient(LOCAL_PORT);

        // Receive overwrites this with each sender's address; the initial value only gives the ref
        // argument a value.
        var endPoint = new IPEndPoint(IPAddress.Any, DEVICE_PORT);
        // Filled by the receiver task and read only after isListening is false and the extra 500
        // ms wait has passed.
        var responses = new List<string>();
        sdcpDiscovery.Clear();
        // Captured by the receiver lambda and shared with this method; setting it false is how the
        // loop is asked to stop.
        var isListening = true;

        // Start listening for responses
        _ = Task.Run(() =>
        {
            while (isListening)
            {
                // Blocks with no timeout until any datagram arrives, including the empty wake-up
                // datagram sent later.
                var data = udpClient.Receive(ref endPoint);
                // Re-checked after the blocking call so the wake-up datagram, which arrives after
                // the flag is cleared, is not recorded.
                if (!isListening) break;

                var response = Encoding.UTF8.GetString(data);
                // Datagrams ending with this string (the last line of the discovery message) are
                // dropped; the device replies (JSON) are kept.
                if (!response.EndsWith("00000004-0000-1000-8000-00805f9b34fb"))
                {
                    responses.Add(response);
                }
            }
        });

        udpClient.EnableBroadcast = true;

        var sdcpDiscoveryMessage = 
            "M99999\r\n" +
            "00000001-0000-1000-8000-00805f9b34fb\r\n" +
            "00000003-0000-1000-8000-00805f9b34fb\r\n" +
            "00000004-0000-1000-8000-00805f9b34fb\r\n";

        // The machine's connector address, when it is an IP address, takes the place of the broadcast
        // (a run can point it at a printer or at the loopback stand-in, stubs/printers/SdcpPrinterStandIn.cs).
        var machineAddress = SceneState.GetMachine()?.DeviceConnectorMachineAddress ?? string.Empty;
        // Any value that IsValidIpAddress rejects sends discovery to the limited broadcast address
        // instead.
        var sdcpBroadcastAddress = IsValidIpAddress(machineAddress) ? machineAddress : "255.255.255.255";

        // Send discovery
        byte[] messageBytes = Encoding.UTF8.GetBytes(sdcpDiscoveryMessage);
        // Discovery is sent once with no retry; a printer that misses the datagram or answers
        // after 1.5 s is not listed.
        await udpClient.SendAsync(messageBytes, messageBytes.Length, sdcpBroadcastAddress, DEVICE_PORT);

        // Wait for responses
        await Task.Delay(1500);
        // Clearing the flag alone does not end the loop, because the receiver stays blocked until
        // the datagram below arrives.
        isListening = false;

        // Receive on the listener task blocks with no timeout; this empty datagram to our own port
        // wakes it, so it sees isListening is false and exits before the socket is closed.
        // It goes the way discovery went: it reaches this socket for the broadcast and for a loopback address.
        udpClient.Send(new byte[] { }, 0, sdcpBroadcastAddress, LOCAL_PORT); // Unblock the receive

        // Gives the receiver time to wake and leave its loop before the socket is closed under it.
        await Task.Delay(500);

        udpClient.Close();
        udpClient.Dispose();

        // Returning here leaves the device list from any earlier discovery untouched, because it
        // is cleared only below.
        if (responses.Count == 0)
        {
            return new OperationResult<bool>("No devices found");
        }

        // Cleared only once at least one reply exists, then rebuilt from this run's replies alone.
        GetDevices().Clear();

        // Deserialize each response into device entries
        foreach (var response in responses)
        {
            // Deserialize throws on a reply that is not JSON, and nothing in this method catches
            // that.
            if (JsonSerializer.Deserialize<FSdcpFindDeviceResponse>(response) is FSdcpFindDeviceResponse scdpDiscoveryResponse)
            {
                var devices = GetDevices();
                var device = new FDevice();
                // Display name joins brand, machine name, firmware version and IP with separator
                // strings looked up from EncodedStringTable.
                device.Name = scdpDiscoveryResponse.Data.BrandName
                    + EncodedStringTable.LookupString(-2032513257)
                    + scdpDiscoveryResponse.Data.MachineName
                    + EncodedStringTable.LookupString(-2032513257)
                    + scdpDiscoveryResponse.Data.FirmwareVersion
                    + EncodedStringTable.LookupString(-2032513250)
                    + scdpDiscoveryResponse.Data.MainboardIP
                    + EncodedStringTable.LookupString(-2032509569);
                // ConnectAsync is later called with an address like this, and it matches it
                // against MainboardIP in sdcpDiscovery.
                device.IpAddress = scdpDiscoveryResponse.Data.MainboardIP;
                devices.Add(device);

                // Kept in step with the device list so the full reply, including Id and
                // MainboardID, is available after connect.
                sdcpDiscovery.Add(scdpDiscoveryResponse);
            }
        }

        // Raised only after the device list has been rebuilt, with empty event args.
        GetConnectedHandler()?.Invoke(this, EventArgs.Empty);

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Validates the IP, records it, matches it to a discovery reply and opens the websocket. It
    /// then attaches the message, close and error handlers and requests a first status and file
    /// list. The status and list requests only send; their answers reach HandleSdcpWebSocketMessage
    /// later.
    /// </summary>
    public override async Task<OperationResult<bool>> ConnectAsync(string deviceIp)
    {
        if (!IsValidIpAddress(deviceIp))
        {
            return new OperationResult<bool>(LocalizedStrings.ResourceText222() + EncodedStringTable.LookupString(-2032431699));
        }

        sdcpIpAddress = deviceIp;
        // Yields null when this IP was not seen in the last discovery; commands still go out, with
        // the fallback identity from SendCommand.
        sdcpConnectedPrinter = sdcpDiscovery.FirstOrDefault(device => device.Data.MainboardIP.Equals(deviceIp));
        // The websocket address is built from two EncodedStringTable pieces around the IP.
        webSocketClient = new WebSocketClient(EncodedStringTable.LookupString(-2032431633) + deviceIp + EncodedStringTable.LookupString(-2032431645));

        try
        {
            await webSocketClient.ConnectAsync();

            webSocketClient.AddMessageReceivedHandler(HandleSdcpWebSocketMessage);
            webSocketClient.AddClosedHandler(RaiseWebSocketStatusChanged);
            webSocketClient.AddErrorHandler(RaiseWebSocketMessage);

            // Must be set before the requests below, because SendCommand refuses to send while
            // isConnected is false.
            isConnected = true;

            // status request and file list
            var statusResult = await FetchStatusAsync();

            if (!statusResult.IsSuccess())
            {
                return statusResult;
            }

            // SyncClockAsync clears the warnings list and requests the file listings; the names
            // fill in as replies arrive.
            var fileListResult = await SyncClockAsync();

            if (!fileListResult.IsSuccess())
            {
                return fileListResult;
            }
        }
        catch (Exception e)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431671) + e.Message);
        }

        // Reached only when the connect and both requests succeeded; FFmpeg then loads in the
        // background.
        StartFfmpegInit();

        return new OperationResult<bool>(true);
    }

    #endregion

    #region Events

    // Event for WebSocket errors
    private void RaiseWebSocketMessage(string message)
    {
        // Nothing is formatted or sent when no subscriber is attached.
        if (MessageLogged == null) return;
        MessageLogged($"[WebSocket] {message}");
    }

    // Event for WebSocket status changes
    private void RaiseWebSocketStatusChanged()
    {
        // Copied to a local first so the null check and the call use the same delegate.
        var handler = GetConnectionChangedHandler();
        if (handler == null) return;
        handler(this, EventArgs.Empty);
    }

    /// <summary>
    /// Routes each websocket text by substring, in a fixed order. Text containing "Topic" is a
    /// command reply dispatched on Data.Cmd. Text containing "Status" rebuilds the printer status.
    /// Text with the encoded marker is ignored, and the rest only produce log lines. Because
    /// "Topic" is tested first, a message holding both words takes the command path. Every
    /// exception is caught and logged, so bad input never reaches the websocket client.
    /// </summary>
    private void HandleSdcpWebSocketMessage(string message)
    {
        // Passes false here, while SendCommand passes true for outgoing text.
        LogToFile(message, false);
        try
        {
            // Determine if it's status or file list
            if (message.Contains("Topic"))
            {
                var responseCommand = JsonSerializer.Deserialize<FSdcpCommand>(message);
                if (responseCommand == null)
                {
                    DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032432653) + message);
                    return;
                }

                MessageLogged?.Invoke($"Received response on topic: {responseCommand.Topic}");

                // Only the two command values below have handlers; replies to any other command
                // are dropped after the log line.
                switch (responseCommand.Data.Cmd)
                {
                    case 258: 
                        HandleSdcpFileList(responseCommand);
                        return;
                    case 386: 
                        HandleSdcpVideo(responseCommand);
                        return;
                    default:
                        return;
                }
            }

            if (message.Contains("Status"))
            {
                // From here to the return, the code turns one status message into a new
                // PrinterStatus and updates the cached fields and flags.
                var receivedSdcpRsponse = JsonSerializer.Deserialize<FSdcpResponseStatus>(message);

                if (receivedSdcpRsponse == null)
                {
                    return;
                }

                // create new printer status from the received SDCP status
                PrinterStatus printerStatus = new PrinterStatus()
                {
                    lastUpdate = DateTime.Now,
                };
                // The numeric codes are cast straight to the enums. Only the first CurrentStatus
                // entry is read; an empty array throws and ends up in the catch below.
                printerStatus.SetPrintStatus((FSdcpPrintStatus)receivedSdcpRsponse.Status.PrintInfo.Status);
                printerStatus.SetStatus((FSdcpStatus)receivedSdcpRsponse.Status.CurrentStatus[0]);
                printerStatus.CurrentFile = receivedSdcpRsponse.Status.PrintInfo.Filename;
                printerStatus.TotalLayers = receivedSdcpRsponse.Status.PrintInfo.TotalLayer;
                printerStatus.CurrentLayer = receivedSdcpRsponse.Status.PrintInfo.CurrentLayer;

                // SetStatus replaces the status object, so the identity fields below must be
                // written again after every status message.
                SetStatus(printerStatus);

                if (sdcpConnectedPrinter != null)
                {
                    GetStatus().SerialNumber = sdcpConnectedPrinter.Data.MainboardID;
                    GetStatus().FirmWareVersion = sdcpConnectedPrinter.Data.FirmwareVersion;
                    GetStatus().PrinterType = sdcpConnectedPrinter.Data.MachineName;
                    // The IP falls back to an empty string when discovery reported none.
                    GetStatus().IpAddress = sdcpConnectedPrinter.Data.MainboardIP ?? string.Empty;
                }

                // These cached values are what the polling loops in UploadAsync, ResumeAsync,
                // StartPrintAsync, PauseAsync and SendFileAsync wait on.
                lastPrintStatus = (FSdcpPrintStatus)receivedSdcpRsponse.Status.PrintInfo.Status;
                lastMachineStatus = (FSdcpStatus)receivedSdcpRsponse.Status.CurrentStatus[0];

                // isReady is true exactly while the machine reports printing, and the time
                // estimate is refreshed only in that state.
                if (lastMachineStatus == FSdcpStatus.SDCP_MACHINE_STATUS_PRINTING)
                {
                    isReady = true;

                    // Ticks are read as milliseconds. For example, CurrentTicks 5,400,000 is 1 h
                    // 30 min, shown as "01h:30m". The Hours component leaves out whole days, so
                    // 90,000,000 ms (25 h) shows as "01h".
                    var timeSpent = TimeSpan.FromMilliseconds(receivedSdcpRsponse.Status.PrintInfo.CurrentTicks);
                    var totalTime = TimeSpan.FromMilliseconds(receivedSdcpRsponse.Status.PrintInfo.TotalTicks);

                    GetStatus().TimeEstimate = $"{timeSpent.Hours:D2}h:{timeSpent.Minutes:D2}m" + " / " + $"{totalTime.Hours:D2}h:{totalTime.Minutes:D2}m";
                }
                else
                {
                    isReady = false;
                }

                // isBusy mirrors whether the print status is paused.
                if (lastPrintStatus == FSdcpPrintStatus.SDCP_PRINT_STATUS_PAUSED)
                {
                    isBusy = true;
                }
                else
                {
                    isBusy = false;
                }

                MessageLogged?.Invoke($"[WebSocket] Printer is {lastMachineStatus.ToString()} and printstatus is {lastPrintStatus.ToString()}");

                // Raised after every status message and again in DisconnectAsync.
                GetErrorHandler().Invoke(this, EventArgs.Empty);
                return;
            }

            // Messages containing this EncodedStringTable marker are dropped without logging.
            if (message.Contains(EncodedStringTable.LookupString(-2032433025)))
            {
                return;
            }

            // it's an incoming message without status or file list
            if (message.Contains("RequestID"))
            {
                MessageLogged?.Invoke("[WebSocket] RequestID found");
            }
            // check for no ack
            else if (message.StartsWith("\"Ack\":1"))
            {
                JsonSerializer.Deserialize<FSdcpErrorResponse>(message);

                MessageLogged?.Invoke($"[WebSocket] Error response received");
            }
        }
        catch (Exception ex)
        {
            MessageLogged?.Invoke($"[WebSocket] Exception while handling message: {ex.Message}");
        }
    }

    /// <summary>
    /// Reads the inner Data as raw JSON into a file-list reply and ignores it when null or when Ack
    /// is non-zero. It then appends the names of entries whose FileKind is 1. It appends rather
    /// than replaces: SyncClockAsync clears the list once and then asks for two locations, so both
    /// replies add to one list. The progress handler fires once per reply that gets past the
    /// checks.
    /// </summary>
    private void HandleSdcpFileList(FSdcpCommand command)
    {
        FSdcpFile file;

        var fileListResponse = JsonSerializer.Deserialize<FSdcpCommandDataFileList>(ListUtil.GetRawTextValue(command.Data.Data));

        if (fileListResponse == null) return;

        if (fileListResponse.Ack != 0)
        {
            return;
        }

        foreach (var file1 in fileListResponse.FileList)
        {
            file = file1;

            if (file.FileKind != 1)
            {
                continue;
            }

            // The lock covers only the add; other readers of the warnings list in this class do
            // not take it.
            lock (fileListLock)
            {
                GetWarnings().Add(file.Name);
            }
        }

        GetProgressHandler()?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Answers StartVideoAsync's wait through Label: a non-empty URL on success, or "Error" when
    /// the reply is unreadable, has a non-zero Ack or carries no URL. HomeAsync's disable request
    /// is answered here too, so a non-zero Ack after a disable also leaves "Error" in Label.
    /// </summary>
    private void HandleSdcpVideo(FSdcpCommand command)
    {
        var response = JsonSerializer.Deserialize<FSdcpCommandVideo>(ListUtil.GetRawTextValue(command.Data.Data));

        if (response == null)
        {
            MessageLogged?.Invoke($"[WebSocket] Unable to read video url from response");
            Label = "Error";
            return;
        }

        // Ack 1 and 2 get their own log texts, other non-zero values a generic one; every non-zero
        // Ack then sets Label to "Error".
        if (response.Ack != 0)
        {
            switch (response.Ack)
            {
                case 1:
                    MessageLogged?.Invoke($"[WebSocket] Video disable command successful");
                    break;
                case 2:
                    MessageLogged?.Invoke($"[WebSocket] Video disable command failed");
                    break;
                default:
                    MessageLogged?.Invoke($"[WebSocket] Unknown disable command ack");
                    break;
            }

            Label = "Error";
            return;
        }

        if (string.IsNullOrEmpty(response.VideoUrl))
        {
            Label = "Error";
            MessageLogged?.Invoke($"[WebSocket] Live video url is empty");
            return;
        }

        Label = response.VideoUrl;
    }

    #endregion

    /// <summary>
    /// Does nothing and succeeds when not connected. When isStopping is set, it first disables the
    /// video through HomeAsync, and a failed disable returns before the socket is closed. Otherwise
    /// it closes the websocket, clears isConnected and raises the error handler.
    /// </summary>
    public override async Task<OperationResult<bool>> DisconnectAsync()
    {
        if (!isConnected)
        {
            return new OperationResult<bool>(true);
        }

        try
        {
            // disable video if enabled
            if (isStopping)
            {
                var videoDisableResult = await HomeAsync();

                if (!videoDisableResult.IsSuccess())
                {
                    return videoDisableResult;
                }
            }

            // stop websocket receiver
            await webSocketClient.CloseAsync();

            isConnected = false;

            GetErrorHandler().Invoke(this, EventArgs.Empty);

            return new OperationResult<bool>(true);
        }
        catch (Exception e)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431662) + e.Message);
        }
    }

    /// <summary>
    /// Refuses while isReady is set, that is, while a print is running. Otherwise it sends
    /// StartPrint for the named file from layer 0 and polls until the machine reports printing. The
    /// counter rises by 4 after each 4-second delay up to 180, so at most 45 rounds, about 3
    /// minutes. After the loop, isReady is set and success returned.
    /// </summary>
    public override async Task<OperationResult<bool>> UploadAsync(string filename = null)
    {
        if (isReady)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032432637));
        }

        if (string.IsNullOrEmpty(filename))
        {
            return new OperationResult<bool>(LocalizedStrings.LocalizedText0652());
        } 

        var printInfo = new FSdcpCommandInnerDataStartPrinting
        {
            StartLayer = 0,
            Filename = filename
        };

        var startPrintResponse = await SendCommand(FSdcpCmd.StartPrint, printInfo);

        if (startPrintResponse.IsSuccess())
        {

            var watchdogCounter = 0;
            var watchdogCounterReset = 4;
            var watchdogCounterMax = 180;

            // wait until the printer is printing
            while (watchdogCounter < watchdogCounterMax && lastMachineStatus != FSdcpStatus.SDCP_MACHINE_STATUS_PRINTING)
            {
                MessageLogged?.Invoke($"[Websocket] State: {lastMachineStatus.ToString()} Counter: {watchdogCounter} Max counter: {watchdogCounterMax}");

                // Only sends the request; the status handler updates lastMachineStatus, which the
                // loop condition reads next round.
                var statusResponse = await FetchStatusAsync();

                if (!statusResponse.IsSuccess())
                {
                    return statusResponse;
                }

                watchdogCounter += watchdogCounterReset;
                await Task.Delay(watchdogCounterReset * 1000);
            }

            isReady = true;

            return new OperationResult<bool>(true);
        }

        return startPrintResponse;
    }

    /// <summary>
    /// Refuses while isBusy (paused). It sends PausePrint, polls until the print status reads
    /// paused, for at most 45 rounds of 4 seconds, and then sets isBusy.
    /// </summary>
    public override async Task<OperationResult<bool>> ResumeAsync()
    {
        if (isBusy)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032432279));
        }

        var pauseResult = await SendCommand(FSdcpCmd.PausePrint, null);

        if (pauseResult.IsSuccess())
        {
            var watchdogCounter = 0;
            var watchdogCounterReset = 4;
            var watchdogCounterMax = 180;

            // wait until printer reports paused
            while (watchdogCounter < watchdogCounterMax && lastPrintStatus != FSdcpPrintStatus.SDCP_PRINT_STATUS_PAUSED)
            {
                MessageLogged?.Invoke($"[Websocket] PrintStatus: {lastPrintStatus.ToString()} Counter: {watchdogCounter} Max counter: {watchdogCounterMax}");

                var statusResponse = await FetchStatusAsync();

                if (!statusResponse.IsSuccess())
                {
                    return statusResponse;
                }

                watchdogCounter += watchdogCounterReset;
                await Task.Delay(watchdogCounterReset * 1000);
            }

            isBusy = true;

            return new OperationResult<bool>(true);
        }

        return pauseResult;
    }

    /// <summary>
    /// Requires isBusy to be set. It sends ResumePrint, polls while the print status still reads
    /// paused, for at most 45 rounds of 4 seconds, and then clears isBusy.
    /// </summary>
    public override async Task<OperationResult<bool>> StartPrintAsync()
    {
        if (!isBusy)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032432304));
        }

        // attempt to resume printer
        var resumeResults = await SendCommand(FSdcpCmd.ResumePrint, null);

        if (resumeResults.IsSuccess())
        {
            var watchdogCounter = 0;
            var watchdogCounterReset = 4;
            var watchdogCounterMax = 180;

            // wait until printer is no longer paused
            while (watchdogCounter < watchdogCounterMax && lastPrintStatus == FSdcpPrintStatus.SDCP_PRINT_STATUS_PAUSED)
            {
                MessageLogged?.Invoke($"[Websocket] PrintStatus: {lastPrintStatus.ToString()} Counter: {watchdogCounter} Max counter: {watchdogCounterMax}");

                var statusResponse = await FetchStatusAsync();

                if (!statusResponse.IsSuccess())
                {
                    return statusResponse;
                }

                watchdogCounter += watchdogCounterReset;
                await Task.Delay(watchdogCounterReset * 1000);
            }

            isBusy = false;
            return new OperationResult<bool>(true);
        }

        return resumeResults;
    }

    /// <summary>
    /// Stops the print job
    /// </summary>
    /// <returns>true or false depending on success or failure</returns>
    public override async Task<OperationResult<bool>> PauseAsync()
    {
        // Only allowed while isReady is set; it then sends StopPrint and waits for the machine to
        // report idle.
        if (!isReady)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032432569));
        }

        var stopResult = await SendCommand(FSdcpCmd.StopPrint, null);

        if (stopResult.IsSuccess())
        {
            var watchdogCounter = 0;
            var watchdogCounterReset = 4;
            var watchdogCounterMax = 180;

            // wait until printer is idle
            while (watchdogCounter < watchdogCounterMax && lastMachineStatus != FSdcpStatus.SDCP_MACHINE_STATUS_IDLE)
            {
                MessageLogged?.Invoke($"[Websocket] PrintStatus: {lastMachineStatus.ToString()} Counter: {watchdogCounter} Max counter: {watchdogCounterMax}");

                var statusResponse = await FetchStatusAsync();

                if (!statusResponse.IsSuccess())
                {
                    return statusResponse;
                } 

                watchdogCounter += watchdogCounterReset;
                await Task.Delay(watchdogCounterReset * 1000);
            }

            isReady = false;
            return new OperationResult<bool>(true);
        }

        return stopResult;
    }

    /// <summary>
    /// Begins the print camera video stream
    /// </summary>
    /// <returns>true or false depending on success or failure</returns>
    public override async Task<OperationResult<bool>> StartVideoAsync(int startLayer, int endLayer)
    {
        // Cleared before the request, so the wait below reads this request's answer, not the marker
        // or URL an earlier enable or disable left.
        Label = null;
        // The enable reply is handled by HandleSdcpVideo, which is what fills Label.
        var videoEnableResult = await SendCommand(FSdcpCmd.EnableDisableVideo, new FSdcpCommandVideoEnable { Enable = 1 });

        if (!videoEnableResult.IsSuccess())
        {
            return videoEnableResult;
        }

        // Stored before the wait, so they are set even when no camera URL arrives.
        VideoStartLayer = startLayer;
        VideoEndLayer = endLayer;

        // wait for the videoUrl reponse to be received
        var watchdogCounter = 0;
        var watchdogCounterReset = 1;
        // At most 40 checks of 500 ms each, so about 20 seconds for a URL or the "Error" marker to
        // appear.
        var watchdogCounterMax = 40;

        while (watchdogCounter < watchdogCounterMax && string.IsNullOrEmpty(Label))
        {
            MessageLogged?.Invoke("[Websocket] Waiting for camera...");

            watchdogCounter += watchdogCounterReset;
            await Task.Delay(watchdogCounterReset * 500);
        }

        // The "Error" marker is cleared here; a URL is left in Label for the stream.
        if (Label != null && Label.Equals("Error"))
        {
            Label = null;
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431999));
        }

        // Reached when no reply came within the 20 seconds.
        if (string.IsNullOrEmpty(Label))
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431999));
        }

        MessageLogged?.Invoke($"[Websocket] Camera url {Label}");

        MessageLogged?.Invoke($"[Websocket] Attempting to launch video stream");
        // The stream runs on the thread pool and reads Label when it starts.
        _ = Task.Run(RunCameraStream);

        // wait for the video feed to become active
        watchdogCounter = 0;
        watchdogCounterReset = 4;
        // This second wait ends as soon as isStopping becomes true, or after 30 rounds of 4
        // seconds (120 s); success is returned either way.
        watchdogCounterMax = 120;

        while (watchdogCounter < watchdogCounterMax && !isStopping)
        {
            MessageLogged?.Invoke("[Websocket] Waiting for camera...");
            watchdogCounter += watchdogCounterReset;
            await Task.Delay(watchdogCounterReset * 1000);
        }

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Stops the camera video stream
    /// </summary>
    /// <returns>true or false depending on success or failure</returns>
    public override async Task<OperationResult<bool>> HomeAsync()
    {
        // Sends the video disable; the reply comes back through HandleSdcpVideo.
        var videoDisableResult = await SendCommand(FSdcpCmd.EnableDisableVideo, new FSdcpCommandVideoEnable { Enable = 0 });

        if (!videoDisableResult.IsSuccess())
        {
            return videoDisableResult;
        }

        // Cleared only when the disable was sent, so DisconnectAsync does not send it again.
        isStopping = false;

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Makes sure the warnings list exists and is empty, then asks for the listings of "/local" and
    /// "/usb" in that order. It returns once both requests are sent, so the list may still be empty
    /// when it returns and fills as HandleSdcpFileList receives the replies.
    /// </summary>
    public override async Task<OperationResult<bool>> SyncClockAsync()
    {
        if (GetWarnings() == null)
        {
            SetWarnings(new List<string>());
        }

        GetWarnings().Clear();

        var commandResult = await SendCommand(FSdcpCmd.FileList, new FSdcpCommandDataFileListReqeust
        {
            Url = "/local"
        });

        if (!commandResult.IsSuccess())
        {
            return commandResult;
        }

        // Sent only if the first request went out; a failure there returns before "/usb" is
        // requested.
        commandResult = await SendCommand(FSdcpCmd.FileList, new FSdcpCommandDataFileListReqeust
        {
            Url = "/usb"
        });

        if (!commandResult.IsSuccess())
        {
            return commandResult;
        }

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Sends DeleteFiles for a list holding just the given name, then refreshes the file list
    /// through SyncClockAsync.
    /// </summary>
    public override async Task<OperationResult<bool>> SetSpeedAsync(string fileName)
    {
        var deleteRequest = new FSdcpFileDelete
        {
            FileList = new List<string>()
        };
        deleteRequest.FileList.Add(fileName);

        var commandResult = await SendCommand(FSdcpCmd.DeleteFiles, deleteRequest);

        if (!commandResult.IsSuccess())
        {
            return commandResult;
        }

        commandResult = await SyncClockAsync();

        if (!commandResult.IsSuccess())
        {
            return commandResult;
        }

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Sends DeleteFiles for every name currently in the warnings list, that is, the kind-1 files
    /// from the last listing, then refreshes the list. An empty list still sends a request with no
    /// names.
    /// </summary>
    public override async Task<OperationResult<bool>> ResetAsync()
    {
        var deleteRequest = new FSdcpFileDelete
        {
            FileList = new List<string>()
        };
        deleteRequest.FileList.AddRange(GetWarnings());

        var commandResult = await SendCommand(FSdcpCmd.DeleteFiles, deleteRequest);

        if (!commandResult.IsSuccess())
        {
            return commandResult;
        }

        commandResult = await SyncClockAsync();

        if (!commandResult.IsSuccess())
        {
            return commandResult;
        }

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Success means the request was sent, not that a status came back; callers read the cached
    /// status that the handler updates later.
    /// </summary>
    public override async Task<OperationResult<bool>> FetchStatusAsync()
    {
        var commandResult = await SendCommand(FSdcpCmd.UpdateStatus, null);

        if (!commandResult.IsSuccess())
        {
            return commandResult;
        }

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Uploads the file to the SDCP printer in chunks
    /// </summary>
    /// <param name="progressCallback">function used to handle ui updates</param>
    /// <param name="filePath">The file location of the print file</param>
    /// <returns>true or false indicating success or failure</returns>
    public override async Task<OperationResult<bool>> SendFileAsync(LogCallback progressCallback, string filePath, string reserved1 = null, string reserved2 = null)
    {
        // Only a non-empty path to an existing file goes on to the FileSystemHelper check and the
        // connection check.
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
        {
            return new OperationResult<bool>(LocalizedStrings.LocalizedText2032484754());
        }

        if (!FileSystemHelper.IsFile(filePath))
        {
            return new OperationResult<bool>(LocalizedStrings.LocalizedText3133());
        }

        if (string.IsNullOrEmpty(sdcpIpAddress))
        {
            return new OperationResult<bool>($"{LocalizedStrings.ResourceText123()}{EncodedStringTable.LookupString(-2032432461)}");
        }

        // A new source for each upload; the token it hands out is what the chunk loop and
        // PostAsync check.
        cancelSource = new CancellationTokenSource();
        cancelToken = cancelSource.Token;

        var uploadUrl = $"http://{sdcpIpAddress}:3030/uploadFile/upload";
        var fileInfo = new FileInfo(filePath);

        progressCallback?.Invoke(EncodedStringTable.LookupString(-2032432416), 0, (int)fileInfo.Length, null);

        // The MD5 of the whole file as lowercase hex without dashes, sent with every chunk.
        var md5HashString = string.Empty;

        {
            using var md5 = System.Security.Cryptography.MD5.Create();
            using var fileStream = File.OpenRead(filePath);
            var computedMd5Hash = await md5.ComputeHashAsync(fileStream);
            md5HashString = BitConverter.ToString(computedMd5Hash).Replace("-", "").ToLowerInvariant();
        }

        // Chunks are 1,000,000 bytes. For example, a 2,500,000-byte file is posted three times, at
        // Offset 0, 1,000,000 and 2,000,000, the last post carrying 500,000 bytes.
        var chuck_size = 1000000;

        // One Uuid for the whole upload, the same in every chunk.
        var Uuid = Guid.NewGuid().ToString("N");

        // the file is split into chunks based on the chunk size before streaming them
        try
        {
            using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            var buffer = new byte[chuck_size];
            long offset = 0;
            long file_size = fileStream.Length;
            int bytesRead;

            while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                // cancellation support
                if (cancelToken.IsCancellationRequested)
                {
                    break;
                }
                if (bytesRead < chuck_size)
                {
                    // A short read replaces the buffer with just the bytes read, so stale bytes
                    // from the previous chunk are not posted.
                    buffer = buffer.Take(bytesRead).ToArray();
                }

                var memoryStream = new MemoryStream(buffer);

                // Build the form data
                using var form = new MultipartFormDataContent($"WebKitFormBoundary{DateTime.Now.Ticks.ToString()}");

                form.Add(new StringContent(md5HashString), "S-File-MD5");
                form.Add(new StringContent("1"), "Check");
                form.Add(new StringContent(offset.ToString()), "Offset");
                form.Add(new StringContent(Uuid), "Uuid");
                form.Add(new StringContent(file_size.ToString()), "TotalSize");
                form.Add(new StreamContent(memoryStream), "file", Path.GetFileName(filePath));

                // Add cancellation token
                var uploadTask = sdcpClient.PostAsync(uploadUrl, form, cancelToken);
                var uploadResponse = await uploadTask;

                var responseJson = await uploadResponse.Content.ReadAsStringAsync();

                // try to deserialize the response string to see if the response is successful or if there was a message issue
                var uploadResponseData = JsonSerializer.Deserialize<FSdcpUploadReponse>(responseJson);

                // A JSON body reporting success false becomes an exception carrying its joined
                // messages, which the catch below returns as an upload error.
                if (uploadResponseData != null && !uploadResponseData.success)
                {
                    var messages = string.Empty;

                    foreach (var message in uploadResponseData.messages)
                    {
                        messages = $"{messages}{message.message?.ToString()}\r\n";
                    }

                    throw new Exception(messages);
                }

                // Checked after the body, so a JSON failure message takes priority over the HTTP
                // status code.
                uploadResponse.EnsureSuccessStatusCode();

                // Report progress
                MessageLogged?.Invoke($"{uploadUrl} uploaded chunk at byte {offset.ToString()} of {file_size.ToString()}");

                // Reports the offset where this chunk starts, so the last report stays below the
                // file size; the full-size call after the loop completes the progress.
                progressCallback?.Invoke(LocalizedStrings.ResourceText0722(), (int)offset, (int)file_size, null);

                // Adding the fixed chunk size is exact, because only the final read can be short.
                offset += chuck_size;
            }
        }
        catch (Exception ex)
        {
            // A cancel during PostAsync surfaces as an exception; the token check turns it into
            // the cancel message instead of an upload error.
            if (cancelToken.IsCancellationRequested)
            {
                return new OperationResult<bool>(LocalizedStrings.UploadCanceledText());
            }

            MessageLogged?.Invoke($"Upload error: {ex.Message}");

            return new OperationResult<bool>($"Upload error: {ex.Message}");
        }

        if (cancelToken.IsCancellationRequested)
        {
            return new OperationResult<bool>(LocalizedStrings.UploadCanceledText());
        }

        // Callback to update to full percentage
        progressCallback?.Invoke(EncodedStringTable.LookupString(-2032432891), (int)fileInfo.Length, (int)fileInfo.Length, null);

        // wait until the printer has processed the file
        var watchdogCounter = 0;
        var watchdogCounterReset = 4;
        var watchdogCounterMax = 180;

        // Waits for the printer to report idle or printing, 4 seconds per round up to 45 rounds,
        // then refreshes the file list.
        while (watchdogCounter < watchdogCounterMax && lastMachineStatus != FSdcpStatus.SDCP_MACHINE_STATUS_IDLE && lastMachineStatus != FSdcpStatus.SDCP_MACHINE_STATUS_PRINTING)
        {
            MessageLogged?.Invoke(EncodedStringTable.LookupString(-2032432785) + lastPrintStatus.ToString() + " Counter: " + watchdogCounter.ToString() + " Max counter: " + watchdogCounterMax.ToString());

            var statusResponse = await FetchStatusAsync();

            if (!statusResponse.IsSuccess())
            {
                return statusResponse;
            }

            watchdogCounter += watchdogCounterReset;
            await Task.Delay(watchdogCounterReset * 1000);
        }

        var fileListResult = await SyncClockAsync();

        if (!fileListResult.IsSuccess())
        {
            return fileListResult;
        }

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// This function takes an SDCP command and sends it to the printer over the websocket
    /// </summary>
    /// <param name="cmd">The command that is defined in the SDCP spec</param>
    /// <param name="data">A class containing the request parameters</param>
    /// <returns>true or false based on success or failure</returns>
    public async Task<OperationResult<bool>> SendCommand(
        FSdcpCmd cmd, 
        object data
    )
    {
        // Needs both an address from ConnectAsync and an open connection.
        if (string.IsNullOrEmpty(sdcpIpAddress) || !isConnected)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032432229));
        }

        var MainboardID = "";
        // Fallback Id from EncodedStringTable, used when the printer was not in the last
        // discovery.
        var Id = EncodedStringTable.LookupString(-2032432144);

        if (sdcpConnectedPrinter != null)
        {
            MainboardID = sdcpConnectedPrinter.Data.MainboardID;
            Id = sdcpConnectedPrinter.Id;
        }

        // Create the command wrapper
        var commandWrapper = new FSdcpCommand
        {
            Id = Id,
            Topic = $"sdcp/request/{MainboardID}"
        };

        // Create the inner command data
        var commandData = new FSdcpCommandData
        {
            Cmd = (int)cmd,
            From = 0, // The request is coming from a PC
            MainboardID = MainboardID, // The printer we want to send this too
            Data = data, // Any settings a command requires
            TimeStamp = Clock.ToUnixTimestamp(DateTime.Now),
            RequestID = Guid.NewGuid().ToString("N")
        };

        // The wrapper carries Id and Topic; the command itself sits in its Data.
        commandWrapper.Data = commandData;

        try
        {
            // Serialize and send the command
            var jsonMessage = JsonSerializer.Serialize(commandWrapper);
            LogToFile(jsonMessage, true);

            // Success only means the text was sent. Replies are not matched by RequestID;
            // HandleSdcpWebSocketMessage routes them by their content.
            await webSocketClient.SendTextAsync(jsonMessage);

            MessageLogged?.Invoke($"[Websocket] SDCP command sent: {cmd.ToString()}");

            return new OperationResult<bool>(true);
        }
        catch (Exception e)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032432579) + e.Message);
        }
    }

    /// <summary>
    /// Passes Label, which StartVideoAsync has just filled with the stream URL, to LoadCameraVideo.
    /// A thrown exception clears isStopping.
    /// </summary>
    private void RunCameraStream()
    {
        try
        {
            LoadCameraVideo(Label);
        }
        catch (Exception)
        {
            isStopping = false;
        }
    }
}
