/// <summary>Timed stages of the nesting run (one stopwatch each).</summary>
internal enum PerfStage
{
    Preparation,
    ComputeMinkowskiS,
    TriangleMinkowski,
    MinkowskiSum,
    PolygonUnion,
    MultipleSubtraction,
    SubtractPlacedParts,
    ComputeRasterizedPath,
    ShinkToFit,
}
