using System;

internal sealed class NamePrefixAttribute : Attribute
{
    /// <summary>A marker without a name of its own: the prefix is the fixed part alone.</summary>
    public NamePrefixAttribute()
        : this(string.Empty)
    {
    }

    public NamePrefixAttribute(string a)
    {
        Prefix = a;
        // The fixed prefix is added only when it is missing, so a name that already has it is not
        // prefixed twice.
        if (!Prefix.StartsWith(ResourceStrings.GetString(1582536906)))
        {
            Prefix = ResourceStrings.GetString(1582536906) + a;
        }
    }

    public string Prefix { get; set; }
}
