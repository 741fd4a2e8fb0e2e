/*
 * Parses one setting string into named parts. The constructor splits the string on a looked-up
 * separator and strips a marker from each piece. The marker decides whether the piece becomes the
 * title, suffix, tag or value. The value is then rebuilt as value, separator, suffix. Order comes
 * straight from the slice height argument, and the constructor never sets the prefix. ToString
 * returns the rebuilt value.
 */
using System;

internal sealed class ConfigLine
{
	private string title;

	private string suffix;

	private string prefix;

	private string tag;

	private string value;

	private int order;

	public ConfigLine(string setting, int sliceHeight)
	{
		SetOrder(sliceHeight);
		// RemoveEmptyEntries drops the empty pieces left by repeated or trailing separators, so
		// they never reach the marker checks.
		string[] array = setting.Split(new string[1] { EncodedStringTable.LookupString(-2032513257) }, StringSplitOptions.RemoveEmptyEntries);
		foreach (string text in array)
		{
			// The checks run in a fixed order, so a piece holding two markers is taken by the
			// first match. A piece with no marker is ignored, and a later piece with the same
			// marker overwrites an earlier one.
			if (text.Contains(EncodedStringTable.LookupString(-2032484156)))
			{
				SetTitle(text.Replace(EncodedStringTable.LookupString(-2032484156), string.Empty));
			}
			else if (text.Contains(EncodedStringTable.LookupString(-2032484129)))
			{
				SetSuffix(text.Replace(EncodedStringTable.LookupString(-2032484129), string.Empty));
			}
			else if (text.Contains(EncodedStringTable.LookupString(-2032468014)))
			{
				SetTag(text.Replace(EncodedStringTable.LookupString(-2032468014), string.Empty));
			}
			else if (text.Contains(EncodedStringTable.LookupString(-2032468444)))
			{
				SetValue(text.Replace(EncodedStringTable.LookupString(-2032468444), string.Empty));
			}
		}
		// This runs after the loop, and a null value or suffix concatenates as empty. For example,
		// value 5 with no suffix piece becomes 5 followed by the separator.
		SetValue(GetValue() + EncodedStringTable.LookupString(-2032513257) + GetSuffix());
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public string GetSuffix()
	{
		return suffix;
	}

	public void SetSuffix(string value)
	{
		suffix = value;
	}

	public string GetPrefix()
	{
		return prefix;
	}

	public void SetPrefix(string value)
	{
		prefix = value;
	}

	public string GetTag()
	{
		return tag;
	}

	public void SetTag(string value)
	{
		tag = value;
	}

	public string GetValue()
	{
		return value;
	}

	public void SetValue(string value)
	{
		this.value = value;
	}

	public int GetOrder()
	{
		return order;
	}

	public void SetOrder(int value)
	{
		order = value;
	}

	public override string ToString()
	{
		// After construction the value is never null, because the concatenation above always
		// yields a string. A later SetValue(null) makes this call throw.
		return GetValue().ToString();
	}
}
