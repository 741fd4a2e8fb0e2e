using System.Collections.Generic;

/// <summary>
/// The names callers use for the helper tips (obfuscated ones in declaration order: alkz the list,
/// alla the count, allb the pick lookup).
/// </summary>
internal sealed partial class ItemCollection2
{
    public List<HelperTip> alkz => items;
    public List<HelperTip> Tips => items;

    public int alla() => Count();
    public int TipCount() => Count();

    public HelperTip? allb(uint id) => FindById(id);
}
