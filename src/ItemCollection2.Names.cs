using System.Collections.Generic;

/// <summary>
/// The names callers use for the helper tips (obfuscated ones in declaration order: items the list,
/// Count the count, FindById the pick lookup).
/// </summary>
internal sealed partial class ItemCollection2
{
    public List<HelperTip> Tips => items;
    public int TipCount() => Count();
}
