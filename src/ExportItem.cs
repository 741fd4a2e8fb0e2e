/*
 * Parses one delimited line into a record. Each field that contains one of four marker strings is
 * stored, with the marker removed, as the title, subtitle, tag or combined text, and the subtitle
 * is then appended to the combined text that ToString returns.
 */
using System;

internal sealed class ExportItem
{
	public ExportItem(string line, int index)
	{
		this.SetIndex(index);
		// Empty pieces between repeated delimiters are dropped, so the loop only sees non-empty
		// fields.
		string[] array = line.Split(new string[] { ResourceStrings.GetString(1582503020) }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			// Markers are tested in this order, so a field holding several goes only to the first
			// match, and a later field with the same marker overwrites the earlier value.
			if (text.Contains(ResourceStrings.GetString(1582535170)))
			{
				this.SetTitle(text.Replace(ResourceStrings.GetString(1582535170), string.Empty));
			}
			else if (text.Contains(ResourceStrings.GetString(1582535223)))
			{
				this.SetSubtitle(text.Replace(ResourceStrings.GetString(1582535223), string.Empty));
			}
			else if (text.Contains(ResourceStrings.GetString(1582535464)))
			{
				this.SetTag(text.Replace(ResourceStrings.GetString(1582535464), string.Empty));
			}
			else if (text.Contains(ResourceStrings.GetString(1582535458)))
			{
				this.SetCombined(text.Replace(ResourceStrings.GetString(1582535458), string.Empty));
			}
		}
		// This runs even when no combined or subtitle field was found, because concatenating null
		// yields an empty string; the combined text is then just the delimiter.
		this.SetCombined(this.GetCombined() + ResourceStrings.GetString(1582503020) + this.GetSubtitle());
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public string GetSubtitle()
	{
		return subtitle;
	}

	public void SetSubtitle(string value)
	{
		subtitle = value;
	}

	public string GetComment()
	{
		return comment;
	}

	public void SetComment(string value)
	{
		comment = value;
	}

	public string GetTag()
	{
		return tag;
	}

	public void SetTag(string value)
	{
		tag = value;
	}

	public string GetCombined()
	{
		return combined;
	}

	public void SetCombined(string value)
	{
		combined = value;
	}

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int value)
	{
		index = value;
	}

	public override string ToString()
	{
		return this.GetCombined().ToString();
	}

	private string title;

	private string subtitle;

	private string comment;

	private string tag;

	private string combined;

	private int index;
}
