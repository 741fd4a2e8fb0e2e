/// <summary>
/// A list item for a numeric setting that stores its minimum, maximum, step and precision, with the
/// three limits as decimals, plus a unit string; every property stores any value without checks.
/// </summary>
internal sealed class RangeAttribute : ListItemBase
{
    private decimal fminimum;
    private decimal fmaximum;
    private decimal fstep;
    private int fprecision;
    private string funit;

    /// <summary>
    /// The double arguments are cast to decimal, which throws OverflowException for NaN, infinities
    /// or magnitudes beyond the decimal range. The unit defaults to "-", and nothing checks that
    /// the minimum is below the maximum or that the step is positive.
    /// </summary>
    public RangeAttribute(string name, string description, SettingOwner owner, SettingSection section, int precision, double minimum, double maximum, double step, string unit = "-")
        : base(name, description, owner, section)
    {
        Minimum = (decimal)minimum;
        Maximum = (decimal)maximum;
        Step = (decimal)step;
        Precision = precision;
        Unit = unit;
    }

    public decimal Minimum
    {
        get
        {
            return fminimum;
        }
        set
        {
            fminimum = value;
        }
    }

    public decimal Maximum
    {
        get
        {
            return fmaximum;
        }
        set
        {
            fmaximum = value;
        }
    }

    public decimal Step
    {
        get
        {
            return fstep;
        }
        set
        {
            fstep = value;
        }
    }

    public int Precision
    {
        get
        {
            return fprecision;
        }
        set
        {
            fprecision = value;
        }
    }

    public string Unit
    {
        get
        {
            return funit;
        }
        set
        {
            funit = value;
        }
    }
}
