/*
 * Localises a category name by looking it up in the resource manager, keeping the key text itself
 * when the lookup gives null or empty or throws.
 */
using System;
using System.ComponentModel;

internal sealed class LocalizedCategory : CategoryAttribute
{
    protected override string GetLocalizedString(string value)
    {
        string category;
        try
        {
            string localized = ResourceStrings2.ResourceManager().GetString(value);
            if (!string.IsNullOrEmpty(localized))
            {
                category = localized;
            }
            else
            {
                category = value;
            }
        }
        catch (Exception)
        {
            category = value;
        }
        return category;
    }
}
