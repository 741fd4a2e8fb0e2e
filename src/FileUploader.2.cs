/*
 * Checks and then sends one local zip file to a server as a multipart HTTP POST, with an optional
 * second text field, and reports the outcome through the inherited configuration callback.
 * Configure (or Validate) stores the URL, path and extra value and returns an error text, or an
 * empty string when the upload may start. Execute starts UploadAsync without awaiting it. While
 * the POST is in flight, _httpClient holds the client, which IsRunning reports and Abort uses to
 * cancel the request.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

/// <summary>
///     Implementation of IUploadService that provides file upload via HTTP.
/// </summary>
internal sealed class FileUploader : ComputeTask, IComputeJob, IDisposable, IUploadService, IHttpTask
{
    /// <summary>
    /// Target address; read only when UploadAsync builds its Uri.
    /// </summary>
    private string _uploadUrl;

    /// <summary>
    /// Form field name for the file part, fixed by the constructor; Configure rejects an empty one.
    /// </summary>
    private string _fileParameterName;

    /// <summary>
    /// Optional name of the extra text field; when set, every upload sends that field too.
    /// </summary>
    private string _additionalParameterName;

    private string _additionalParameterValue;

    private string _fileSourcePath;

    /// <summary>
    /// Non-null only while a POST is pending, which is what IsRunning and Abort rely on.
    /// </summary>
    private HttpClient _httpClient;

    /// <summary>
    /// Passed to ProgressStreamContent as its cancel check; UploadAsync clears failedFlag before
    /// each upload.
    /// </summary>
    private bool IsCanceled()
    {
        return failedFlag;
    }

    public FileUploader(CommandCallback callback, LogCallback log, string fileParameterName,
        string? additionalParameterName = null) : base(callback, log)
    {
        _fileParameterName = fileParameterName;
        _additionalParameterName = additionalParameterName;
    }

    public string? Url
    {
        get { return _uploadUrl; }
        set { _uploadUrl = value; }
    }

    public string? FilePath
    {
        get { return _fileSourcePath; }
        set { _fileSourcePath = value; }
    }

    public string? ExtraFieldValue
    {
        get { return _additionalParameterValue; }
        set { _additionalParameterValue = value; }
    }

    /// <summary>
    /// The three values are stored before any check, so they stay set even when an error text is
    /// returned. Checks run in order (file exists, is a file, is a valid zip, URL, file field name,
    /// extra value without a field name) and the first failure wins.
    /// </summary>
    public string? Configure(string url, string fileSourcePath,
        string? additionalParameterValue = null)
    {
        FilePath = fileSourcePath;
        Url = url;
        ExtraFieldValue = additionalParameterValue;
        if (!File.Exists(fileSourcePath))
        {
            return string.Format(ResourceStrings2.FileNotFoundError(), fileSourcePath);
        }

        if (!FileUtils.IsFile(fileSourcePath))
        {
            return string.Format(ResourceStrings2.InvalidZipFileError(), fileSourcePath);
        }

        if (!FileUtils.IsValidZipArchive(fileSourcePath))
        {
            return string.Format(ResourceStrings2.InvalidZipFileContentError(), fileSourcePath);
        }

        if (string.IsNullOrEmpty(url))
        {
            return ResourceStrings2.EmptyServerConnectionError() + ResourceStrings.GetString(1582503020) +
                   ResourceStrings2.ErrorSuffix();
        }

        if (string.IsNullOrEmpty(_fileParameterName))
        {
            return ResourceStrings2.EmptyServerUrlError() + ResourceStrings.GetString(1582503020) +
                   ResourceStrings2.ErrorSuffix();
        }

        if (!string.IsNullOrEmpty(additionalParameterValue) && string.IsNullOrEmpty(_additionalParameterName))
        {
            return ResourceStrings2.MissingParameterNameError() + ResourceStrings.GetString(1582503020) +
                   ResourceStrings2.ErrorSuffix();
        }

        // With a field name but no value, the file name is sent instead, e.g. "C:\data\part.zip"
        // gives "part.zip".
        if (!string.IsNullOrEmpty(_additionalParameterName) && string.IsNullOrEmpty(additionalParameterValue))
        {
            ExtraFieldValue = Path.GetFileName(fileSourcePath);
        }

        return string.Empty;
    }

    /// <summary>
    ///     Asynchronous part of the operation
    /// </summary>
    protected override void Execute()
    {
        _ = UploadAsync();
    }

    public async Task UploadAsync()
    {
        failedFlag = false;
        try
        {
            Uri uri = new Uri(Url);
            using (FileStream fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
            {
                HttpClient httpClient = new HttpClient();
                _httpClient = httpClient;
                try
                {
                    // Adding the current tick count to the boundary makes it differ between
                    // uploads.
                    using (MultipartFormDataContent multipartFormDataContent =
                           new MultipartFormDataContent(ResourceStrings.GetString(1582534962) + DateTime.Now.Ticks))
                    {
                        // Streams the file in 4096-byte chunks and consults IsCanceled as it goes.
                        ProgressStreamContent content = new ProgressStreamContent(fileStream, 4096, GetContext(), () => IsCanceled());
                        multipartFormDataContent.Add(content, _fileParameterName,
                            Path.GetFileName(FilePath));
                        if (!string.IsNullOrEmpty(_additionalParameterName))
                        {
                            StringContent content2 = new StringContent(ExtraFieldValue);
                            multipartFormDataContent.Add(content2, _additionalParameterName);
                        }

                        HttpResponseMessage httpResponseMessage =
                            await _httpClient.PostAsync(uri, multipartFormDataContent);
                        // Cleared once the response arrives, so IsRunning turns false before the
                        // outcome is reported.
                        _httpClient = null;
                        if (httpResponseMessage.IsSuccessStatusCode)
                        {
                            // The first argument is false for any HTTP response; a non-success
                            // status is passed as the third argument, which holds the error text.
                            configuration?.Invoke(false,
                                GeometryExtensions.ToStringOrEmpty(httpResponseMessage.ReasonPhrase), null);
                        }
                        else
                        {
                            configuration?.Invoke(false, null,
                                httpResponseMessage.StatusCode + ResourceStrings.GetString(1582503739) +
                                GeometryExtensions.ToStringOrEmpty(httpResponseMessage.ReasonPhrase));
                        }
                    }
                }
                finally
                {
                    httpClient.Dispose();
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure, including a request cancelled by Abort, a bad URL or an unreadable
            // file, ends here and is reported with true as the first argument.
            _httpClient = null;
            configuration?.Invoke(true, null, ResourceStrings2.ServerConnectionError() +
                                              ResourceStrings.GetString(1582503551) +
                                              Environment.NewLine + ex.Message);
        }
    }

    /// <summary>
    /// Cancels only when a POST is pending; the resulting exception is reported by the catch in
    /// UploadAsync.
    /// </summary>
    public override void Abort()
    {
        base.Abort();
        if (_httpClient != null)
        {
            DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582535123));
            _httpClient.CancelPendingRequests();
        }
    }

    public override bool IsRunning()
    {
        if (_httpClient != null)
        {
            return true;
        }

        return false;
    }

    public bool HasExtraField()
    {
        return !string.IsNullOrEmpty(_additionalParameterName);
    }

    // The names of the other copy (IHttpTask); same values as Url, FilePath and ExtraFieldValue.
    public string GetUrl()
    {
        return Url;
    }

    public void SetUrl(string url)
    {
        Url = url;
    }

    public string GetFilePath()
    {
        return FilePath;
    }

    public void SetFilePath(string path)
    {
        FilePath = path;
    }

    public string GetExtraValue()
    {
        return ExtraFieldValue;
    }

    public void SetExtraValue(string value)
    {
        ExtraFieldValue = value;
    }

    /// <summary>Same as Configure (the other copy's name).</summary>
    public string Validate(string apiUrl, string filePath, string updateFolder = null)
    {
        // The third argument becomes the extra field value.
        return Configure(apiUrl, filePath, updateFolder);
    }
}
