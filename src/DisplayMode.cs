/// <summary>
/// Display modes.
/// </summary>
public enum DisplayMode
{
    Normal,
}
