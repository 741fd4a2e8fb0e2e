using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FCore.fprinterconnect;
using FCore.pelleria;
using SkiaSharp;

internal abstract class DeviceConnector
{
    #region Properties

    // Basic Properties
    private string _sName, _sUri;
    private Type _tPrit;
    private PrinterHandle _host;

    // Device Connections
    private List<FDevice> _lDevices;
    private EventHandler _eHOnConnected;

    // Device Status
    private FDeviceStatus _lDeviceStatus;
    private EventHandler _eHOnError;
    private List<String> _lWarnings;
    private EventHandler _eHOnProgress;

    // Device Profiles
    private List<FDevicePrintProfile> _lPrintProfiles;
    private EventHandler _eHOnPrintFinished;

    // Events for connection and results
    private EventHandler _eHOnConnectionChanged;
    private EventHandler _eHOnResult;

    //Misc
    private Action<String> _eNotificationMessage;

    /// <summary>
    /// indicates if network communication is written to the log folder
    /// </summary>
    private bool _loggingEnabled = false;

    private Action<SKBitmap> _ePreviewReceived;

    /// <summary>
    /// True if the connector is connected to the printer, false if it is not.
    /// </summary>
    protected bool isConnected = false;

    /// <summary>
    /// True if the connector is connected to the printer and the printer is ready.
    /// </summary>
    protected bool isReady = false;

    /// <summary>
    /// True if the connector is currently working.
    /// </summary>
    protected bool isBusy = false;

    protected bool isStopping = false;

    protected int _currentMajorProgressPercent = 0;

    protected int _currentSpecialProgressPercent = 0;

    /// <summary>
    /// Allows to cancel tasks.
    /// </summary>
    protected System.Threading.CancellationTokenSource cancelSource;

    /// <summary>
    /// Used for various in-routine cancellation checks.
    /// </summary>
    protected System.Threading.CancellationToken cancelToken;
    #endregion

    #region Interface
    public string Label;

    public abstract List<string> GetAvailablePorts();

    public abstract List<TemplateEntry> GetDeviceJobs();
    #endregion

    /// <summary>
    /// Status starts null and devices start as an empty list. Warnings, print profiles and all
    /// handlers stay null until they are set.
    /// </summary>
    /// <summary>Used by the connector classes: the capabilities come from the class itself.</summary>
    protected DeviceConnector()
    {
        SetDeviceName(GetType().Name);
        SetHost(new PrinterHandle(this));
        SetStatus(null);
        SetDevices(new List<FDevice>());
    }

    public DeviceConnector(PrinterHandle host, string _name, Type _t, string _uri)
    {
        SetDeviceName(_name);
        SetDriverType(_t);
        SetAddress(_uri);
        SetHost(host);

        SetStatus(null);
        SetDevices(new List<FDevice>());
    }

    #region Base Properties & Events

    public string GetDeviceName()
    {
        return _sName;
    }

    public void SetDeviceName(string v)
    {
        _sName = v;
    }

    public string GetAddress()
    {
        return _sUri;
    }

    public void SetAddress(string v)
    {
        _sUri = v;
    }

    public Type GetDriverType()
    {
        return _tPrit;
    }

    public void SetDriverType(Type v)
    {
        _tPrit = v;
    }

    public PrinterHandle GetHost()
    {
        return _host;
    }

    public void SetHost(PrinterHandle v)
    {
        _host = v;
    }

    public List<FDevice> GetDevices()
    {
        return _lDevices;
    }

    public void SetDevices(List<FDevice> v)
    {
        _lDevices = v;
    }

    public EventHandler GetConnectedHandler()
    {
        return _eHOnConnected;
    }

    public void SetConnectedHandler(EventHandler v)
    {
        _eHOnConnected = v;
    }

    public FDeviceStatus GetStatus()
    {
        return _lDeviceStatus;
    }

    public void SetStatus(FDeviceStatus v)
    {
        _lDeviceStatus = v;
    }

    public EventHandler GetErrorHandler()
    {
        return _eHOnError;
    }

