internal sealed class DeviceConnectorInfo
{
}
