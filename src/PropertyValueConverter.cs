/*
 * Writes a property's string value through reflection and formats it back as name, separator and
 * value.
 */
using System.Reflection;

internal sealed class PropertyValueConverter : PropertyConverter
{
    public PropertyValueConverter(string key, string value) : base(key, value)
    {
    }

    public override bool Matches(object target, PropertyInfo property, string value)
    {
        // The string is assigned as it is, and every call reports a match.
        property.SetValue(target, value);
        return true;
    }

    public override string FormatValue(object target, PropertyInfo property)
    {
        object value = property.GetValue(target);
        if (value == null)
        {
            // A null value yields a fixed text instead of the name-and-value form.
            return ResourceStrings.GetString(1582527041);
        }
        return this.PropertyName + ResourceStrings.GetString(1582528055) + GeometryExtensions.ToStringOrEmpty(value);
    }
}
