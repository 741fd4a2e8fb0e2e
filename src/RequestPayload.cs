/// <summary>
/// One request to the licence server (LicenseClient.SendRequest): what identifies this computer
/// and the program, the command and its data. WriteTo gives the binary form that is encrypted and
/// posted: each field in the order below, texts as BinaryWriter strings (length-prefixed UTF-8),
/// numbers as Int32, the flag as a byte.
/// </summary>
internal sealed class RequestPayload
{
    private string machineKey = string.Empty;
    private string hostHash = string.Empty;
    private string hostName = string.Empty;
    private string diskSerial = string.Empty;
    private string systemUuid = string.Empty;
    private string osVersion = string.Empty;
    private string processorIds = string.Empty;
    private int globalCustomerId;
    private int productId;
    private string platformUuid = string.Empty;
    private bool developerMode;
    private int runMode;
    private RequestType command;
    private string data = string.Empty;
    private LicenseLevel level;

    public void SetMachineKey(string value) => machineKey = value ?? string.Empty;
    public void SetHostHash(string value) => hostHash = value ?? string.Empty;
    public void SetHostName(string value) => hostName = value ?? string.Empty;
    public void SetDiskSerial(string value) => diskSerial = value ?? string.Empty;
    public void SetSystemUuid(string value) => systemUuid = value ?? string.Empty;
    public void SetOsVersion(string value) => osVersion = value ?? string.Empty;
    public void SetProcessorIds(string value) => processorIds = value ?? string.Empty;
    public void SetGlobalCustomerId(int value) => globalCustomerId = value;
    public void SetProductId(int value) => productId = value;
    public void SetPlatformUuid(string value) => platformUuid = value ?? string.Empty;
    public void SetDeveloperMode(bool value) => developerMode = value;
    public void SetRunMode(int value) => runMode = value;
    public void SetCommand(RequestType value) => command = value;
    public void SetData(string value) => data = value ?? string.Empty;
    public void SetLevel(LicenseLevel value) => level = value;

    public RequestType GetCommand() => command;

    public string GetData() => data;

    public void WriteTo(BinaryWriter writer)
    {
        writer.Write(machineKey);
        writer.Write(hostHash);
        writer.Write(hostName);
        writer.Write(diskSerial);
        writer.Write(systemUuid);
        writer.Write(osVersion);
        writer.Write(processorIds);
        writer.Write(globalCustomerId);
        writer.Write(productId);
        writer.Write(platformUuid);
        writer.Write(developerMode);
        writer.Write(runMode);
        writer.Write((int)command);
        writer.Write(data);
        writer.Write((int)level);
    }

    /// <summary>Reads the binary form back (used by the licence-server stand-in and tests).</summary>
    public static RequestPayload ReadFrom(BinaryReader reader)
    {
        var payload = new RequestPayload();
        payload.machineKey = reader.ReadString();
        payload.hostHash = reader.ReadString();
        payload.hostName = reader.ReadString();
        payload.diskSerial = reader.ReadString();
        payload.systemUuid = reader.ReadString();
        payload.osVersion = reader.ReadString();
        payload.processorIds = reader.ReadString();
        payload.globalCustomerId = reader.ReadInt32();
        payload.productId = reader.ReadInt32();
        payload.platformUuid = reader.ReadString();
        payload.developerMode = reader.ReadBoolean();
        payload.runMode = reader.ReadInt32();
        payload.command = (RequestType)reader.ReadInt32();
        payload.data = reader.ReadString();
        payload.level = (LicenseLevel)reader.ReadInt32();
        return payload;
    }
}
