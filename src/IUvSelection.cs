/// <summary>
/// A selection of UV (texture) faces being edited. The tool host's Escape handler clears it and
/// ends the edit before it steps back to the active mode or tool.
/// </summary>
internal interface IUvSelection
{
    void ClearSelection();

    void EndEdit();
}
