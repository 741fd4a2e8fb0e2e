internal partial class MarkerItem
{
    /// <summary>
    /// The marker's position (kind) under the name the move undo step uses: it adds its offset to
    /// redo the move and subtracts it to undo.
    /// </summary>
    public Vector3 Changed
    {
        get => kind;
        set => kind = value;
    }
}
