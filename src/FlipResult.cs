/// <summary>
/// Result of an edge flip.
/// </summary>
public enum FlipResult
{
    Flipped,
    Skipped,
    Degenerate,
    Boundary,
    Collapsed,
    Pinched,
    TooLong,
}
