/// <summary>
/// Kind of a message, notification or request item: the message-box kinds (Information, Warning,
/// Error, Question), the scroll-bar parts a theme paints (Track, Thumb, Fill) and the licence
/// request kinds (Activate, ActivateCode, RenewLease, ReturnLicense).
/// </summary>
public enum ItemKind
{
    Default,
    Normal,
    Information,
    Info,
    Warning,
    Error,
    Question,
    YesNo,
    Message,
    Hint,
    Progress,
    Analysis,
    Track,
    Thumb,
    Fill,
    Activate,
    ActivateCode,
    RenewLease,
    ReturnLicense
}
