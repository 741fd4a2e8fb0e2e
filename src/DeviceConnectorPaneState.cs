internal sealed class DeviceConnectorPaneState
{
}
