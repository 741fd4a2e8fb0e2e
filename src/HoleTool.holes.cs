/// <summary>
/// The click step of the drainage hole mode: a click on a part adds a hole there with the drainage
/// hole tool's step (DrainageHoleTool.OnDocumentLoaded); DrainageHoleTool.OnPlacement only shows
/// where it would go, and the slicer cuts holes out as negative outlines.
/// </summary>
internal sealed partial class HoleTool
{
    private void update(DocumentLoadedArgs args) => CommandRegistry.DrainageHoleTool.OnDocumentLoaded(args);
}
