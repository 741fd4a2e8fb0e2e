/// <summary>
/// True while an item of the tool belt is dragged.
/// </summary>
public static class ToolbeltState
{
    public static bool IsDragging;
}
