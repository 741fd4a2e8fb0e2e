/// <summary>
/// How two materials are mixed.
/// </summary>
public enum PremixMode
{
    Separate,
    Dual,
    Alternating,
}
