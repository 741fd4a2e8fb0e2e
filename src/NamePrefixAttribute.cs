using System;

internal sealed class NamePrefixAttribute : Attribute
{
    // Bare [NamePrefix] takes the name of the member it marks, as the explicit uses pass it.
    public NamePrefixAttribute([System.Runtime.CompilerServices.CallerMemberName] string a = "")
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
