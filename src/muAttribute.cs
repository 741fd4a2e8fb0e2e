using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

/// <summary>
/// Attribute of a List&lt;float&gt; settings property (such as NestingSettings.CustomRotationAngles)
/// set from text: the values are separated by ComponentSeparator (","), each read with the invariant culture. A
/// text with any value that is not a number leaves the property unchanged.
/// </summary>
internal sealed class muAttribute : PropertyEditorBase
{
    public muAttribute(string name, string description)
        : base(name, description)
    {
    }

    public override bool TryParseInRange(object target, PropertyInfo property, string text)
    {
        List<float> values = new List<float>();
        foreach (string part in (text ?? string.Empty).Split(new[] { ComponentSeparator }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (!float.TryParse(part.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                AppStartup.LogConsole(DisplayName + ": " + text);
                return false;
            }
            values.Add(value);
        }
        property.SetValue(target, values);
        return true;
    }

    public override string GetDisplayText(object target, PropertyInfo property)
    {
        IEnumerable<float> values = property.GetValue(target) as IEnumerable<float> ?? Enumerable.Empty<float>();
        return DisplayName + "=" + string.Join(ComponentSeparator, values.Select(value => value.ToString(CultureInfo.InvariantCulture)));
    }
}
