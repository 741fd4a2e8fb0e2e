/*
 * A category attribute whose display text is looked up by its key in the application's resource
 * manager; a null or empty result, or any exception during the lookup, returns the key unchanged.
 */
using System;
using System.ComponentModel;

internal sealed class LocalizedCategoryAttribute : CategoryAttribute
{
    public LocalizedCategoryAttribute(string category)
        : base(category)
    {
    }

    protected override string GetLocalizedString(string value)
    {
        string result;
        try
        {
            string text = LocalizedStrings.GetResourceManager().GetString(value);
            if (string.IsNullOrEmpty(text))
                result = value;
            else
                result = text;
        }
        catch (Exception)
        {
            result = value;
        }
        return result;
    }
}
