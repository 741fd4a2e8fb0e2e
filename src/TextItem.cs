using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A named text value offered to expressions and scripts (e.g. the profile name or a file name).
/// </summary>
internal sealed class TextItem : ListElement
{
    private string value;

    public TextItem(string name, string value)
        : base(name)
    {
        SetValue(value);
    }

    public string GetValue()
    {
        return value;
    }

    public void SetValue(string v)
    {
        value = v ?? string.Empty;
    }

    /// <summary>
    /// Text has no number format; the value is given as it is.
    /// </summary>
    public override string FormatValue(string format, CultureInfo culture)
    {
        return GetValue();
    }

    /// <summary>
    /// Text has no numeric value, so nothing is added to the number lists.
    /// </summary>
    public override void AppendValues(List<string> names, List<double> values)
    {
    }

    public override bool CopyFrom(ListElement other)
    {
        if (!other.GetName().Equals(GetName()) || !other.GetType().Equals(GetType()))
            return false;
        SetValue(((TextItem)other).GetValue());
        return true;
    }
}
