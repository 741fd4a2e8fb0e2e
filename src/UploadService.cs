/*
 * Uploads print files to a device over HTTP as a multipart form post. ResolveUploadPathAsync
 * normalizes and checks the address and stores it as the data host, so it must succeed before
 * UploadFileAsync, which builds the target URL from that host and the selected machine's connector
 * parameters. Failures come back as a Labelled result carrying a message, and OnUploadFinished
 * receives the URL when posting starts and again on success or failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

#region SDPC Connector

internal sealed class UploadService : DeviceConnector
{
    private HttpClient mHttpClient;
    private string dataHostUrl;

    public override List<ExportFileName> GetExtraItems()
    {
        return new List<ExportFileName>();
    }

    public override async Task<Labelled<bool>> ResolveUploadPathAsync(string address)
    {
        address = NormalizeAddress(address, -1);

        // An empty or null result means the address passed the check; any other text is returned
        // as the failure message.
        string res = CheckValidConnectionInfo(address);

        if (!string.IsNullOrEmpty(res))
            return new Labelled<bool>(res);

        dataHostUrl = address;
        IsConnected = true;

        return new Labelled<bool>(true);

    }

    public override async Task<Labelled<bool>> CloseConnection()
    {
        IsConnected = false;
        return new Labelled<bool>(true);
    }

    public override List<string> GetSupportedFormats()
    {
        return new List<string> { ResourceStrings.GetString(1582469737), ResourceStrings.GetString(1582469731), ResourceStrings.GetString(1582469692) };
    }

    public override async Task<Labelled<bool>> UploadFileAsync(LogCallback request, string filePath, string comment = null, string startCommand = null)
    {
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
        {
            return new Labelled<bool>(ResourceStrings2.ErrorFileDoesNotExist());
        }

        if (!FileUtils.IsFile(filePath))
        {
            return new Labelled<bool>(ResourceStrings2.ErrorFileUnsupported());
        }

        string remoteUrl = dataHostUrl;
        // Appends the separator string if the host lacks it, then the optional path from the first
        // connector parameter; the combined URL is checked again below.
        if (!remoteUrl.EndsWith(ResourceStrings.GetString(1582503838)))
        {
            remoteUrl = remoteUrl + ResourceStrings.GetString(1582503838);
        }

        if (!string.IsNullOrEmpty(AppSettings.GetSelectedMachine().DeviceConnectorParam1))
        {
            remoteUrl = remoteUrl + AppSettings.GetSelectedMachine().DeviceConnectorParam1;
        }

        string res = CheckValidConnectionInfo(remoteUrl);
        if (!string.IsNullOrEmpty(res))
            return new Labelled<bool>(res);

        // Each upload gets a fresh cancellation source, which the post and the checks below share.
        UploadCancellationSource = new CancellationTokenSource();
        UploadCancellationToken = UploadCancellationSource.Token;

        // The file's form field name falls back to a resource default unless the second connector
        // parameter sets one.
        string fieldName = ResourceStrings.GetString(1582469706);
        if (!string.IsNullOrEmpty(AppSettings.GetSelectedMachine().DeviceConnectorParam2))
        {
            fieldName = AppSettings.GetSelectedMachine().DeviceConnectorParam2;
        }

        string fileName = Path.GetFileName(filePath);
        bool isUploading = true;

        try
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
            {
                // Appending the current tick count to the boundary makes it differ from call to
                // call.
                using (MultipartFormDataContent content = new MultipartFormDataContent(ResourceStrings.GetString(1582534962) + DateTime.Now.Ticks.ToString()))
                {
                    content.Add(new StreamContent(fileStream), fieldName, fileName);

                    // A comment part is sent only when the third connector parameter names its
                    // field and a comment is given.
                    if (!string.IsNullOrEmpty(AppSettings.GetSelectedMachine().DeviceConnectorParam3) && !string.IsNullOrEmpty(comment))
                    {
                        StringContent commentContent = new StringContent(comment);
                        content.Add(commentContent, AppSettings.GetSelectedMachine().DeviceConnectorParam3);
                    }

                    OnUploadFinished?.Invoke(remoteUrl);

                    // The progress task gets isUploading by reference so it can see the flag turn
                    // false once the post ends or fails.
                    new Task(() => ReportUploadProgress(fileStream, request, ref isUploading)).Start();

                    var result = await mHttpClient.PostAsync(remoteUrl, content, UploadCancellationToken);
                    // A non-success status code throws here and is handled by the catch block
                    // below.
                    result.EnsureSuccessStatusCode();
                    OnUploadFinished?.Invoke(string.Concat(remoteUrl, ResourceStrings.GetString(1582469755)));
                }

                isUploading = false;
            }
        }
        catch (Exception e)
        {
            isUploading = false;
            // A cancelled upload reports the cancellation message instead of the exception's own
            // text.
            if (UploadCancellationToken.IsCancellationRequested)
            {
                return new Labelled<bool>(ResourceStrings2.UploadCancelled());
            }
            OnUploadFinished?.Invoke(string.Concat(ResourceStrings.GetString(1582469394), e.Message));
            return new Labelled<bool>(e.Message!);
        }

        if (UploadCancellationToken.IsCancellationRequested)
        {
            return new Labelled<bool>(ResourceStrings2.UploadCancelled());
        }

        return new Labelled<bool>(true);
    }
}

#endregion
