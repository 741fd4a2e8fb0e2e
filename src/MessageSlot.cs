/// <summary>
/// Slots of status messages.
/// </summary>
public enum MessageSlot
{
    HoleDetection,
}
