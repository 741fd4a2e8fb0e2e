/// <summary>
/// Selection modes.
/// </summary>
public enum SelectionMode
{
    Default,
    None,
}
