/// <summary>
/// Attribute that attaches a numeric setting's minimum, maximum, step, precision and unit text to
/// the name, tooltip, page and key that the base attribute receives.
/// </summary>
internal sealed class ScaledMeasure : SettingBindingAttribute
{
    public ScaledMeasure(
        string displayName,
        string tooltip,
        SettingPage page,
        SettingKey key,
        int precision,
        double min,
        double max,
        double step,
        string unitSuffix = "-"
    )
    : base(displayName, tooltip, page, key)
    {
        // C# attribute constructor parameters cannot have type decimal, so the bounds arrive as
        // double and are cast here. A NaN, infinite or out-of-range double makes the cast throw
        // OverflowException.
        this.minValue = (decimal)min;
        this.maxValue = (decimal)max;
        this.stepValue = (decimal)step;
        this.Precision = precision;
        this.UnitSuffix = unitSuffix;
    }

    decimal minValue;
    decimal maxValue;
    decimal stepValue;
    int precisionValue;
    string unitSuffixValue;
    public decimal MinValue { get => minValue; set => minValue = value; }
    public decimal MaxValue { get => maxValue; set => maxValue = value; }
    public decimal Step { get => stepValue; set => stepValue = value; }
    public int Precision { get => precisionValue; set => precisionValue = value; }
    public string UnitSuffix { get => unitSuffixValue; set => unitSuffixValue = value; }
    /// <summary>UnitSuffix under the name PelleRia.2.cs's attributes give it.</summary>
    public string Unit { get => unitSuffixValue; set => unitSuffixValue = value; }
}
