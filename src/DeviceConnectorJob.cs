/// <summary>
/// Sends a sliced job to the machine through its device connector (DeviceConnectorCommand):
/// connect to the machine's saved address, send the file with progress on the status line,
/// disconnect, and report the result.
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

    public void Run()
    {
        Task.Run(RunAsync);
    }

    public async Task<OperationResult<bool>> RunAsync()
    {
        OperationResult<bool> result = await SendAsync().ConfigureAwait(false);
        if (result.IsSuccess())
            AppHost.ShowMessage("Sent " + Path.GetFileName(path) + " to " + connector.GetDeviceName());
        else
            result.Report();
        return result;
    }

    private async Task<OperationResult<bool>> SendAsync()
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return new OperationResult<bool>("No sliced file to send" + (string.IsNullOrEmpty(path) ? "." : ": " + path));
        string address = AppSettings.GetSelectedMachine().DeviceConnectorMachineAddress;
        if (connector.GetHost().SupportsConnection())
        {
            OperationResult<bool> connected = await connector.ConnectAsync(address).ConfigureAwait(false);
            if (!connected.IsSuccess())
                return connected;
        }
        try
        {
            LogCallback report = (message, current, total, detail) => AppHost.SetStatus(message + " " + current + "/" + total);
            return await connector.SendFileAsync(report, path, Path.GetFileName(path), string.Empty).ConfigureAwait(false);
        }
        finally
        {
            if (connector.GetHost().SupportsConnection())
                await connector.DisconnectAsync().ConfigureAwait(false);
        }
    }
}
