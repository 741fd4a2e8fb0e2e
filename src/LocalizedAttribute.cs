/*
 * Attribute that stores a group key and returns LocalizedText.Localize of that key on request.
 */
using System;

sealed class LocalizedAttribute : Attribute
{
    private string group;
    public LocalizedAttribute(string group)
    {
        this.group = group;
    }
    public string GetLocalizedText()
    {
        return LocalizedText.Localize(group);
    }
}