    public void SetErrorHandler(EventHandler v)
    {
        _eHOnError = v;
    }

    public List<string> GetWarnings()
    {
        return _lWarnings;
    }

    public void SetWarnings(List<string> v)
    {
        _lWarnings = v;
    }

    public EventHandler GetProgressHandler()
    {
        return _eHOnProgress;
    }

    public void SetProgressHandler(EventHandler v)
    {
        _eHOnProgress = v;
    }

    public List<FDevicePrintProfile> GetPrintProfiles()
    {
        return _lPrintProfiles;
    }

    public void SetPrintProfiles(List<FDevicePrintProfile> v)
    {
        _lPrintProfiles = v;
    }

    public EventHandler GetPrintFinishedHandler()
    {
        return _eHOnPrintFinished;
    }

    public void SetPrintFinishedHandler(EventHandler v)
    {
        _eHOnPrintFinished = v;
    }

    public EventHandler GetConnectionChangedHandler()
    {
        return _eHOnConnectionChanged;
    }

    public void SetConnectionChangedHandler(EventHandler v)
    {
        _eHOnConnectionChanged = v;
    }

    public EventHandler GetResultHandler()
    {
        return _eHOnResult;
    }

    public void SetResultHandler(EventHandler v)
    {
        _eHOnResult = v;
    }

    /// <summary>
    /// Receives errors from LogToFile. It may be null.
    /// </summary>
    public Action<String> MessageLogged
    {
        get
        {
            return _eNotificationMessage;
        }
        set
        {
            _eNotificationMessage = value;
        }
    }

    public bool GetLoggingEnabled()
    {
        return _loggingEnabled;
    }

    public void SetLoggingEnabled(bool v)
    {
        _loggingEnabled = v;
    }

    public Action<SKBitmap> PreviewReceived
    {
        get
        {
            return _ePreviewReceived;
        }
        set
        {
            _ePreviewReceived = value;
        }
    }

    /// <summary>
    /// Virtual so drivers can report live state. GetStatusText and GetStatusColor read all three
    /// flags through these methods.
    /// </summary>
    public virtual bool IsConnected()
    {
        return isConnected;
    }

    public virtual bool IsReadyState()
    {
        return isReady;
    }

    public virtual bool IsBusyState()
    {
        return isBusy;
    }

    public bool IsStopping()
    {
        return isStopping;
    }

    /// <summary>
    /// Checks run in order: connected, then ready, then busy. Busy only matters when ready. Status
    /// detail is added only when connected but not ready and a status object exists.
    /// </summary>
    public string GetStatusText()
    {
        if (this.IsConnected())
        {
            if (this.IsReadyState())
            {
                if (this.IsBusyState())
                    return LocalizedStrings.LocalizedText0292();
                return LocalizedStrings.LocalizedText1112();
            }

            string extendedInfo = string.Empty;
            if (this.GetStatus() != null)
                extendedInfo = EncodedStringTable.LookupString(-2032513250) + this.GetStatus().GetStatusDetail() +
                    EncodedStringTable.LookupString(-2032509569);

            return LocalizedStrings.ResourceText131() + extendedInfo;
        }
        return LocalizedStrings.LocalizedText242();
    }

    /// <summary>
    /// Follows the same order as GetStatusText: light gray when disconnected, sky blue when
    /// connected but not ready, green when ready, orange when ready and busy.
    /// </summary>
    public SKColor GetStatusColor()
    {
        if (this.IsConnected())
        {
            if (this.IsReadyState())
            {
                if (this.IsBusyState())
                    return SKColors.Orange;
                else
                    return SKColors.Green;
            }
            else
                return SKColors.SkyBlue;
        }
        else
            return SKColors.LightGray;
    }

    /// <summary>
    /// Override to provide connector specific commands
    /// </summary>
    /// <returns></returns>
    public virtual string BuildCommand(string contentNoMaxExposureTime)
    {
        // The base builds no command. An empty string means the connector has nothing to add.
        return string.Empty;
    }
    #endregion

    #region Connector/Device Creation

