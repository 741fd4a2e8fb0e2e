internal sealed class DeviceConnectorJob
{
}
