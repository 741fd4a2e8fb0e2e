using System.Net.Http.Headers;

/// <summary>
/// Sends a sliced job file to the machine's HTTP upload address (Machine.HttpUploadUrl) as a
/// multipart POST, reporting progress on the status line and the result to the user. UploadJob and
/// LoginForm start it through FileUploader (Start).
/// </summary>
internal static class HttpSliceUpload
{
    public static async Task<OperationResult<bool>> UploadAsync(string url, string path, Action<string> status)
    {
        if (string.IsNullOrEmpty(url))
            return new OperationResult<bool>("No HTTP upload address is set for this machine.");
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return new OperationResult<bool>("No sliced file to upload" + (string.IsNullOrEmpty(path) ? "." : ": " + path));
        try
        {
            using (var client = new HttpClient())
            using (var stream = File.OpenRead(path))
            using (var content = new MultipartFormDataContent())
            {
                client.Timeout = TimeSpan.FromMinutes(30);
                var file = new StreamContent(stream);
                file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                content.Add(file, "file", Path.GetFileName(path));
                status?.Invoke("Uploading " + Path.GetFileName(path) + " (" + stream.Length + " bytes)");
                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(false);
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    return new OperationResult<bool>("Upload failed: " + (int)response.StatusCode + " " + response.ReasonPhrase + " " + body);
                status?.Invoke("Uploaded " + Path.GetFileName(path));
                return new OperationResult<bool>(true);
            }
        }
        catch (Exception ex)
        {
            return new OperationResult<bool>("Upload error: " + ex.Message);
        }
    }

    /// <summary>
    /// Hands the upload to FileUploader with the machine's file and extra field names
    /// (HttpUploadParamFileName, HttpUploadParamName), runs it off the UI thread and reports the result.
    /// </summary>
    public static void Start(string url, string path, string fileField, string extraField)
    {
        var uploader = new FileUploader((failed, result, message) =>
        {
            if (string.IsNullOrEmpty(message))
                AppHost.ShowMessage("Uploaded " + Path.GetFileName(path));
            else
                new OperationResult<bool>(message).Report();
        }, (message, current, total, detail) => AppHost.SetStatus(message + " " + current + "/" + total), fileField, extraField);
        string error = uploader.Configure(url, path);
        if (!string.IsNullOrEmpty(error))
            new OperationResult<bool>(error).Report();
        else
            Task.Run(uploader.UploadAsync);
    }
}

/// <summary>HTTP upload of a sliced job (HttpUploadCommand): the file goes to the machine's upload address.</summary>
internal sealed class UploadJob
{
    private readonly object dialog;
    private readonly object host;
    private readonly string url;
    private readonly string path;

    public UploadJob(object dialog, object host, string url, string path)
    {
        this.dialog = dialog;
        this.host = host;
        this.url = url;
        this.path = path;
    }

    /// <summary>Starts the upload.</summary>
    public void Refresh()
    {
        HttpSliceUpload.Start(url, path, SceneState.GetMachine().HttpUploadParamFileName, SceneState.GetMachine().HttpUploadParamName);
    }
}

/// <summary>HTTP upload of a sliced job from the module command (HttpUploadTool).</summary>
internal sealed class LoginForm
{
    private readonly object dialog;
    private readonly object item;
    private readonly string url;
    private readonly string path;

    public LoginForm(object dialog, object item, string url, string path)
    {
        this.dialog = dialog;
        this.item = item;
        this.url = url;
        this.path = path;
    }

    /// <summary>Starts the upload.</summary>
    public void Refresh()
    {
        HttpSliceUpload.Start(url, path, AppSettings.GetSelectedMachine().HttpUploadParamFileName, AppSettings.GetSelectedMachine().HttpUploadParamName);
    }
}
