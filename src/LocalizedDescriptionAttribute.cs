/*
 * A description attribute whose text is looked up by key in the LocalizedStrings resource manager.
 * If no text is found, the key itself is used. An optional fallback text is looked up the same way
 * and falls back to the given image name.
 */
#pragma warning disable IDE1006
using System;
using System.ComponentModel;
using System.Windows.Forms;

internal sealed class LocalizedDescriptionAttribute:DescriptionAttribute
{
    public Type ResourceType;
    public string FallbackText;
    public LocalizedDescriptionAttribute(string str, string ImageName = null, Type type = null)
    {
        this.FallbackText = ImageName;
        this.ResourceType = type;

        // If the resource lookup throws, both texts are reset to the raw arguments, so a lookup
        // failure never escapes the constructor.
        try
        {
            // The fallback text is looked up only when ImageName is non-empty. Otherwise it stays
            // as passed, which may be null.
            if (!string.IsNullOrEmpty(ImageName))
            {
                this.FallbackText = LocalizedStrings.GetResourceManager().GetString(str);
                if (string.IsNullOrEmpty(this.FallbackText))
                    this.FallbackText = ImageName;
            }
            DescriptionValue = LocalizedStrings.GetResourceManager().GetString(str);
            if(string.IsNullOrEmpty(this.DescriptionValue))
                this.DescriptionValue = str;
        }
        catch(Exception ex)
        {
            DescriptionValue = str;
            FallbackText = ImageName;
        }
    }
}
