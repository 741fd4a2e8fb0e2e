using System.Collections.Generic;

/// <summary>
/// Inkjet support step that turns the support regions of each layer into a cage of the machine's
/// support shape (hole size, wall thickness), narrowing over the first cone layers. The layer
/// processing itself lives in HexSlicer (the chunk pipeline); this contour-pipeline step keeps the
/// parameters and leaves the contours as they are.
/// </summary>
internal sealed class SupportCageModifier : SupportProcessor
{
    public readonly InkjetSupportShape Shape;
    public readonly float HoleSize;
    public readonly float WallThickness;
    public readonly int ConeLayers;

    public SupportCageModifier(InkjetSupportShape shape, float holeSize, float wallThickness, int coneLayers)
        : base(LocalizedStrings.LocalizedText0573())
    {
        Shape = shape;
        HoleSize = holeSize;
        WallThickness = wallThickness;
        ConeLayers = coneLayers;
        IsProcessed = false;
    }

    public override void Process(List<Contour> contours, int index, List<Layer> layers)
    {
    }
}
