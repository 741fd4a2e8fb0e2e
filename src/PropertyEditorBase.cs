using System;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Attribute on a settings property that can be set from "key=value" text (AttributeDescriber):
/// Key is the name matched without regard to case, TrySetValue parses and range-checks the text and
/// writes the property, FormatValue gives "name=value" for listing. The attributes name their parse
/// and format steps in their own way (Validate, TryParseValue, TryParseInRange, GetDisplayText...);
/// each step here falls through to the next name, so the one an attribute overrides is reached.
/// Without an override the text is converted to the property's type with the invariant culture.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
internal abstract partial class PropertyEditorBase : Attribute
{
    /// <summary>Separator of the components of a vector value, as the error messages show it.</summary>
    public static string ComponentSeparator = ",";

    protected PropertyEditorBase()
        : this(string.Empty, string.Empty)
    {
    }

    protected PropertyEditorBase(string name, string description)
    {
        Key = name ?? string.Empty;
        DisplayName = name ?? string.Empty;
        Description = description ?? string.Empty;
    }

    /// <summary>The name the text uses for the property.</summary>
    public string Key { get; set; }

    /// <summary>The name shown in messages and listings.</summary>
    public string DisplayName { get; set; }

    public string Description { get; set; }

    /// <summary>Parses text, checks it and writes the property; false (property unchanged) when the text is rejected.</summary>
    public virtual bool TrySetValue(object target, PropertyInfo property, string text) => Validate(target, property, text);

    public virtual bool Validate(object target, PropertyInfo property, string text) => SetValueFromText(target, property, text);

    public virtual bool SetValueFromText(object target, PropertyInfo property, string text) => TryParseValue(target, property, text);

    public virtual bool TryParseValue(object target, PropertyInfo property, string text) => ParseValue(target, property, text);

    public virtual bool ParseValue(object target, PropertyInfo property, string text) => SetPropertyValue(target, property, text);

    public virtual bool SetPropertyValue(object target, PropertyInfo property, string text) => TrySetFromString(target, property, text);

    public virtual bool TrySetFromString(object target, PropertyInfo property, string text) => TryParseInRange(target, property, text);

    public virtual bool TryParseInRange(object target, PropertyInfo property, string text)
    {
        Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
        try
        {
            object value;
            if (type.IsEnum)
            {
                value = Enum.Parse(type, text, true);
            }
            else if (type == typeof(Guid))
            {
                value = Guid.Parse(text);
            }
            else
            {
                value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            property.SetValue(target, value);
            return true;
        }
        catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
        {
            AppStartup.LogConsole(DisplayName + ": " + text);
            return false;
        }
    }

    /// <summary>"name=value" for the property's current value.</summary>
    public virtual string FormatValue(object target, PropertyInfo property) => DescribeValue(target, property);

    public virtual string DescribeValue(object target, PropertyInfo property) => FormatPropertyValue(target, property);

    public virtual string FormatPropertyValue(object target, PropertyInfo property) => GetDisplayText(target, property);

    public virtual string GetDisplayText(object target, PropertyInfo property)
    {
        object value = property.GetValue(target);
        return DisplayName + "=" + Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
