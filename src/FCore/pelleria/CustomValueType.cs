namespace FCore.pelleria
{
    /// <summary>
    /// Kind of a machine custom value (MachineCustomValues.VType): a number, formatted with the
    /// value's decimals, or free text. The profile code calls them by two names each.
    /// </summary>
    public enum CustomValueType
    {
        Number = 0,
        Decimal = Number,
        Text = 1,
        String = Text
    }
}
