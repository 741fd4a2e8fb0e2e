using System.Threading.Tasks;

/// <summary>
/// Sends a sliced job file to a printer through its device connector and starts the print when the
/// upload succeeded. Run returns at once; the work goes on in the background.
/// </summary>
internal sealed class DeviceConnectorJob
{
    private readonly object owner;
    private readonly object progress;
    private readonly DeviceConnector connector;
    private readonly string path;

    public DeviceConnectorJob(object owner, object progress, DeviceConnector connector, string path)
    {
        this.owner = owner;
        this.progress = progress;
        this.connector = connector;
        this.path = path;
    }

    public DeviceConnector GetConnector()
    {
        return connector;
    }

    public string GetPath()
    {
        return path;
    }

    public Task Run()
    {
        return Task.Run(async () =>
        {
            if (connector == null || string.IsNullOrEmpty(path))
            {
                return;
            }
            var upload = await connector.UploadAsync(path);
            if (upload != null && upload.IsSuccess)
            {
                await connector.StartPrintAsync();
            }
        });
    }
}
