/// <summary>
/// State of the device connector tool pane: the sliced file waiting to be sent from the pane
/// (set after slicing when the connector is shown in the tool pane), or null.
/// </summary>
internal static class DeviceConnectorPaneState
{
    public static string PendingFile;
}
