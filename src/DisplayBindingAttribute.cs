using System;

/// <summary>
/// Marks a property of a template component as shown and edited in the template's property list
/// (TemplateRenderer.GetProperties). DisplayName, when set, replaces the property name there.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
internal sealed class DisplayBindingAttribute : Attribute
{
    public DisplayBindingAttribute()
    {
    }

    public DisplayBindingAttribute(string displayName)
    {
        DisplayName = displayName;
    }

    public string DisplayName { get; set; }
}
