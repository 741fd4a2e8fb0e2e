/// <summary>
/// Bits of a lattice cell: which bars leave the node.
/// </summary>
[Flags]
public enum NodeFlags
{
    None = 0,
    ColumnUp = 1,
    ColumnTop = 2,
    DiagonalXUp = 4,
    DiagonalXDown = 8,
    DiagonalYUp = 16,
    DiagonalYDown = 32,
    TipAnchor = 64,
    Reduced = 128,
}
