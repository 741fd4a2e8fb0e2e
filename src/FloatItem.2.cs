/*
 * Holds one named float, formats it with a caller-chosen format and culture, adds it as a
 * name/value pair to parallel label and data lists, and copies its value from a matching element.
 */
using System.Collections.Generic;
using System.Globalization;

internal sealed class FloatItem : ListElement
{
    private float value;

    public FloatItem(string s, float f)
        : base(s)
    {
        SetValue(f);
        SetDescription(ResourceStrings.GetString(1582534661));
    }

    public float GetValue()
    {
        return value;
    }

    public void SetValue(float size)
    {
        value = size;
    }

    public override string FormatValue(string format, CultureInfo culture)
    {
        // An invalid format does not throw; it yields text built around the format string.
        if (!StringUtils.IsValidFormat<float>(GetValue(), format))
        {
            return ResourceStrings.GetString(1582490905) + format + ResourceStrings.GetString(1582490894);
        }
        return GetValue().ToString(format, culture.NumberFormat);
    }

    public override void AppendValues(List<string> data_labels, List<double> data)
    {
        data_labels.Add(GetName());
        data.Add(GetValue());
    }

    public override bool CopyFrom(ListElement property)
    {
        // A match needs equal names and the exact runtime type, which keeps the cast below safe to
        // perform; a mismatch on either returns false and leaves the value unchanged.
        if (!property.GetName().Equals(GetName()))
        {
            return false;
        }
        if (!property.GetType().Equals(GetType()))
        {
            return false;
        }
        SetValue(((FloatItem)property).GetValue());
        return true;
    }
}
