/// <summary>
/// Names of the toggle commands sent to the printer-side GUI (command titles).
/// </summary>
public static class EventText
{
    public const string ToggleCalculatePartInterfaceCheck = "ToggleCalculatePartInterfaceCheck";

    public const string ToggleCup = "ToggleCup";
}
