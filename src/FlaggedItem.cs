/// <summary>
/// Bundles a DoubleVector payload with a boolean reversed flag.
/// </summary>
internal struct FlaggedItem
{
    public DoubleVector Payload;
    public bool Reversed;

    public FlaggedItem(DoubleVector payload, bool reversed)
    {
        Payload = payload;
        Reversed = reversed;
    }
}
