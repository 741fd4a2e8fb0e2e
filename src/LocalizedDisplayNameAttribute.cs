/*
 * Display-name attribute that looks up its text in the localized string table by key and falls
 * back to the key itself.
 */
using System;
using System.ComponentModel;

internal sealed class LocalizedDisplayNameAttribute : DisplayNameAttribute
{
    public LocalizedDisplayNameAttribute(string key)
    {
        try
        {
            // An empty or missing lookup and any exception from the lookup both leave the raw key
            // as the shown name, so a display name always ends up set.
            DisplayNameValue = LocalizedStrings.qya().GetString(key);
            if (string.IsNullOrEmpty(DisplayNameValue))
            {
                DisplayNameValue = key;
            }
        }
        catch (Exception)
        {
            DisplayNameValue = key;
        }
    }
}
