using System.Text.Json;
using FCore.fcode.versioncheck;

/// <summary>
/// Fetches the list of published program versions from the vendor's web service, on a thread,
/// and hands it (List of PublishesDto, newest first as served) to the callback. The service address
/// is the setting VendorWebService.BaseUrl; the list is read from "{base}/publishes?label={label}".
/// </summary>
internal class VersionCheckWorker : ComputeTask
{
    private readonly FCore.WhiteLabel whiteLabel;
    private volatile bool cancelled;

    public VersionCheckWorker(CommandCallback callback, LogCallback log, FCore.WhiteLabel whiteLabel)
        : base(callback, log)
    {
        this.whiteLabel = whiteLabel;
    }

    public void Start(bool thread)
    {
        cancelled = false;
        Run(thread);
    }

    public void Cancel()
    {
        cancelled = true;
        Abort();
    }

    protected override void Execute()
    {
        string baseUrl = VendorWebService.BaseUrl;
        if (string.IsNullOrEmpty(baseUrl))
        {
            configuration?.Invoke(true, null, "No address of the vendor web service is set.");
            return;
        }
        GetContext()?.Invoke("Checking for updates", 0, 100, string.Empty);
        try
        {
            using (var client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(30);
                string url = baseUrl.TrimEnd('/') + "/publishes?label=" + Uri.EscapeDataString(whiteLabel.ToString());
                string json = client.GetStringAsync(url).GetAwaiter().GetResult();
                if (cancelled)
                {
                    configuration?.Invoke(true, null, ResourceStrings2.Cancelled());
                    return;
                }
                List<PublishesDto> list = JsonSerializer.Deserialize<List<PublishesDto>>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? new List<PublishesDto>();
                GetContext()?.Invoke(string.Empty, 100, 100, string.Empty);
                configuration?.Invoke(false, list, string.Empty);
            }
        }
        catch (Exception ex)
        {
            configuration?.Invoke(true, null, cancelled ? ResourceStrings2.Cancelled() : ex.Message);
        }
    }
}

/// <summary>
/// Address of the vendor's web service (machine and material lists, published versions). It comes
/// from the environment variable RESINPREP_WEB_URL; the version check has no built-in address.
/// </summary>
internal static class VendorWebService
{
    private static string baseUrl = Environment.GetEnvironmentVariable("RESINPREP_WEB_URL");

    public static string BaseUrl
    {
        get => baseUrl;
        set => baseUrl = value;
    }

    /// <summary>The address downloads and crash reports go to, ending in "/": the set one takes the place of the built-in one (a hidden string).</summary>
    public static string Address() => Address(EncodedStringTable.LookupString(-2032513481));

    /// <summary>The set address, ending in "/", or else the caller's built-in one (the other command layer keeps its own).</summary>
    public static string Address(string builtIn) => string.IsNullOrEmpty(baseUrl) ? builtIn : baseUrl.TrimEnd('/') + "/";
}

/// <summary>The AppHost layer's name of the version check (AppSettings.WaitForVersionCheck).</summary>
internal sealed class VersionCheckTask : VersionCheckWorker
{
    public VersionCheckTask(CommandCallback callback, LogCallback log, FCore.WhiteLabel whiteLabel)
        : base(callback, log, whiteLabel)
    {
    }
}

/// <summary>
/// Downloads a file (the installer of a new version) on a thread with progress, and hands its
/// bytes to the callback; Cancel stops it with the message ResourceStrings2.Cancelled().
/// </summary>
internal sealed class DownloadWorker : ComputeTask
{
    private readonly string url;
    private readonly CancellationTokenSource cancel = new CancellationTokenSource();

    public DownloadWorker(CommandCallback callback, LogCallback log, string url)
        : base(callback, log)
    {
        // The update window downloads in the program only what lies on the vendor's own server (the URL starts with its
        // address, a hidden string); a set web service address (VendorWebService.BaseUrl) takes its place, as in SceneState.BuildDownloadUrl.
        string vendor = ResourceStrings.GetString(1582503244);
        this.url = !string.IsNullOrEmpty(VendorWebService.BaseUrl) && url.StartsWith(vendor) ? VendorWebService.BaseUrl.TrimEnd('/') + "/" + url.Substring(vendor.Length) : url;
    }

    public void Start(bool thread) => Run(thread);

    public void Cancel()
    {
        cancel.Cancel();
        Abort();
    }

    protected override void Execute()
    {
        try
        {
            using (var client = new HttpClient())
            using (HttpResponseMessage response = client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token).GetAwaiter().GetResult())
            {
                response.EnsureSuccessStatusCode();
                long total = response.Content.Headers.ContentLength ?? -1;
                using (Stream input = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                using (var output = new MemoryStream())
                {
                    var buffer = new byte[81920];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        cancel.Token.ThrowIfCancellationRequested();
                        output.Write(buffer, 0, read);
                        if (total > 0)
                            GetContext()?.Invoke("Downloading", (int)(output.Length * 100 / total), 100, string.Empty);
                    }
                    configuration?.Invoke(false, output.ToArray(), string.Empty);
                }
            }
        }
        catch (OperationCanceledException)
        {
            configuration?.Invoke(true, null, ResourceStrings2.Cancelled());
        }
        catch (Exception ex)
        {
            configuration?.Invoke(true, null, ex.Message);
        }
    }
}
