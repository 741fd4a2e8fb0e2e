/// <summary>Names the picker (RenderTarget) uses for the helper-tip collection.</summary>
internal sealed partial class ItemCollection2
{
    public int GetCount() => Count();

    /// <summary>Draws every tip in the pick pass (each takes a fresh pick id).</summary>
    public void ClearPick() => RefreshAll();
}
