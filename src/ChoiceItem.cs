/*
 * Holds one selectable entry made of a title, a subtitle and an SkiaSharp bitmap. Two sets of
 * accessors read and write the same three fields, so a value written through either name is seen
 * through the other.
 */
using SkiaSharp;


internal sealed partial class ChoiceItem
{
	/// <summary>
	/// No setter checks its value, so each of these fields can hold null.
	/// </summary>
	string title;
	string subtitle;
	SKBitmap thumbnail;

	public string GetTitle ()
	{
		return title;
	}

	public void SetTitle (string value)
	{
		title = value;
	}

	public string GetSubtitle ()
	{
		return subtitle;
	}

	public void SetSubtitle (string value)
	{
		subtitle = value;
	}

	public SKBitmap Thumbnail
    {
        get
        {
            return thumbnail;
        }
        set
        {
            thumbnail = value;
        }
    }

	// The same text, subtitle and picture under the names EnumHelper gives them (EnumEntry is
	// this class).
	public string GetName ()
	{
		return title;
	}

	public void SetText (string value)
	{
		title = value;
	}

	public string GetFallbackText ()
	{
		return subtitle;
	}

	public void SetFallbackText (string value)
	{
		subtitle = value;
	}

	public SKBitmap Icon
	{
		get
		{
			return thumbnail;
		}
		set
		{
			thumbnail = value;
		}
	}
}
