/// <summary>
/// Buttons and severity of a message box or status message.
/// </summary>
public enum MessageButtons
{
    Ok,
    OkCancel,
    YesNo,
    Cancel,
    Info,
    Success,
    Warning,
    Error
}
