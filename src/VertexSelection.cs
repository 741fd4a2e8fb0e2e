/// <summary>
/// Number of mesh vertices currently selected (vertex editing).
/// </summary>
public static class VertexSelection
{
    public static int SelectedCount;
}
