using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A named integer value offered to expressions and scripts (e.g. the number of bottom layers).
/// </summary>
internal sealed class IntegerItem : ListElement
{
    private int value;

    public IntegerItem(string name, int value)
        : base(name)
    {
        SetValue(value);
    }

    public int GetValue()
    {
        return value;
    }

    public void SetValue(int v)
    {
        value = v;
    }

    /// <summary>
    /// An invalid format gives a message naming it instead of throwing.
    /// </summary>
    public override string FormatValue(string format, CultureInfo culture)
    {
        try
        {
            return GetValue().ToString(format, culture.NumberFormat);
        }
        catch (System.FormatException)
        {
            return "Invalid format '" + format + "'";
        }
    }

    public override void AppendValues(List<string> names, List<double> values)
    {
        names.Add(GetName());
        values.Add(GetValue());
    }

    /// <summary>
    /// Copies only from an item of the same type and name.
    /// </summary>
    public override bool CopyFrom(ListElement other)
    {
        if (!other.GetName().Equals(GetName()) || !other.GetType().Equals(GetType()))
            return false;
        SetValue(((IntegerItem)other).GetValue());
        return true;
    }
}
