/*
 * Holds a name, description, optional bitmap and optional link for one documentation item and
 * appends it to a StringBuilder as HTML text. There are two constructors: one takes two strings,
 * the other takes a ToolbarHintAttribute's title, tooltip, icon and shortcut. Both end with
 * formatValues, which swaps a looked-up token in the name and description for the accent color
 * hex. WriteHtml then emits a line for the name and link, followed by the description, wrapped
 * together with an inline image unless it already carries the wrapper text.
 */
using System.Text;
using System;
using System.IO;

sealed class DocumentationEntry
{
    private string name;
    private string description;
    private SkiaSharp.SKBitmap image;
    private string link;
    public DocumentationEntry(string f, string ot)
    {
        SetName(f);
        SetDescription(ot);
        // formatValues calls Replace on both strings, so the name and description must be non-null
        // by this point.
        formatValues();
    }

    public DocumentationEntry(ToolbarHintAttribute go)
    {
        SetName(go.Title);
        SetDescription(go.Tooltip);
        if(go.Icon != null)
        {
            SetImage(go.Icon);
        }
        if(!string.IsNullOrEmpty(go.Shortcut))
        {
            SetLink(go.Shortcut);
        }
        formatValues();
    }
    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public string GetDescription()
    {
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    public SkiaSharp.SKBitmap GetImage()
    {
        return image;
    }

    public void SetImage(SkiaSharp.SKBitmap value)
    {
        image = value;
    }

    public string GetLink()
    {
        return link;
    }

    public void SetLink(string value)
    {
        link = value;
    }

    private void formatValues()
    {
        SetDescription(GetDescription().Replace(EncodedStringTable.LookupString(-2032663439), ColorPalette.GetAccentColorHex()));
        SetName(GetName().Replace(EncodedStringTable.LookupString(-2032663439), ColorPalette.GetAccentColorHex()));
    }

    public void WriteHtml(StringBuilder g)
    {
        string r = string.Empty;
        if(!string.IsNullOrEmpty(GetLink()))
        {
            r = EncodedStringTable.LookupString(-2032663485) + GetLink() + EncodedStringTable.LookupString(-2032663394);
        }
        g.AppendLine(EncodedStringTable.LookupString(-2032663315) + GetName() + EncodedStringTable.LookupString(-2032513257) + r + EncodedStringTable.LookupString(-2032663328));
        string th = string.Empty;
        if(GetImage() != null)
        {
            using(MemoryStream m = new MemoryStream())
            {
                // The bitmap is encoded as PNG at quality 100 and embedded as base64 text, so the
                // HTML needs no separate image file.
                GetImage().Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).SaveTo(m);
                string t = Convert.ToBase64String(m.ToArray());
                th = EncodedStringTable.LookupString(-2032477336) + t + EncodedStringTable.LookupString(-2032663308);
            }
        }
        // When the description already contains the wrapper text, it is written as is and the
        // image markup built above is dropped.
        if(!GetDescription().Contains(EncodedStringTable.LookupString(-2032663360)))
        {
            g.AppendLine(EncodedStringTable.LookupString(-2032663360) + th + EncodedStringTable.LookupString(-2032513257) + GetDescription() + EncodedStringTable.LookupString(-2032663334));
            return;
        }
        g.AppendLine(GetDescription());
    }
}
