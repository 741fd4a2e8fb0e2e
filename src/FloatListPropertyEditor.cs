/*
 * Turns separator-delimited text into a List<float> set on a property through reflection,
 * reporting bad input with AppHost.ShowError.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

internal sealed class FloatListPropertyEditor : PropertyConverter
{
    public FloatListPropertyEditor(string key, string value) : base(key, value)
    {
    }

    public override bool Matches(object o, PropertyInfo property, string value)
    {
        // Empty entries are dropped, so doubled or trailing separators are ignored and a value
        // made only of separators counts as empty.
        var floats = value.Split(PairSeparator, StringSplitOptions.RemoveEmptyEntries);

        if (floats.Length == 0)
        {
            AppHost.ShowError(string.Format(ResourceStrings.GetString(1582527430), Key, value, GetFormatError()));
            return false;
        }

        List<float> result = new List<float>();
        foreach (var f in floats)
        {
            // Parsing is all-or-nothing: the first unparsable entry shows an error naming it and
            // returns false before the property is set.
            if (float.TryParse(f, out float res))
            {
                result.Add(res);
            }
            else
            {
                AppHost.ShowError(string.Format(ResourceStrings.GetString(1582529623) + f + ResourceStrings.GetString(1582529598), Key, value, GetFormatError()));
                return false;
            }
        }

        property.SetValue(o, result);

        return true;
    }

    private string GetFormatError()
    {
        return string.Format(ResourceStrings.GetString(1582529756), PairSeparator);
    }

    public override string FormatValue(object o, PropertyInfo property)
    {
        if (property.GetValue(o) == null)
            return ResourceStrings.GetString(1582527041);

        // The text is built from Key and the separator hint, not from the stored numbers.
        return Key + ResourceStrings.GetString(1582528055) + GetFormatError();
    }
}
