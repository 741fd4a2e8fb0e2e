/*
 * Drives a networked resin printer over HTTP as a DeviceConnector. ConnectAsync builds the base
 * url, and every later request appends a path to it. Commands go through SendCommandAsync as
 * POSTs, and each successful command is followed by FetchStatusAsync, which refreshes the shared
 * state, isProcessing, isReady and isBusy fields. The pause, resume, start and upload methods poll
 * that status every 4 seconds for up to 180 seconds. The isReady and isBusy flags gate which of
 * these methods may run next. SyncClockAsync reads the device's file listing into the warnings
 * list, and the file-selection methods call it after they succeed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using FCore.fprinterconnect.miicraft;

#nullable enable

/// <summary>
/// Each public operation reports failure as an OperationResult carrying a message instead of
/// throwing, because exceptions are caught and logged through MessageLogged.
/// </summary>
internal sealed class MiiCraftPrinter : DeviceConnector
{
    /// <summary>
    /// The client class to connect.
    /// </summary>
    private HttpClient httpClient = new HttpClient();

    /// <summary>
    /// The request url.
    /// </summary>
    private string url;

    /// <summary>
    /// The status of MiiCraft
    /// </summary>
    private FMiiCraftState state;

    /// <summary>
    /// Is print job
    /// </summary>
    private bool isProcessing;

    /// <summary>
    /// The firmware version.
    /// </summary>
    private FMiiCraftFwVersion firmwareVersion;

    #region Communication Commands

    public override async Task<OperationResult<bool>> FetchStatusAsync()
    {
        // GETs the status endpoint and deserializes the JSON into the connector's status report
        // and fields.
        var statusUrl = url + EncodedStringTable.LookupString(-2032434218);
        var responseText = String.Empty;

        try
        {
            var request = new HttpRequestMessage();
            request.Method = HttpMethod.Get;
            request.RequestUri = new Uri(statusUrl);
            MessageLogged?.Invoke(statusUrl);
            var response = await httpClient.SendAsync(request);
            {
                responseText += response.StatusCode.ToString() + EncodedStringTable.LookupString(-2032513257) + (int)response.StatusCode;
                // A non-success status throws here, and the catch below turns it into a failed
                // result with the exception message.
                response.EnsureSuccessStatusCode();

                MessageLogged?.Invoke(statusUrl + EncodedStringTable.LookupString(-2032513257) + responseText);

                var status = await response.Content.ReadFromJsonAsync<FMiiCraftStatus>();

                // An empty or null JSON body deserializes to null, which is reported as a failure
                // rather than dereferenced.
                if (status == null)
                {
                    return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431080));
                }

                var report = new PrinterStatusReport();
                // The report's error code is filled from initial_curing_time and its status
                // message from the zip file name. UploadAsync later reads both back as the job
                // parameter and the file to select.
                report.SetErrorCode(status.print.initial_curing_time);
                report.SetStatusMessage(ListUtil.TextOf(status.print.zipfile_name));
                report.SetMiiCraftState((FMiiCraftState)status.print.state);
                report.FirmWareVersion = status.print.device_param.FW_version + EncodedStringTable.LookupString(-2032513257) + status.print.device_param.FW_revision;
                report.SerialNumber = status.print.device_param.serial_number;
                report.PrinterType = status.print.model_name + EncodedStringTable.LookupString(-2032513250) + status.print.device_param.name + EncodedStringTable.LookupString(-2032509569);

                // The shared fields must be updated before SetStatus and the handler run, so the
                // polling loops see fresh values on their next check.
                state = report.GetMiiCraftState();
                isProcessing = status.print.is_processing_state == 1;

                SetStatus(report);
                UpdateFirmwareVersion(status.print.device_param);

                // isReady is only set to true here and is never cleared by this method. Only
                // PauseAsync clears it.
                if (report.GetMiiCraftState() == FMiiCraftState.Preparing || report.GetMiiCraftState() == FMiiCraftState.Printing ||
                    report.GetMiiCraftState() == FMiiCraftState.Pause || report.GetMiiCraftState() == FMiiCraftState.Inspection ||
                    report.GetMiiCraftState() == FMiiCraftState.Continue)
                {
                    isReady = true;
                }

                if (report.GetMiiCraftState() == FMiiCraftState.Pause)
                {
                    isBusy = true;
                }

                GetErrorHandler()?.Invoke(this, EventArgs.Empty);
                return new OperationResult<bool>(true);
            }
        }
        catch (Exception e)
        {
            MessageLogged?.Invoke(statusUrl + EncodedStringTable.LookupString(-2032430810) + e.Message);
            return new OperationResult<bool>(e.Message);
        }
    }

    /// <summary>
    /// GETs the device's file listing and stores the matching file names in the warnings list.
    /// </summary>
    public override async Task<OperationResult<bool>> SyncClockAsync()
    {
        var listUrl = url + EncodedStringTable.LookupString(-2032433836);

        // Firmware classified as fw560_t8_OrHigher uses a different listing path. Every other
        // classification keeps the first path.
        if (firmwareVersion == FMiiCraftFwVersion.fw560_t8_OrHigher)
        {
            listUrl = url + EncodedStringTable.LookupString(-2032433729);
        }

        var responseText = string.Empty;

        try
        {
            var request = new HttpRequestMessage();
            request.Method = HttpMethod.Get;
            request.RequestUri = new Uri(listUrl);
            MessageLogged?.Invoke(listUrl);
            var response = await httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();
            var content = await response.Content.ReadAsStringAsync();

            if (content == null)
            {
                return new OperationResult<bool>(EncodedStringTable.LookupString(-2032431080));
            }

            // The list is replaced before parsing, so it holds only the files from this listing.
            SetWarnings(new List<string>());

            // The non-greedy groups capture each anchor's href and link text separately, even when
            // several anchors share one line.
            var matches = new Regex(@"<a href=""(?<item>(.*?))"">(?<name>(.*?))</a>").Matches(content);

            foreach (Match match in matches)
            {
                var item = match.Groups["item"].Value;
                _ = match.Groups["name"].Value;

                // Keeps hrefs that do not begin with the excluded prefix and that end with the
                // job-file suffix. The same suffix is checked by SendFileAsync and
                // SetTemperatureAsync. Kept names are URL-decoded, so "a%20b" becomes "a b".
                if (!item.StartsWith(EncodedStringTable.LookupString(-2032513910)) && item.EndsWith(EncodedStringTable.LookupString(-2032433908)))
                {
                    var fileName = HttpUtility.UrlDecode(item);
                    GetWarnings().Add(fileName);
                }
            }

            responseText = responseText + response.StatusCode.ToString() + EncodedStringTable.LookupString(-2032513257) + (int)response.StatusCode;

            MessageLogged?.Invoke(listUrl + EncodedStringTable.LookupString(-2032513257) + responseText);
            GetProgressHandler()?.Invoke(this, EventArgs.Empty);
            return new OperationResult<bool>(true);
        }
        catch (Exception e)
        {
            MessageLogged?.Invoke(listUrl + EncodedStringTable.LookupString(-2032433707) + e.Message);
            return new OperationResult<bool>(e.Message);
        }
    }

    /// <summary>
    /// Allowed only while isReady is set. It sends the pause command, then polls until the state
    /// reaches the enum's zero value.
    /// </summary>
    public override async Task<OperationResult<bool>> PauseAsync()
    {
        if (!isReady)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032432569));
        }

        var commandResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032434203), null);

        if (!commandResult.GetResult())
        {
            return commandResult;
        }

        var elapsed = 0;
        var interval = 4;
        var timeout = 180;

        // With a 4 second interval and a 180 second limit, the loop polls at most 45 times
        // (elapsed 0, 4, …, 176). When the limit is reached the method still continues to clear
        // isReady and return success.
        while (elapsed < timeout && state != default(FMiiCraftState))
        {
            MessageLogged?.Invoke(EncodedStringTable.LookupString(-2032432558) + state + EncodedStringTable.LookupString(-2032509674) + elapsed + EncodedStringTable.LookupString(-2032513870) + timeout);

            // A failed status poll ends the wait at once and returns that failure.
            var statusResult = await FetchStatusAsync();

            if (!statusResult.GetResult())
            {
                return statusResult;
            }

            elapsed += interval;
            await Task.Delay(interval * 1000);
        }

        isReady = false;

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Refused while isBusy is set, which FetchStatusAsync sets for a paused state. It sends the
    /// resume command, waits while the device reports processing, and then sets isBusy.
    /// </summary>
    public override async Task<OperationResult<bool>> ResumeAsync()
    {
        if (isBusy)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032432279));
        }

        var commandResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032434155), null);

        if (!commandResult.GetResult())
        {
            return commandResult;
        }

        var elapsed = 0;
        var interval = 4;
        var timeout = 180;

        while (elapsed < timeout && isProcessing)
        {
            MessageLogged?.Invoke(EncodedStringTable.LookupString(-2032432266) + state + EncodedStringTable.LookupString(-2032509674) + elapsed + EncodedStringTable.LookupString(-2032513870) + timeout);

            var statusResult = await FetchStatusAsync();

            if (!statusResult.GetResult())
            {
                return statusResult;
            }

            elapsed += interval;
            await Task.Delay(interval * 1000);
        }

        isBusy = true;

        return new OperationResult<bool>(true);
    }

    #endregion

    #region Print Job API

    /// <summary>
    /// Requires isBusy and clears it once the processing wait ends, so it follows ResumeAsync in
    /// the flag sequence.
    /// </summary>
    public override async Task<OperationResult<bool>> StartPrintAsync()
    {
        if (!isBusy)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032432304));
        }

        var commandResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032434075), null);

        if (!commandResult.GetResult())
        {
            return commandResult;
        }

        var elapsed = 0;
        var interval = 4;
        var timeout = 180;

        while (elapsed < timeout && isProcessing)
        {
            MessageLogged?.Invoke(EncodedStringTable.LookupString(-2032434058) + state + EncodedStringTable.LookupString(-2032509674) + elapsed + EncodedStringTable.LookupString(-2032513870) + timeout);

            var statusResult = await FetchStatusAsync();

            if (!statusResult.GetResult())
            {
                return statusResult;
            }

            elapsed += interval;
            await Task.Delay(interval * 1000);
        }

        isBusy = false;

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Sends a preparatory command first. If that command succeeds, it sends one of two commands
    /// chosen by enabled. A failure in either step is returned unchanged.
    /// </summary>
    public override async Task<OperationResult<bool>> PrintLayerAsync(LightMode mode, bool enabled = true,
        float printZHeight = 0)
    {
        var prepareResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032434140), null);

        if (!prepareResult.GetResult())
        {
            return prepareResult;
        }

        var command = EncodedStringTable.LookupString(-2032434123);

        if (!enabled)
        {
            command = EncodedStringTable.LookupString(-2032434171);
        }

        var commandResult = await SendCommandAsync(command, null);

        if (!commandResult.GetResult())
        {
            return commandResult;
        }

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Refused while isReady is set. It uses the last status report, so FetchStatusAsync must have
    /// run before this is called.
    /// </summary>
    public override async Task<OperationResult<bool>> UploadAsync(string? fileName = null)
    {
        if (isReady)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032432637));
        }

        var status = (PrinterStatusReport)GetStatus();

        // An empty zip file name means no job is known to the device.
        if (string.IsNullOrEmpty(status.GetStatusMessage()))
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032433972));
        }

        // A zero value in the error code (initial_curing_time) is rejected, and the message
        // includes the file name.
        if (status.GetErrorCode() == 0)
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032434377) + status.GetStatusMessage() + EncodedStringTable.LookupString(-2032434334));
        }

        // Selects the file named in the status report before the command whose body embeds the
        // error code value.
        var selectResult = await SetTemperatureAsync(status.GetStatusMessage());

        if (!selectResult.GetResult())
        {
            return selectResult;
        }

        var printResult = await SendCommandAsync(
            EncodedStringTable.LookupString(-2032434361),
            EncodedStringTable.LookupString(-2032434345) + status.GetErrorCode() + EncodedStringTable.LookupString(-2032434250));

        if (!printResult.GetResult())
        {
            return printResult;
        }

        var elapsed = 0;
        var interval = 4;
        var timeout = 180;

        // Waits up to 180 seconds for the Printing state. If the state drops to the enum's zero
        // value, the method stops with an error.
        while (elapsed < timeout && state != FMiiCraftState.Printing)
        {
            MessageLogged?.Invoke(EncodedStringTable.LookupString(-2032432534) + state + EncodedStringTable.LookupString(-2032509674) + elapsed + EncodedStringTable.LookupString(-2032513870) + timeout);

            var statusResult = await FetchStatusAsync();

            if (!statusResult.GetResult())
            {
                return statusResult;
            }

            if (state == default(FMiiCraftState))
            {
                return new OperationResult<bool>(EncodedStringTable.LookupString(-2032434290));
            }

            elapsed += interval;
            await Task.Delay(interval * 1000);
        }

        // isReady is set only after the wait ends without a failure.
        isReady = true;

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Sends two commands in a fixed order. The second is skipped if the first fails.
    /// </summary>
    public override async Task<OperationResult<bool>> FinishAsync()
    {
        var stopResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032434188), null);

        if (!stopResult.GetResult())
        {
            return stopResult;
        }

        var finishResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032434236), null);

        if (!finishResult.GetResult())
        {
            return finishResult;
        }

        return new OperationResult<bool>(true);
    }

    #endregion

    #region File API

    /// <summary>
    /// Uploads a local job file as multipart form data, selects it on the device, and then
    /// refreshes the file listing.
    /// </summary>
    public override async Task<OperationResult<bool>> SendFileAsync(LogCallback source, string filePath, string? serverFileName = null,
        string? destFolder = null)
    {
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032434649));
        }

        // Only files ending with the job-file suffix are accepted. SetSpeedAsync and this method
        // strip that suffix when building the selection body.
        if (!filePath.EndsWith(EncodedStringTable.LookupString(-2032433908)))
        {
            return new OperationResult<bool>(EncodedStringTable.LookupString(-2032434679));
        }

        var uploadUrl = url + EncodedStringTable.LookupString(-2032434582);

        var fileName = Path.GetFileName(filePath);

        var headerError = PrependHeader(uploadUrl);
        if (!string.IsNullOrEmpty(headerError))
        {
            return new OperationResult<bool>(headerError);
        }

        // A fresh token source per upload, stored on the connector, so a cancellation requested
        // during this upload is seen by the checks below.
        cancelSource = new CancellationTokenSource();
        cancelToken = cancelSource.Token;

        var isUploading = true;
        var responseText = string.Empty;

        try
        {
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (var content =
                    new MultipartFormDataContent(EncodedStringTable.LookupString(-2032483884) + DateTime.Now.Ticks))
                {
                    content.Add(new StreamContent(stream), EncodedStringTable.LookupString(-2032434561), fileName);

                    MessageLogged?.Invoke(uploadUrl);

                    // Progress tracking runs on a separate task while PostAsync reads the same
                    // stream. It receives isUploading by reference, and the lines below clear that
                    // flag after the post and in the catch.
                    new Task(() => TrackStreamProgress(stream, source, ref isUploading)).Start();

                    var response = await httpClient.PostAsync(uploadUrl, content, cancelToken);
                    // The body is read before EnsureSuccessStatusCode, so the failure log below
                    // includes the device's reply.
                    responseText = responseText + response.StatusCode.ToString() + EncodedStringTable.LookupString(-2032513257) +
                                   ((int)response.StatusCode).ToString() + EncodedStringTable.LookupString(-2032513939) +
                                   await response.Content.ReadAsStringAsync();

                    response.EnsureSuccessStatusCode();

                    MessageLogged?.Invoke(uploadUrl + EncodedStringTable.LookupString(-2032513257) + responseText);
                }

                isUploading = false;
            }
        }
        catch (Exception e)
        {
            isUploading = false;

            // When the token was cancelled, the exception is reported as the cancellation message
            // instead of the exception text.
            if (cancelToken.IsCancellationRequested)
            {
                return new OperationResult<bool>(LocalizedStrings.rgr());
            }

            MessageLogged?.Invoke(EncodedStringTable.LookupString(-2032430941) + e.Message + Environment.NewLine + responseText);
            return new OperationResult<bool>(e.Message);
        }

        if (cancelToken.IsCancellationRequested)
        {
            return new OperationResult<bool>(LocalizedStrings.rgr());
        }

        // The selection body wraps the file name with its suffix removed, so a name like "part"
        // plus the suffix becomes "part".
        var body = EncodedStringTable.LookupString(-2032434615) + fileName.Replace(EncodedStringTable.LookupString(-2032433908), string.Empty) +
                   EncodedStringTable.LookupString(-2032433913);

        var selectResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032433818), body);

        if (!selectResult.GetResult())
        {
            return selectResult;
        }

        if (cancelToken.IsCancellationRequested)
        {
            return new OperationResult<bool>(LocalizedStrings.rgr());
        }

        // After selection, the warnings list is refreshed so it includes the uploaded file.
        var listResult = await SyncClockAsync();

        if (!listResult.GetResult())
        {
            return listResult;
        }

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// Posts to the same command path as SendFileAsync's selection but with a different body
    /// prefix, and then refreshes the listing.
    /// </summary>
    public override async Task<OperationResult<bool>> SetSpeedAsync(string fileName)
    {
        var body = EncodedStringTable.LookupString(-2032433875) + fileName.Replace(EncodedStringTable.LookupString(-2032433908), string.Empty) +
                   EncodedStringTable.LookupString(-2032433913);
        var selectResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032433818), body);

        if (!selectResult.GetResult())
        {
            return selectResult;
        }

        var listResult = await SyncClockAsync();

        if (!listResult.GetResult())
        {
            return listResult;
        }

        return new OperationResult<bool>(true);
    }

    public override async Task<OperationResult<bool>> SetTemperatureAsync(string fileName)
    {
        // Appends the job-file suffix when it is missing, so both "part" and "part" plus the
        // suffix produce the same body.
        if (!fileName.EndsWith(EncodedStringTable.LookupString(-2032433908)))
        {
            fileName = fileName + EncodedStringTable.LookupString(-2032433908);
        }

        var body = EncodedStringTable.LookupString(-2032434095) + fileName + EncodedStringTable.LookupString(-2032433987);
        var selectResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032434027), body);

        if (!selectResult.GetResult())
        {
            return selectResult;
        }

        var listResult = await SyncClockAsync();

        if (!listResult.GetResult())
        {
            return listResult;
        }

        return new OperationResult<bool>(true);
    }

    /// <summary>
    /// An address containing the marker string is used as given. Any other address goes through
    /// NormalizeAddress with port 8080. Either way the separator is appended when missing.
    /// </summary>
    public override async Task<OperationResult<bool>> ConnectAsync(string address)
    {
        if (address.Contains(EncodedStringTable.LookupString(-2032433460)))
        {
            url = address;

            if (!url.EndsWith(EncodedStringTable.LookupString(-2032513870)))
            {
                url = url + EncodedStringTable.LookupString(-2032513870);
            }
        }
        else
        {
            url = NormalizeAddress(address, 8080);

            if (!url.EndsWith(EncodedStringTable.LookupString(-2032513870)))
            {
                url = url + EncodedStringTable.LookupString(-2032513870);
            }
        }

        // A non-empty string from PrependHeader is treated as an error message, and the connection
        // attempt stops there.
        var headerError = PrependHeader(url);

        if (!string.IsNullOrEmpty(headerError))
        {
            return new OperationResult<bool>(headerError);
        }

        var connectResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032433442), null);

        if (!connectResult.GetResult())
        {
            return connectResult;
        }

        var listResult = await SyncClockAsync();

        if (!listResult.GetResult())
        {
            return listResult;
        }

        // isConnected is set only after both the connect command and the listing succeed.
        isConnected = true;

        return new OperationResult<bool>(true);
    }

    public override async Task<OperationResult<bool>> DisconnectAsync()
    {
        var disconnectResult = await SendCommandAsync(EncodedStringTable.LookupString(-2032433845), null);

        if (!disconnectResult.GetResult())
        {
            return disconnectResult;
        }

        // isConnected stays set when the disconnect command fails.
        isConnected = false;

        return new OperationResult<bool>(true);
    }

    #endregion

    /// <summary>
    /// Returns a new empty list on every call.
    /// </summary>
    public override List<string> GetAvailablePorts()
    {
        return new List<string>();
    }

    /// <summary>
    /// Returns a single job entry built from two table strings.
    /// </summary>
    public override List<TemplateEntry> GetDeviceJobs()
    {
        return new List<TemplateEntry>()
        {
            new TemplateEntry(EncodedStringTable.LookupString(-2032434551), EncodedStringTable.LookupString(-2032434557))
        };
    }

    /// <summary>
    /// Parses FW_version as four dot-separated integers and combines them into one number. It
    /// returns without change when there are not exactly four parts or any part fails to parse.
    /// </summary>
    private void UpdateFirmwareVersion(FMiiCraftDeviceParam deviceParam)
    {
        var version = deviceParam.FW_version;

        var parts = version.Split('.', StringSplitOptions.None);

        if (parts.Length != 4)
        {
            return;
        }

        var major = 0;
        var minor = 0;
        var patch = 0;
        var build = 0;

        if (!int.TryParse(parts[0], out major) || !int.TryParse(parts[1], out minor) ||
            !int.TryParse(parts[2], out patch) || !int.TryParse(parts[3].Replace(EncodedStringTable.LookupString(-2032434511),
                string.Empty), out build))
        {
            return;
        }

        var versionNumber = major * 1000 + minor * 100 + patch * 10 + build;

        // Only values up to 5602 change the field. For higher versions the field keeps its
        // previous value.
        if (versionNumber <= 5602)
        {
            firmwareVersion = FMiiCraftFwVersion.fw560_t2_OrLower;
        }
    }

    /// <summary>
    /// POSTs to url plus path, with the body as string content only when it is non-empty. On
    /// success it refreshes status through FetchStatusAsync, so the status fields are current for
    /// the caller's next check.
    /// </summary>
    private async Task<OperationResult<bool>> SendCommandAsync(string path, string? body)
    {
        var requestUrl = url + path;
        var responseText = string.Empty;

        try
        {
            var request = new HttpRequestMessage();
            request.Method = HttpMethod.Post;
            request.RequestUri = new Uri(requestUrl);

            MessageLogged?.Invoke(requestUrl);

            if (!string.IsNullOrEmpty(body))
            {
                request.Content = new StringContent(body);
                MessageLogged?.Invoke(body);
            }

            var response = await httpClient.SendAsync(request);

            // The body is captured before EnsureSuccessStatusCode, so a failed request still logs
            // the device's reply in the catch.
            responseText = responseText + response.StatusCode.ToString() + EncodedStringTable.LookupString(-2032513257) +
                           ((int)response.StatusCode).ToString() + EncodedStringTable.LookupString(-2032513939) +
                           await response.Content.ReadAsStringAsync();

            response.EnsureSuccessStatusCode();

            MessageLogged?.Invoke(requestUrl + EncodedStringTable.LookupString(-2032513257) + responseText);

            // A command that succeeded but is followed by a failed status fetch is reported as a
            // failure.
            var statusResult = await FetchStatusAsync();

            if (!statusResult.GetResult())
            {
                return statusResult;
            }

            return new OperationResult<bool>(true);
        }
        catch (Exception e)
        {
            MessageLogged?.Invoke(requestUrl + EncodedStringTable.LookupString(-2032433707) + e.Message + Environment.NewLine + responseText);
            return new OperationResult<bool>(e.Message);
        }
    }
}
