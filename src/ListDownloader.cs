using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using FCore.fcode.versioncheck;

/// <summary>
/// Downloads the list of published program versions (JSON array of PublishesDto) from the
/// label's update address, as a background job. The callback gets (failed, list, message).
/// </summary>
internal sealed class ListDownloader : BackgroundJob
{
    private static readonly HttpClient Client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(30) };
    private readonly MessageCallback done;
    private readonly string listAddress;

    public ListDownloader(MessageCallback done, LogCallback log, string listAddress)
        : base(null, log)
    {
        this.done = done;
        this.listAddress = listAddress;
    }

    /// <summary>
    /// Reads the list of the given label from the vendor web service, at the address the version
    /// check uses ("{base}/publishes?label={label}"); with no service address set the job reports
    /// a failure.
    /// </summary>
    public ListDownloader(MessageCallback done, LogCallback log, FCore.WhiteLabel label)
        : this(done, log, string.IsNullOrEmpty(VendorWebService.BaseUrl)
            ? null
            : VendorWebService.BaseUrl.TrimEnd('/') + "/publishes?label=" + System.Uri.EscapeDataString(label.ToString()))
    {
    }

    protected override void Execute()
    {
        if (string.IsNullOrEmpty(listAddress))
        {
            done?.Invoke(true, null, "No update address.");
            return;
        }
        try
        {
            GetContext()?.Invoke(listAddress, 0, 100, string.Empty);
            string text = Client.GetStringAsync(listAddress).GetAwaiter().GetResult();
            List<PublishesDto> versions = JsonSerializer.Deserialize<List<PublishesDto>>(text, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            GetContext()?.Invoke(listAddress, 100, 100, string.Empty);
            done?.Invoke(false, versions ?? new List<PublishesDto>(), null);
        }
        catch (System.Exception ex) when (ex is HttpRequestException || ex is JsonException || ex is System.Threading.Tasks.TaskCanceledException)
        {
            done?.Invoke(true, null, ex.Message);
        }
    }
}
