using System;

/// <summary>
/// Marks a property as a named value of its class (profile fields, job and layer values): reports
/// and templates list these properties and use the given name, or the property name when none is
/// given (ReportBuilder).
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
internal sealed class ItemNameAttribute : Attribute
{
    private string name;

    public ItemNameAttribute()
    {
    }

    public ItemNameAttribute(string name)
    {
        this.name = name;
    }

    /// <summary>
    /// The name the value is listed under; null or empty means the property name.
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }
}
