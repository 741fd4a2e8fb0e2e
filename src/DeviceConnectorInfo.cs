using System.Collections.Generic;

/// <summary>
/// What a kind of device connector can report, in the order of the info rows of the machine view:
/// the connector type, the machine state, sync points and the firmware version. A connector lists
/// only the leading rows it supports.
/// </summary>
internal sealed class DeviceConnectorInfo
{
    private readonly List<string> features;

    private DeviceConnectorInfo(List<string> features)
    {
        this.features = features;
    }

    public List<string> GetFeatures()
    {
        return new List<string>(features);
    }

    public static DeviceConnectorInfo Get(FDeviceConnectorType type)
    {
        List<string> features = new List<string>();
        switch (type)
        {
            case FDeviceConnectorType.Chitubox_SDCP:
            case FDeviceConnectorType.YoungOptics_Miicraft:
                // Connectors that talk to the printer itself report all four rows.
                features.Add(type.ToString());
                features.Add("State");
                features.Add("Sync");
                features.Add("Version");
                break;
            case FDeviceConnectorType.NanoDLP:
            case FDeviceConnectorType.EvreVia:
                features.Add(type.ToString());
                features.Add("State");
                break;
            case FDeviceConnectorType.ChiTuBox:
            case FDeviceConnectorType.HTTP_Post:
            case FDeviceConnectorType.DentaMileDeskMC5_Connector:
            case FDeviceConnectorType.ValbeNoDeskMC5_Connector:
                features.Add(type.ToString());
                break;
        }
        return new DeviceConnectorInfo(features);
    }
}
