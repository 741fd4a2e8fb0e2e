/*
 * Attribute that stores a message key and turns it into display text through Localizer when asked.
 */
using System;

internal sealed class LocalizedNameAttribute : System.Attribute
{
    private string gismsg;
    public LocalizedNameAttribute(string attributeMsg)
    {
        gismsg = attributeMsg;//Constructor
    }

    public string GetLocalizedText()
    {
        return Localizer.Localize(gismsg);//Return description
    }
}
