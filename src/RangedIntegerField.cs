/*
 * Checks text typed for an integer property against an inclusive Minimum..Maximum range and writes
 * it to the property by reflection; when parsing or the range check fails, it shows an error and
 * leaves the property untouched.
 */
using System.Reflection;

internal sealed class RangedIntegerField : PropertyConverter
{
    public RangedIntegerField(string name, string description, int minimum, int maximum, int increment, string suffix, bool isOptional = false) : base(name, description)
    {
        Minimum = minimum;
        Maximum = maximum;
        Increment = increment;
        Suffix = suffix;
        IsOptional = isOptional;
    }

    public int Minimum { get; set; }

    public int Maximum { get; set; }

    public int Increment { get; set; }

    public string Suffix { get; set; }

    public bool IsOptional { get; set; }

    public override bool Matches(object target, PropertyInfo property, string text)
    {
        int value = 0;
        if (!int.TryParse(text, out value))
        {
            AppHost.ShowError(string.Format(ResourceStrings.GetString(1582527247), Key, text));
            return false;
        }

        // Both bounds are inclusive: with Minimum 1 and Maximum 10, "10" is stored and "11" is
        // rejected.
        if (value < Minimum || value > Maximum)
        {
            AppHost.ShowError(string.Format(ResourceStrings.GetString(1582527122), new object[] { Key, text, Minimum, Maximum }));
            return false;
        }

        property.SetValue(target, value);
        return true;
    }

    public override string FormatValue(object target, PropertyInfo property)
    {
        object value = property.GetValue(target);
        // A null property value yields a fixed resource text instead of the key-prefixed form.
        if (value == null)
            return ResourceStrings.GetString(1582527041);

        return Key + ResourceStrings.GetString(1582528055) + value.ToString();
    }
}
