/// <summary>
/// Holds the value range, label, description and enabled flag of one shader parameter, all set once
/// by its constructor as public fields.
/// </summary>
sealed class ShaderParameter : IModelItem
{
    public float MinValue;
    public float MaxValue;
    public string Label;
    public string Description;
    public bool IsEnabled;

    public ShaderParameter(float minValue, float maxValue, string label, string description, bool isEnabled)
    {
        MinValue = minValue;
        MaxValue = maxValue;
        Label = label;
        Description = description;
        IsEnabled = isEnabled;
    }
}
