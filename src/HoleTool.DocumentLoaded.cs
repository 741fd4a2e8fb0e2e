/// <summary>
/// The click step of the boolean hole mode (the AppHost-layer twin of BooleanHoleTool's lwo): its
/// cut, a cylinder subtracted from the mesh, is a mesh boolean no class does, so a click adds no
/// hole and only clears the command's running state (DrainageHoleTool.OnPlacement only draws the
/// hover axis).
/// </summary>
internal sealed partial class HoleTool
{
    private void update(DocumentLoadedArgs args) => ClearHoleMode();
}
