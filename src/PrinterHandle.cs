using System.Reflection;

/// <summary>
/// What a printer connector can do, read from the operations its class implements (the
/// DeviceConnector methods it overrides). The printer pane shows only the controls of these.
/// </summary>
internal sealed class PrinterHandle
{
    private readonly Type connectorType;

    public PrinterHandle(DeviceConnector connector)
    {
        connectorType = connector.GetType();
    }

    public PrinterHandle(Type connectorType)
    {
        this.connectorType = connectorType;
    }

    /// <summary>True when the connector class (not DeviceConnector itself) implements the operation.</summary>
    public bool Implements(string operation)
    {
        foreach (MethodInfo method in connectorType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (method.Name == operation && method.DeclaringType != typeof(DeviceConnector) && typeof(DeviceConnector).IsAssignableFrom(method.DeclaringType))
                return true;
        }
        return false;
    }

    public bool SupportsDiscovery() => Implements("DiscoverDevicesAsync");

    public bool SupportsConnection() => Implements("ConnectAsync");

    public bool SupportsProfiles() => Implements("CalibrateAsync");

    public bool SupportsProfileSelection() => SupportsProfiles();

    public bool SupportsUpload() => Implements("SendFileAsync");

    public bool SupportsUploadWhilePrinting() => false;

    public bool SupportsTemperature() => Implements("SetTemperatureAsync");

    public bool SupportsSpeed() => Implements("SetSpeedAsync");

    public bool SupportsJobName() => Implements("UploadAsync");

    public bool SupportsStatusFetch() => Implements("FetchStatusAsync");

    public bool SupportsStatusText() => SupportsStatusFetch();

    public bool SupportsStatusLabel() => SupportsStatusFetch();

    public bool SupportsInfo() => SupportsStatusFetch();

    public bool SupportsStart() => Implements("StartPrintAsync");

    public bool SupportsPause() => Implements("PauseAsync");

    public bool SupportsLayer() => Implements("PrintLayerAsync");

    public bool SupportsLayerTest() => SupportsLayer();

    public bool SupportsFinish() => Implements("FinishAsync");

    /// <summary>Jobs stored on the printer can be listed and one started.</summary>
    public bool SupportsItemList() => SupportsStart() && SupportsStatusFetch();

    public bool SupportsItemLabel() => SupportsItemList();

    public bool SupportsItemSelection() => SupportsItemList();

    public bool SupportsClockSync() => Implements("SyncClockAsync");

    public bool SupportsReset() => Implements("ResetAsync");
}
