/// <summary>
/// Stage of a generation tool.
/// </summary>
public enum GenerationMode
{
    Settings,
    Preview,
    Path,
    Selecting,
    Modify,
    multiple,
}
