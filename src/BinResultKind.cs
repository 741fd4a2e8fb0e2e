/// <summary>
/// Nesting result problems.
/// </summary>
public enum BinResultKind
{
    BinTypeUnknown,
    BinDimensionsToSmall,
}
