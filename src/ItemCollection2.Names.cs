using System.Collections.Generic;

/// <summary>
/// The names callers use for the helper tip list and its count.
/// </summary>
internal sealed partial class ItemCollection2
{
    public List<HelperTip> Tips => items;
    public int TipCount() => Count();
}
