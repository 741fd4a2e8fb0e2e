/*
 * Talks to a network printer over UDP and HTTP. Discovery listens for broadcast packets and turns
 * each sender into a device entry. ConnectAsync validates an address and stores it as the base of
 * every later URL, then runs FetchStatusAsync, CalibrateAsync and SyncClockAsync in that order.
 * CalibrateAsync fills the profiles list that SyncClockAsync walks to collect models and that
 * SendFileAsync uses to check layer height, so connecting must come before sending. Uploading
 * hashes the file, POSTs its bytes with the hash, then makes a GET and a second POST keyed by the
 * same hash, and most failures come back as an OperationResult holding a message rather than as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FCore.fprinterconnect.evrevia;

internal sealed class EvreViaPrinterClient : DeviceConnector
{
    /// <summary>
    /// One client serves every request this class makes.
    /// </summary>
    private HttpClient httpClient = new HttpClient();
    /// <summary>
    /// Set by ConnectAsync once the address passes PrependHeader; every request URL starts with it.
    /// </summary>
    private string baseAddress;
    /// <summary>
    /// Rebuilt by SyncClockAsync, with one entry per model returned for each profile, tagged with
    /// that profile's id.
    /// </summary>
    private List<FCore.fprinterconnect.evrevia.FEvreViaModel> models;
    /// <summary>
    /// Replaced on each CalibrateAsync. SyncClockAsync refuses to run while it is empty, and
    /// SendFileAsync looks up the chosen profile here.
    /// </summary>
    private List<FCore.fprinterconnect.evrevia.FEvreViaProfile> profiles = new List<FCore.fprinterconnect.evrevia.FEvreViaProfile>();

    /// <summary>
    /// Treats inputFile as a directory. The first file with the suffix that SendFileAsync checks
    /// for layer height wins, then the first with the suffix that SendFileAsync maps to the other
    /// job name. If neither exists, the directory path itself is returned, and Directory.GetFiles
    /// throws when the path is not a directory.
    /// </summary>
    public override string BuildCommand(string inputFile)
    {
        var files = Directory.GetFiles(inputFile);
        var firstSgg = files.Where(id => id.EndsWith(EncodedStringTable.LookupString(-2032505003))).FirstOrDefault();
        if (!string.IsNullOrEmpty(firstSgg))
        {
            return firstSgg;
        }
        var firstTx = files.Where(id => id.EndsWith(EncodedStringTable.LookupString(-2032513124))).FirstOrDefault();
        if (!string.IsNullOrEmpty(firstTx))
        {
            return firstTx;
        }
        return inputFile;
    }

    /**
     * Discover printers on the LAN by listening for UDP announcements:
     * - Listen for three seconds on the UDP port.
     * - Each sender's IP becomes a device; a "|" separated payload gives the printer type and serial.
     */
    public override async Task<OperationResult<bool>> DiscoverDevicesAsync()
    {
        // Fixed port the announcements arrive on; if another socket already holds it, binding
        // throws and the outer catch turns that into an error result.
        const int dentaUdpPort = 40334;
        // Cleared first so the list holds only printers heard in this window, and stays empty if
        // the listen fails.
        this.GetDevices().Clear(); // clear out machines

        // Keyed by sender IP, holding that sender's latest payload.
        var dict = new Dictionary<string, string>();
        try
        {
            using var client = new UdpClient(dentaUdpPort);
            var cts = new CancellationTokenSource();
            cts.CancelAfter(TimeSpan.FromSeconds(3)); // total listen window
            Task<UdpReceiveResult> receive = null;
            try
            {
                while (!cts.IsCancellationRequested)
                {
                    receive = client.ReceiveAsync();
                    // Task.Delay(-1, token) never ends on its own but completes when the token
                    // fires after three seconds. WhenAny then returns it instead of the receive,
                    // so the loop ends without an exception, and the pending receive is dropped
                    // when the UdpClient is disposed.
                    var completed = await Task.WhenAny(receive, Task.Delay(-1, cts.Token));
                    if (completed != receive)
                    {
                        break;
                    }

                    // The receive task has already completed here, so Result returns at once.
                    var res = receive.Result;
                    var ip = res.RemoteEndPoint.Address.ToString();
                    var response = Encoding.UTF8.GetString(res.Buffer);
                    dict[ip] = response; // overwrite to avoid duplicates
                    receive = null;
                }

            }
            catch (OperationCanceledException) { /* timeout ends listen */ }
            // The key is the sender IP, whatever the loop variable is called, and it becomes
            // IpAddress.
            foreach (var serial in dict.Keys)
            {
                var val = dict[serial];
                var split = val.Split('|');
                // Only a payload with exactly one separator is reformatted: the part after it goes
                // through GetPrinterType and is shown with the derived type, so "A|81x" yields a
                // name built from the type for "81x" and "81x" itself. Any other payload is used
                // as the name unchanged.
                if (split.Length == 2)
                {
                    val = $"{EvreViaPrinterClient.GetPrinterType(split[1])}{EncodedStringTable.LookupString(-2032513250)}{split[1]}{EncodedStringTable.LookupString(-2032509569)}";
                }
                this.GetDevices().Add(new FCore.fprinterconnect.FDevice()
                {
                    IpAddress = serial,
                    Name = val,
                });
            }
            // Raised even when no printer answered, in which case the device list is empty.
            this.GetConnectedHandler()?.Invoke(this, EventArgs.Empty);
            return new OperationResult<bool>(true);
        }
        catch (Exception ex)
        {
            // Socket errors, and any exception GetPrinterType throws on a short serial, end here
            // with the message appended to a fixed prefix.
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032430848) + ex.Message);
        }
    }

    /// <summary>
    /// The three calls run in order because each depends on the one before: CalibrateAsync loads
    /// the profiles that SyncClockAsync needs. The first failure is returned as is, with
    /// baseAddress already stored but isConnected not set.
    /// </summary>
    public override async Task<OperationResult<bool>> ConnectAsync(string address)
    {
        address = this.NormalizeAddress(address, 5000);
        // PrependHeader returns error text for an address it rejects and null or empty text
        // otherwise; only in that case is the address kept.
        string error = this.PrependHeader(address);
        if (!string.IsNullOrEmpty(error))
        {
            return new OperationResult<bool>(error);
        }
        this.baseAddress = address;
        OperationResult<bool> getDevice = await this.FetchStatusAsync();
        if(!getDevice.GetResult())
        {
            return getDevice;
        }
        getDevice = await this.CalibrateAsync();
        if (!getDevice.GetResult())
        {
            return getDevice;
        }
         getDevice = await this.SyncClockAsync();
        if (!getDevice.GetResult())
        {
            return getDevice;
        }
        // Set only after all three steps have succeeded.
        this.isConnected = true;
        this.GetErrorHandler()?.Invoke(this, EventArgs.Empty);
        this.GetPrintFinishedHandler()?.Invoke(this, EventArgs.Empty);
        this.GetProgressHandler()?.Invoke(this, EventArgs.Empty);
        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Only clears the flag and raises the error handler. baseAddress, profiles and models stay as
    /// they were until a later ConnectAsync rebuilds them.
    /// </summary>
    public override async Task<OperationResult<bool>> DisconnectAsync()
    {
        this.isConnected = false;
        this.GetErrorHandler().Invoke(this, EventArgs.Empty);
        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// GETs the status JSON. A non-success code makes EnsureSuccessStatusCode throw into the catch,
    /// which logs the URL and returns the exception message.
    /// </summary>
    public override async Task<OperationResult<bool>> FetchStatusAsync()
    {
        var url = $"{this.baseAddress}{EncodedStringTable.LookupString(-2032431053)}";
        try
        {
            var message = new HttpRequestMessage();
            message.Method = HttpMethod.Get;
            message.RequestUri = new Uri(url);
            this.MessageLogged?.Invoke(url);
            var response = await this.httpClient.SendAsync(message);
            response.EnsureSuccessStatusCode();
            this.MessageLogged?.Invoke($"{url}{EncodedStringTable.LookupString(-2032513257)}{response.StatusCode.ToString()}");
            var printerStatus = await response.Content.ReadFromJsonAsync<FEvreViaStatus>();
            // A JSON null body deserializes to null and is reported as an error rather than
            // thrown.
            if (printerStatus == null)
            {
                return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431080));
            }
            // SetStatus receives the object before the fields below are filled in.
            this.SetStatus(printerStatus);
            printerStatus.PrinterType = EvreViaPrinterClient.GetPrinterType(printerStatus.serial);
            printerStatus.SerialNumber = printerStatus.serial;
            printerStatus.FirmWareVersion = printerStatus.software_version;
            printerStatus.IpAddress = this.baseAddress;
            printerStatus.CurrentFile = ListUtil.TextOf(printerStatus.selected_model_name);
            // Progress is exposed as a layer count out of a fixed 100, so a progress value of 42
            // shows as layer 42 of 100.
            printerStatus.TotalLayers = 100;
            printerStatus.CurrentLayer = printerStatus.progress;
            // Ready only when the status text equals one fixed value; a null status throws and is
            // reported through the catch.
            this.isReady = printerStatus.status.Equals(EncodedStringTable.LookupString(-2032431003));
            if (this.isReady)
            {
                printerStatus.CurrentLayer = printerStatus.progress;
                printerStatus.TotalLayers = 100;
                printerStatus.CurrentFile = ListUtil.TextOf(printerStatus.selected_model_name);
            }
            // Cleared on every successful poll.
            this.isBusy = false;
            this.GetErrorHandler()?.Invoke(this, EventArgs.Empty);
            return new OperationResult<bool>(true);
        }
        catch (Exception ex)
        {
            this.MessageLogged?.Invoke(url + EncodedStringTable.LookupString(-2032430810) + ex.Message);
            return new OperationResult<bool>(ex.Message);
        }
    }

    /// <summary>
    /// Loads the printer's print profiles by GETting the profile list. It then rebuilds both the
    /// private profiles list and the base class print profile list, so repeated calls add no
    /// duplicates.
    /// </summary>
    public override async Task<OperationResult<bool>> CalibrateAsync()
    {
        var url = $"{this.baseAddress}{EncodedStringTable.LookupString(-2032430712)}";
        try
        {
            var message = new HttpRequestMessage();
            message.Method = HttpMethod.Get;
            message.RequestUri = new Uri(url);
            this.MessageLogged?.Invoke(url);
            var response = await this.httpClient.SendAsync(message);
            response.EnsureSuccessStatusCode();
            this.MessageLogged?.Invoke($"{url}{EncodedStringTable.LookupString(-2032513257)}{response.StatusCode.ToString()}");
            var printerStatusResponse = await response.Content.ReadFromJsonAsync<FEvreViaProfileResponse>();
            if (printerStatusResponse == null)
            {
                return new OperationResult<bool>(EncodedStringTable.LookupString(-2032430727));
            }
            this.profiles.Clear();
            SetPrintProfiles(new List<FCore.fprinterconnect.FDevicePrintProfile>());
            // A response without a profiles list throws here and is reported through the catch.
            foreach (var item in printerStatusResponse.profiles)
            {
                // Layer height is parsed before the entry is stored, since the display name below
                // and SendFileAsync both read layerheight.
                item.ParseLayerHeight();
                this.profiles.Add(item);
                // Id is the profile id as text, which is what SendFileAsync compares its profileId
                // against.
                GetPrintProfiles().Add(new FCore.fprinterconnect.FDevicePrintProfile()
                {
                    Id = item.id.ToString(),
                    Name = $"{item.id}{EncodedStringTable.LookupString(-2032500816)}{item.name.ToString()}{EncodedStringTable.LookupString(-2032504282)}{item.layerheight.ToString(EncodedStringTable.LookupString(-2032503058))}{EncodedStringTable.LookupString(-2032430697)}",
                });
            }
            GetPrintFinishedHandler()?.Invoke(this, EventArgs.Empty);
            return new OperationResult<bool>(true);
        }
        catch (Exception ex)
        {
            this.MessageLogged?.Invoke(url + EncodedStringTable.LookupString(-2032430810) + ex.Message);
            return new OperationResult<bool>(ex.Message);
        }
    }

    /// <summary>
    /// Fetches the models stored under each profile, one GET per profile in list order. When no
    /// profiles are loaded it returns the same error text as a missing profile response, so
    /// CalibrateAsync must have succeeded first.
    /// </summary>
    public override async Task<OperationResult<bool>> SyncClockAsync()
    {
        // Holds the URL of the request in flight, so the catch logs which profile's request
        // failed.
        var url = string.Empty;
        if (this.profiles.Count == 0)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032430727));
        }
        try
        {
            // Warnings and models are replaced up front, so a failure partway leaves only the
            // entries gathered from earlier profiles. With two profiles holding 3 and 1 models,
            // each list ends with four entries.
            SetWarnings(new List<string>());
            this.models = new List<FCore.fprinterconnect.evrevia.FEvreViaModel>();
            foreach (var t in this.profiles)
            {
                url = $"{this.baseAddress}{EncodedStringTable.LookupString(-2032430783)}{t.id}";
                var message = new HttpRequestMessage(HttpMethod.Get, url);
                this.MessageLogged?.Invoke(url);
                var response = await this.httpClient.SendAsync(message);
                response.EnsureSuccessStatusCode();
                this.MessageLogged?.Invoke($"{url}{EncodedStringTable.LookupString(-2032513257)}{response.StatusCode.ToString()}");
                var modelResponse = await response.Content.ReadFromJsonAsync<FEvreViaModelResponse>();
                if (modelResponse == null)
                {
                    return new OperationResult<bool>(EncodedStringTable.LookupString(-2032430686));
                }
                foreach (var item in modelResponse.models)
                {
                    // The response carries no profile link of its own, so each model is tagged
                    // with the profile it was fetched for.
                    item.profile_id = t.id;
                    GetWarnings().Add(item.ToString());
                    this.models.Add(item);
                }
            }
            GetProgressHandler()?.Invoke(this, EventArgs.Empty);
            return new OperationResult<bool>(true);
        }
        catch (Exception ex)
        {
            this.MessageLogged?.Invoke(url + EncodedStringTable.LookupString(-2032430810) + ex.Message);
            return new OperationResult<bool>(ex.Message);
        }
    }

    /// <summary>
    /// Reads status and body before EnsureSuccessStatusCode so the catch can log both on a
    /// non-success code. If SendAsync itself throws, responseString is still null and only the URL
    /// and separator are logged.
    /// </summary>
    public override async Task<OperationResult<bool>> ResetAsync()
    {
        var url = $"{this.baseAddress}{EncodedStringTable.LookupString(-2032430796)}";
        string responseString = null;
        try
        {
            var message = new HttpRequestMessage(HttpMethod.Get, url);
            this.MessageLogged?.Invoke(url);
            var response = await this.httpClient.SendAsync(message);
            string statusCodeStr = response.StatusCode.ToString();
            responseString = await response.Content.ReadAsStringAsync();
            responseString = $"{statusCodeStr}{EncodedStringTable.LookupString(-2032513257)}{responseString}";
            response.EnsureSuccessStatusCode();
            this.MessageLogged?.Invoke($"{url}{EncodedStringTable.LookupString(-2032513257)}{responseString}");
            return new OperationResult<bool>(true);
        }
        catch (Exception ex)
        {
            this.MessageLogged?.Invoke($"{url}{EncodedStringTable.LookupString(-2032513257)}{responseString}");
            return new OperationResult<bool>(ex.Message);
        }
    }

    /// <summary>
    /// This connector offers no ports to choose from.
    /// </summary>
    public override List<string> GetAvailablePorts()
    {
        return new List<string>();
    }

    /// <summary>
    /// The two keys here are the same job names that SendFileAsync puts in the upload URL, chosen
    /// by file suffix.
    /// </summary>
    public override List<TemplateEntry> GetDeviceJobs()
    {
        return new List<TemplateEntry>()
        {
            new TemplateEntry(EncodedStringTable.LookupString(-2032511765), EncodedStringTable.LookupString(-2032511747)),
            new TemplateEntry(EncodedStringTable.LookupString(-2032512081), EncodedStringTable.LookupString(-2032430880)),
        };
    }

    /// <summary>
    /// Called by SendFileAsync after the upload, with the file hash. Only the status code decides
    /// success; the body is kept just for the log.
    /// </summary>
    private async Task<OperationResult<bool>> FetchDeviceInfoAsync(string md5)
    {
        string url = $"{this.baseAddress}{EncodedStringTable.LookupString(-2032430375)}{md5}";
        string responseString = string.Empty;
        try
        {
            var message = new HttpRequestMessage();
            message.Method = HttpMethod.Get;
            message.RequestUri = new Uri(url);
            this.MessageLogged?.Invoke(url);
            var response = await this.httpClient.SendAsync(message);
            string statusCodeStr = response.StatusCode.ToString();
            responseString = await response.Content.ReadAsStringAsync();
            responseString = $"{statusCodeStr}{EncodedStringTable.LookupString(-2032513257)}{responseString}";
            response.EnsureSuccessStatusCode();
            this.MessageLogged?.Invoke($"{url}{EncodedStringTable.LookupString(-2032513257)}{responseString}");
            return new OperationResult<bool>(true);
        }
        catch (Exception ex)
        {
            this.MessageLogged?.Invoke($"{url}{EncodedStringTable.LookupString(-2032430810)}{ex.Message}{EncodedStringTable.LookupString(-2032513257)}{responseString}");
            return new OperationResult<bool>(ex.Message);
        }
    }

    /// <summary>
    /// Final step of SendFileAsync: a POST with no body whose URL carries the hash, the URL-encoded
    /// file name and the profile id. A null profileId leaves that part of the query empty.
    /// </summary>
    private async Task<OperationResult<bool>> PostUploadAsync(string md5, string fileName, string profileId)
    {
        string url = $"{this.baseAddress}{EncodedStringTable.LookupString(-2032430618)}{md5}{EncodedStringTable.LookupString(-2032430651)}{System.Web.HttpUtility.UrlEncode(fileName)}{EncodedStringTable.LookupString(-2032430633)}{profileId}";
        string responseString = string.Empty;
        try
        {
            var message = new HttpRequestMessage();
            message.Method = HttpMethod.Post;
            message.RequestUri = new Uri(url);
            this.MessageLogged?.Invoke(url);
            var response = await this.httpClient.SendAsync(message);
            string statusCodeStr = response.StatusCode.ToString();
            responseString = await response.Content.ReadAsStringAsync();
            responseString = $"{statusCodeStr}{EncodedStringTable.LookupString(-2032513257)}{responseString}";
            response.EnsureSuccessStatusCode();
            this.MessageLogged?.Invoke($"{url}{EncodedStringTable.LookupString(-2032513257)}{responseString}");
            return new OperationResult<bool>(true);
        }
        catch (Exception ex)
        {
            this.MessageLogged?.Invoke($"{url}{EncodedStringTable.LookupString(-2032430810)}{ex.Message}{EncodedStringTable.LookupString(-2032513257)}{Environment.NewLine}{EncodedStringTable.LookupString(-2032431070)}{responseString}");
            return new OperationResult<bool>(ex.Message);
        }
    }

    /// <summary>
    /// Uploads in three requests and stops at the first failure: the file bytes POSTed with their
    /// hash and job name, a GET keyed by the hash, then a POST naming the file and profile. Checks
    /// before the try return localized messages. Errors inside it return the exception text with
    /// any response text appended, or the cancel message when cancelled.
    /// </summary>
    public override async Task<OperationResult<bool>> SendFileAsync(LogCallback cmd, string inputFile, string options = null, string profileId = null)
    {
        var requestUrl = string.Empty;
        string responseString = null;
        bool isRunning = false;
        if (string.IsNullOrEmpty(inputFile) || !File.Exists(inputFile)) return new OperationResult<bool>(LocalizedStrings.LocalizedText2032484754());
        if (!FileSystemHelper.IsFile(inputFile)) return new OperationResult<bool>(LocalizedStrings.LocalizedText3133());
        // Only files with this suffix are checked against a profile. For them profileId must match
        // a loaded profile id, compared as text.
        if (inputFile.ToLower().EndsWith(EncodedStringTable.LookupString(-2032505003)))
        {
            float layerHeightFile = SliceFileImporter.ReadLayerThickness(inputFile);
            var profile = this.profiles.FirstOrDefault(p => p.id.ToString().Equals(profileId));
            if (profile == null) return new OperationResult<bool>(LocalizedStrings.LocalizedText1172() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText243());
            // Both in µm (the profile's from its name, 25 to 200), compared within 0.01.
            if (Math.Abs(profile.layerheight - layerHeightFile) > 0.01f) return new OperationResult<bool>(LocalizedStrings.ResourceText165());
        }
        requestUrl = string.Empty;
        // A fresh source for each upload. Cancelling it aborts PostAsync, and the check after the
        // catch also turns a cancel that arrives after the requests into the cancel result.
        this.cancelSource = new CancellationTokenSource();
        this.cancelToken = this.cancelSource.Token;
        isRunning = true;
        try
        {
            string md5 = string.Empty;
            // The file is read once here for its hash and opened again below for the upload. The
            // hash, as lowercase hex text, keys all three requests.
            using (var md5CalculateRes = MD5.Create())
            {
                using (var stream = File.OpenRead(inputFile))
                {
                    var hash = md5CalculateRes.ComputeHash(stream);
                    md5 = BitConverter.ToString(hash).Replace(EncodedStringTable.LookupString(-2032513267), String.Empty).ToLowerInvariant();
                }
            }
            var nameStr = EncodedStringTable.LookupString(-2032512081);
            // The job name sent with the upload depends only on the suffix, not on the rest of the
            // file name.
            if (inputFile.ToLower().EndsWith(EncodedStringTable.LookupString(-2032513124))) nameStr = EncodedStringTable.LookupString(-2032511765);

            requestUrl = $"{this.baseAddress}{EncodedStringTable.LookupString(-2032430988)}{md5}{EncodedStringTable.LookupString(-2032431020)}{System.Web.HttpUtility.UrlEncode(nameStr)}";
            // The full request URL goes through the same check ConnectAsync uses on the address;
            // non-empty text aborts before any bytes are sent.
            string apiDataMd5Test = this.PrependHeader(requestUrl);

            if(!string.IsNullOrEmpty(apiDataMd5Test))
            {
                return new OperationResult<bool>(apiDataMd5Test);
            }

            using (var fileStream = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
            using (var content = new StreamContent(fileStream))
            {
                this.MessageLogged?.Invoke(requestUrl);
                // The progress tracker runs on its own task and reads isRunning by reference; the
                // flag is cleared once PostAsync returns or throws.
                new Task(() => this.TrackStreamProgress(fileStream, cmd, ref isRunning)).Start();

                var response = await this.httpClient.PostAsync(requestUrl, content, this.cancelToken);

                isRunning = false;
                var responseStatuscode = response.StatusCode.ToString();
                // The body is read before EnsureSuccessStatusCode, so a rejected upload still
                // reports its status and body through the catch.
                var responseString2 = await response.Content.ReadAsStringAsync();
                responseString = $"{responseStatuscode}{EncodedStringTable.LookupString(-2032513257)}{responseString2}";
                response.EnsureSuccessStatusCode();
                this.MessageLogged?.Invoke($"{requestUrl}{EncodedStringTable.LookupString(-2032513257)}{responseString}");
            }

            var inputFilename = System.IO.Path.GetFileName(inputFile);
            var result = await this.FetchDeviceInfoAsync(md5);
            if (!result.GetResult()) return result;

            result = await this.PostUploadAsync(md5, inputFilename, profileId);
            if (!result.GetResult()) return result;
        }
        catch (Exception ex)
        {
            // responseString is null when the failure came before any response, and the returned
            // text is then just the exception message.
            isRunning = false;
            if(this.cancelToken.IsCancellationRequested)
            {
                return new OperationResult<bool>(LocalizedStrings.rgr());
            }
            this.MessageLogged?.Invoke(EncodedStringTable.LookupString(-2032430941) + ex.Message + EncodedStringTable.LookupString(-2032513257) + responseString);
            return new OperationResult<bool>(ex.Message + responseString);
        }
        if (this.cancelToken.IsCancellationRequested)
        {
            return new OperationResult<bool>(LocalizedStrings.rgr());
        }
        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Maps a serial to a type string by its leading characters. A leading '0' switches on the
    /// third character, so "0x5" and "5" map alike; otherwise the first character decides, with '8'
    /// and '9' also needing a specific second character. A serial such as "83x" falls through to
    /// the final return rather than the default, and a null or too-short serial throws.
    /// </summary>
    private static string GetPrinterType(string val) //printer type
    {
        if (val[0] == '0')
        {
            switch (val[2])
            {
                default:
                    return EncodedStringTable.LookupString(-2032431321);
                case '5':
                    return EncodedStringTable.LookupString(-2032431316);
                case '6':
                    return EncodedStringTable.LookupString(-2032430884);
                case '7':
                    return EncodedStringTable.LookupString(-2032430903);
            }
        }
        else
        {
            switch (val[0])
            {
                case '8':
                    switch (val[1])
                    {
                        case '1':
                            return EncodedStringTable.LookupString(-2032431302);
                        case '4':
                            return EncodedStringTable.LookupString(-2032431351);
                    }
                    break;
                case '9':
                    if (val[1] == '4')
                        return EncodedStringTable.LookupString(-2032431333);
                    break;
                case '5':
                    return EncodedStringTable.LookupString(-2032431316);
                case '6':
                    return EncodedStringTable.LookupString(-2032430884);
                case '7':
                    return EncodedStringTable.LookupString(-2032430903);
                default:
                    return EncodedStringTable.LookupString(-2032431321);
            }
            return EncodedStringTable.LookupString(-2032431259);
        }
    }
}
