/// <summary>
/// Mode the printer service interface is started in (default: normal).
/// </summary>
public enum ServiceMode
{
    Normal,
    Maintenance,
}