    /// <summary>
    /// Two connector types share MiiCraftPrinter. Any type not listed returns null, so callers must
    /// check the result.
    /// </summary>
    public static DeviceConnector Create(FDeviceConnectorType connectorType)
    {
        // ChiTuBox
        if (connectorType == FDeviceConnectorType.ChiTuBox)
            return new BasicConnector();

        // ChiTuBox (via SDCP)
        if (connectorType == FDeviceConnectorType.Chitubox_SDCP)
            return new PrinterClient();

        // Youngoptics Miicraft
        if (connectorType == FDeviceConnectorType.YoungOptics_Miicraft ||
            connectorType == FDeviceConnectorType.DentaMileDeskMC5_Connector)
            return new MiiCraftPrinter();

        // Evrevia
        if (connectorType == FDeviceConnectorType.EvreVia)
            return new EvreViaPrinterClient();

        // NanoDLP
        if (connectorType == FDeviceConnectorType.NanoDLP)
            return new NanoDlpConnector();

        return null;
    }
    #endregion

    #region Generic Methods for Cancellable Tasks, Upload via HTTP, File Management...

    /// <summary>
    /// Provides directional progress for a task based on how much data was uploaded over HTTP.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="onProgress"></param>
    /// <param name="running"></param>
    protected void TrackStreamProgress(System.IO.Stream stream, LogCallback onProgress, ref bool running)
    {
        // Starting at -1 guarantees one report on the first poll, even when the stream is still at
        // position 0.
        long lastPosition = -1;
        long length = 0;
        // Blocks the calling thread until another thread clears the caller's flag through the ref.
        // Each pass reads the current value of that flag.
        while (running)
        {
            long pos = 0;
            // Length or Position can throw when the stream is closed or does not support seeking.
            // That ends tracking with a debug log instead of propagating out of the polling
            // thread.
            try
            {
                length = stream.Length;
                pos = stream.Position;
            }
            catch (Exception e)
            {
                DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032431172) + e.Message);
                break;
            }
            // Reports only when the position has moved, so a stalled upload does not repeat the
            // same progress.
            if (pos != lastPosition && onProgress != null)
            {
                onProgress(LocalizedStrings.ResourceText0722(),
                    (int)pos, (int)length, null);
            }
            lastPosition = pos;
            // The 200 ms interval sets how often progress is reported. It also sets how long the
            // loop can keep running after the flag is cleared.
            System.Threading.Thread.Sleep(200);
        }
    }

    /// <summary>
    /// Make sure the printer address starts with a web scheme and ends with the expected port
    /// </summary>
    protected virtual string NormalizeAddress(string path, int expectedVersion)
    {
        // A bare host ("192.168.1.5") gets the http scheme, so the connectors' web-address check
        // (PrependHeader) accepts it. Addresses already starting with a scheme are left alone.
        if (!path.StartsWith("http://") && !path.StartsWith("https://"))
            path = "http://" + path;
        // The port (expectedVersion) is appended only when positive and only when the address
        // does not already end with it, with or without a trailing separator. Zero or negative
        // leaves the address untouched.
        if (expectedVersion > 0 && !path.EndsWith(EncodedStringTable.LookupString(-2032513792) + expectedVersion.ToString() + EncodedStringTable.LookupString(-2032513870)) &&
            !path.EndsWith(EncodedStringTable.LookupString(-2032513792) + expectedVersion.ToString()))
            path = path + EncodedStringTable.LookupString(-2032513792) + expectedVersion.ToString();
        return path;
    }

    /// <summary>
    /// Returns the given content preceded by a header line.
    /// </summary>
    protected string PrependHeader(string contentNoMaxExposureTime)
    {
        // When this check holds, the result is empty, not a header on its own.
        if (StringUtil.IsWebUrl(contentNoMaxExposureTime))
            return string.Empty;
        // The header is followed by one blank line, then the content.
        return LocalizedStrings.ResourceText224() + System.Environment.NewLine + System.Environment.NewLine + contentNoMaxExposureTime;
    }

    public bool IsValidIpAddress(string ipAddress)
    {
        // TryParse alone also accepts short forms such as "10.1" or a bare integer, and IPv6 text.
        // Requiring exactly three dots limits this to dotted-quad IPv4. A null address throws from
        // Count before parsing.
        if (ipAddress.Count(c => c == '.') != 3) return false;
        System.Net.IPAddress tempForParsing;
        return System.Net.IPAddress.TryParse(ipAddress, out tempForParsing);
    }

    /// <summary>
    /// A General method the connectors use to save HTTP Request and Response.
    /// </summary>
    /// <param name="content"></param>
    /// <param name="isRequest"></param>
    protected void LogToFile(string content, bool isRequest)
    {
        // Logging is off by default, and this exits before any disk access.
        if (!GetLoggingEnabled())
            return;
        var millisecondsSince1970 = Clock.GetUnixTimeMs().ToString();
        var typeOfMessage = isRequest ? EncodedStringTable.LookupString(-2032431155) : EncodedStringTable.LookupString(-2032431110);
        string fullFolderPath = AppStartup.GetLogFilePath();
        // Folder and write failures are passed to MessageLogged instead of thrown, so a logging
        // problem never fails the network call. With no MessageLogged set, the error is dropped.
        try
        {
            // CreateDirectory also creates any missing parent folders.
            if (!System.IO.Directory.Exists(fullFolderPath)) System.IO.Directory.CreateDirectory(fullFolderPath);
            System.IO.File.WriteAllText(fullFolderPath + EncodedStringTable.LookupString(-2032431167) +
                millisecondsSince1970 + typeOfMessage + EncodedStringTable.LookupString(-2032514421), content);
        }
        catch (Exception ex)
        {
            MessageLogged?.Invoke(EncodedStringTable.LookupString(-2032431571) + ex.Message);
        }
    }

    /// <summary>
    /// The base replies with a message result instead of throwing, so any command can be called on
    /// any connector. Drivers override the commands they support. Ready and status checks use a
    /// different message from the other commands.
    /// </summary>
    public virtual async Task<OperationResult<bool>> CheckReadyAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431274));
    }

    public virtual async Task<OperationResult<bool>> FetchStatusAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431274));
    }

    /// <summary>
    /// Async method to send a file to the selected device
    /// </summary>
    /// <param name="onEncodingPrintProgress"></param>
    /// <param name="sourceFile"></param>
    /// <param name="destPath"></param>
    /// <param name="options"></param>
    /// <returns></returns>
    public virtual async Task<OperationResult<bool>> SendFileAsync(LogCallback onEncodingPrintProgress, string sourceFile, string destPath, string options)
    {
        // Base reply for connectors that cannot send files. Override to upload.
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    /// <summary>
    /// Async Method to Cancel Device Print Job
    /// </summary>
    /// <returns></returns>
    public virtual async Task<OperationResult<bool>> CancelAsync()
    {
        // Cancels only a source a derived connector has set up. With none, nothing is cancelled,
        // yet the result still reports true.
        if (cancelSource != null)
            cancelSource.Cancel();
        return new OperationResult<bool>(true);
    }

    public virtual async Task<OperationResult<bool>> ConnectAsync(string address)
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> DisconnectAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> UploadAsync(string file)
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    /// <summary>
    /// Async Method to Pause Device
    /// </summary>
    /// <returns></returns>
    public virtual async Task<OperationResult<bool>> PauseAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    /// <summary>
    /// Async method to set resume on current device
    /// </summary>
    /// <returns></returns>
    public virtual async Task<OperationResult<bool>> ResumeAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> StartPrintAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    // Network connectors that find printers by broadcast override this.
    public virtual async Task<OperationResult<bool>> DiscoverDevicesAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> StartVideoAsync(int startLayer, int endLayer)
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> MoveToAsync(int x, int y)
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> HomeAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> PrintLayerAsync(LightMode mode, bool enabled, float value)
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> FinishAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> SyncClockAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> CalibrateAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> SetTemperatureAsync(string value)
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> SetSpeedAsync(string value)
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }

    public virtual async Task<OperationResult<bool>> ResetAsync()
    {
        return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431288));
    }
    #endregion
}
