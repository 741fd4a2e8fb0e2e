using System;

/// <summary>
/// Extension for easier access to attributes
/// </summary>
internal static class EnumAttributeExtensions
{
    /// <summary>
    /// GetAttribute
    /// </summary>
    public static T GetAttribute<T>(this Enum enumValue) where T : Attribute
    {
        // Returns the first attribute of type T on the enum member, or null when there is none.
        // Inherited attributes are not searched.
        var member = enumValue.GetType().GetMember(enumValue.ToString())[0];
        var attributes = member.GetCustomAttributes(typeof(T), false);
        if (attributes.Length == 0)
        {
            return null;
        }

        return (T)attributes[0];
    }
}
