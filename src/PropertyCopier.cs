using System;
using System.Reflection;
using System.Linq;

/// <summary>
/// PropertyCopier
/// </summary>
internal static class PropertyCopier
{
    /// <summary>
    /// CopyPropertiesTo
    /// </summary>
    public static void CopyPropertiesTo(object source, Type interfaceType, object destination)
    {
        // Get all properties of the source object
        PropertyInfo[] sourceProperties = source.GetType().GetProperties();

        // Get all properties of the destination object
        PropertyInfo[] destinationProperties = destination.GetType().GetProperties();

        // Get all properties of the interface
        PropertyInfo[] interfaceProperties = interfaceType.GetProperties();

        // Iterate through interface properties
        foreach (var intProperty in interfaceProperties)
        {
            // Find the corresponding property on the source object
            PropertyInfo sourceProperty = sourceProperties.FirstOrDefault(p => p.Name == intProperty.Name);

            // Find the corresponding property on the destination object
            PropertyInfo destinationProperty = destinationProperties.FirstOrDefault(p => p.Name == intProperty.Name);

            // Check if both properties exist
            if (sourceProperty != null && destinationProperty != null)
            {
                // Set the value of the destination property
                destinationProperty.SetValue(destination, sourceProperty.GetValue(source));
            }
        }
    }

    /// <summary>
    /// CopyPropertiesFrom
    /// </summary>
    public static void CopyPropertiesFrom(object source, Type interfaceType, object destination)
    {
        // Get all properties of the source object
        PropertyInfo[] sourceProperties = source.GetType().GetProperties();

        // Get all properties of the destination object
        PropertyInfo[] destinationProperties = destination.GetType().GetProperties();

        // Get all properties of the interface
        PropertyInfo[] interfaceProperties = interfaceType.GetProperties();

        // Iterate through interface properties
        foreach (var intProperty in interfaceProperties)
        {
            // Find the corresponding property on the source object
            PropertyInfo sourceProperty = sourceProperties.FirstOrDefault(p => p.Name.Equals(intProperty.Name));

            // Find the corresponding property on the destination object
            PropertyInfo destinationProperty = destinationProperties.FirstOrDefault(p => p.Name.Equals(intProperty.Name));

            // Check if both properties exist
            if (sourceProperty != null && destinationProperty != null)
            {
                // Set the value of the source property
                sourceProperty.SetValue(source, destinationProperty.GetValue(destination));
            }
        }
    }
}
