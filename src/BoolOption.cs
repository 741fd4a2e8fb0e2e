/// <summary>
/// Holds one public, mutable bool value in an ObjectBase-derived object.
/// </summary>
sealed internal class BoolOption : ObjectBase
{
    public bool Value;

    public BoolOption(bool value)
    {
        Value = value;
    }
}
