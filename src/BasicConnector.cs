/*
 * Uploads one file to a network device with an HTTP multipart POST. ConnectAsync never contacts
 * the device: it only normalizes and checks the address, then stores it. SendFileAsync therefore
 * needs a successful ConnectAsync first, because it builds its URL from the stored hostname.
 * SendFileAsync uses the machine's DeviceConnectorParam1-3 settings to extend the URL, rename the
 * file field and add an optional comment field. A background task reports progress from the same
 * file stream. Errors raised during the post, and cancellation, are returned as failed
 * OperationResult values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

internal sealed class BasicConnector : DeviceConnector
{
    /// <summary>
    /// One client is kept for the connector's lifetime and reused for every upload.
    /// </summary>
    private HttpClient httpClient = new HttpClient();
    /// <summary>
    /// Set only by a successful ConnectAsync, and read by SendFileAsync as the base URL.
    /// </summary>
    private string hostname;

    public override List<TemplateEntry> GetDeviceJobs()
    {
        return new List<TemplateEntry>();
    }

    public override async Task<OperationResult<bool>> ConnectAsync(string address)
    {
        // The address is normalized first, so the same string is both checked and stored.
        address = NormalizeAddress(address, -1);
        // PrependHeader signals failure with non-empty text. On failure, hostname and isConnected
        // keep their previous values.
        string error = PrependHeader(address);
        if (!string.IsNullOrEmpty(error))
        {
            return new OperationResult<bool>(error);
        }
        hostname = address;
        isConnected = true;
        return new OperationResult<bool>(true);
    }

    public override async Task<OperationResult<bool>> DisconnectAsync()
    {
        isConnected = false;
        return new OperationResult<bool>(true);
    }

    public override List<string> GetAvailablePorts()
    {
        // A new list of three fixed entries is built on each call.
        var ret = new List<string> { EncodedStringTable.LookupString(-2032431491), EncodedStringTable.LookupString(-2032431497), EncodedStringTable.LookupString(-2032431534) };
        return ret;
    }

    public override async Task<OperationResult<bool>> SendFileAsync(LogCallback progressCallback, string filePath, string comment = null, string metajson = null)
    {
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
        {
            return new OperationResult<bool>(LocalizedStrings.LocalizedText2032484754());
        }
        if (!FileSystemHelper.IsFile(filePath))
        {
            return new OperationResult<bool>(LocalizedStrings.LocalizedText3133());
        }

        string url = hostname;
        // The suffix is added only when it is missing, so it is never doubled.
        if (!url.EndsWith(EncodedStringTable.LookupString(-2032513870)))
        {
            url = url + EncodedStringTable.LookupString(-2032513870);
        }
        if (!string.IsNullOrEmpty(SceneState.GetMachine().DeviceConnectorParam1))
        {
            url = url + SceneState.GetMachine().DeviceConnectorParam1;
        }

        // The full URL is checked again because Param1 may have extended it.
        string error = PrependHeader(url);
        if (!string.IsNullOrEmpty(error))
        {
            return new OperationResult<bool>(error);
        }

        // A new token source is made for each upload, so a cancellation from an earlier upload
        // does not carry over.
        cancelSource = new CancellationTokenSource();
        cancelToken = cancelSource.Token;

        string fieldName = EncodedStringTable.LookupString(-2032431592);
        if (!string.IsNullOrEmpty(SceneState.GetMachine().DeviceConnectorParam2))
        {
            fieldName = SceneState.GetMachine().DeviceConnectorParam2;
        }
        string fileName = Path.GetFileName(filePath);

        // Set to false once the upload ends, whether it succeeded or failed. It is passed by
        // reference, so the progress task sees the change.
        bool uploading = true;
        try
        {
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // Adding the current ticks makes the boundary differ from one upload to the next.
                using (MultipartFormDataContent content = new MultipartFormDataContent(EncodedStringTable.LookupString(-2032483884) + DateTime.Now.Ticks.ToString()))
                {
                    content.Add(new StreamContent(stream), fieldName, fileName);
                    // The comment is sent only when both Param3, which names its field, and the
                    // comment are non-empty.
                    if (!string.IsNullOrEmpty(SceneState.GetMachine().DeviceConnectorParam3) && !string.IsNullOrEmpty(comment))
                    {
                        content.Add(new StringContent(comment), SceneState.GetMachine().DeviceConnectorParam3);
                    }
                    MessageLogged?.Invoke(url);
                    new Task(() => TrackStreamProgress(stream, progressCallback, ref uploading)).Start();
                    HttpResponseMessage response = await httpClient.PostAsync(url, content, cancelToken);
                    // A non-success status throws, and the catch below turns it into an error
                    // result.
                    response.EnsureSuccessStatusCode();
                    MessageLogged?.Invoke(url + EncodedStringTable.LookupString(-2032431505));
                }
                uploading = false;
            }
        }
        catch (Exception e)
        {
            uploading = false;
            // The token is tested first so that an aborted post is reported as cancelled rather
            // than with the exception's message.
            if (cancelToken.IsCancellationRequested)
            {
                return new OperationResult<bool>(LocalizedStrings.UploadCanceledText());
            }
            MessageLogged?.Invoke(EncodedStringTable.LookupString(-2032430941) + e.Message);
            return new OperationResult<bool>(e.Message);
        }

        // Cancellation is checked again in case it was requested after the post had already
        // finished.
        if (cancelToken.IsCancellationRequested)
        {
            return new OperationResult<bool>(LocalizedStrings.UploadCanceledText());
        }
        return new OperationResult<bool>(true);
    }
}
