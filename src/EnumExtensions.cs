/*
 * Turns an enum value into the text of its DescriptionAttribute. When the member has no such
 * attribute, it returns the value's ToString name.
 */
using System.ComponentModel;
using System.Reflection;

internal static class EnumExtensions {
    public static string GetDescription<T>(this T enumerationValue) {
        FieldInfo fieldInfo = enumerationValue.GetType().GetField(enumerationValue.ToString());

        if (fieldInfo is not null) {
            DescriptionAttribute[] attributes = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            if (attributes is not null) {
                if (attributes.Length > 0) {
                    return attributes[0].Description;
                }
            }
        }

        // Reached when no field matches the name, for example with a combined flags value or an
        // undefined number, or when the field has no description.
        return enumerationValue.ToString();
    }
}
