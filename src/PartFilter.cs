/*
 * A part search filter that adds a PartOnly flag, which the property editor shows as a boolean.
 */
using FCore;

internal sealed class PartFilter : PartSearchFilter
{
    private bool partOnly;

    [BoolPropertyEditor("PartOnly", null)]
    public bool PartOnly
    {
        get
        {
            return partOnly;
        }
        set
        {
            partOnly = value;
        }
    }
}
