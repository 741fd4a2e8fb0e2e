/// <summary>
/// The accept step of the drainage hole mode: each click has already added its hole to the part
/// (DrainageHoleTool.OnPlacement), and the slicer cuts holes out as negative outlines, so accepting
/// only ends the mode.
/// </summary>
internal sealed partial class HoleTool
{
    private void update(DocumentLoadedArgs args) => ClearHoleMode();
}
