/*
 * Holds a converter that parses text into a Vector3 and writes it onto a property found by
 * reflection, plus a type carrying one project identifier.
 */
using System.Reflection;

internal sealed class PointAttribute : PropertyConverter
{
    public PointAttribute(string key, string value) : base(key, value)
    {
    }

    /// <summary>
    /// On a failed parse the property is left untouched. The input's braces are doubled because the
    /// input is spliced into the format string itself, where a lone brace would make string.Format
    /// throw.
    /// </summary>
    public override bool Matches(object propertyOwner, PropertyInfo property, string input)
    {
        if (!Vector3.TryParse(input, out Vector3 result))
        {
            AppHost.WriteLine(string.Format(
                                ResourceStrings.GetString(1582529869) + input?.Replace("{", "{{").Replace("}", "}}") +
                                ResourceStrings.GetString(1582529598), Key, input, GetAvailableValues()));

            return false;
        }
        property.SetValue(propertyOwner, result);
        return true;
    }


    private string GetAvailableValues() => string.Format(ResourceStrings.GetString(1582529997), ValueSeparator);

    /// <summary>
    /// The current value is never printed: a null property gives a fixed message, and any other
    /// value gives Key followed by the accepted values.
    /// </summary>
    public override string FormatValue(object propertyOwner, PropertyInfo property)
    {

            if (property.GetValue(propertyOwner) == null)
            {
                return ResourceStrings.GetString(1582527041);
            }


            return Key + ResourceStrings.GetString(1582528055) + GetAvailableValues();
    }
}

internal sealed class ProjectReference
{
    public string projectId { get; set; }
}
