/*
 * Converts key values with modifier flags to text and back. ToKeyString appends one text per set
 * modifier in a fixed order, then the key name. ParseKey splits the text on '+', parses the last
 * part as the key and ORs in a flag for each earlier part that matches a modifier text exactly.
 */
using System;
using FCore.fservices;

internal static class KeyExtensions
{
	public static string ToKeyString(this KeyService.FKey key)
	{
		string text = string.Empty;
		if ((key & KeyService.FKey.Control) != 0)
		{
			text += EncodedStringTable.LookupString(-2032418941);
		}
		if ((key & KeyService.FKey.Alt) != 0)
		{
			text += EncodedStringTable.LookupString(-2032418921);
		}
		if ((key & KeyService.FKey.Shift) != 0)
		{
			text += EncodedStringTable.LookupString(-2032418838);
		}
		if ((key & KeyService.FKey.Meta) != 0)
		{
			text += EncodedStringTable.LookupString(-2032418817);
		}
		// Keeps only the low 16 bits, dropping the modifier flags. A value that matches no named
		// member prints as a number.
		KeyService.FKey keyCode = (KeyService.FKey)0xFFFF & key;
		text += keyCode.ToString();
		return text;
	}

	public static KeyService.FKey ParseKey(this string text)
	{
		KeyService.FKey result = KeyService.FKey.Unknown;
		// Null or empty text gives Unknown.
		if (string.IsNullOrEmpty(text))
		{
			return result;
		}
		string[] parts = text.Split('+', StringSplitOptions.None);
		// Enum.TryParse is case-sensitive here and also accepts numeric text. An unrecognised key
		// name makes the whole result Unknown, whatever the modifiers are.
		if (!Enum.TryParse<KeyService.FKey>(parts[parts.Length - 1], out result))
		{
			return KeyService.FKey.Unknown;
		}
		for (int i = 0; i < parts.Length - 1; i++)
		{
			// Comparison is exact and case-sensitive. Parts that match no modifier text are
			// ignored.
			if (parts[i].Equals(EncodedStringTable.LookupString(-2032418829)))
			{
				result |= KeyService.FKey.Control;
			}
			if (parts[i].Equals(EncodedStringTable.LookupString(-2032418874)))
			{
				result |= KeyService.FKey.Shift;
			}
			if (parts[i].Equals(EncodedStringTable.LookupString(-2032418854)))
			{
				result |= KeyService.FKey.Alt;
			}
			if (parts[i].Equals(EncodedStringTable.LookupString(-2032419284)))
			{
				result |= KeyService.FKey.Meta;
			}
		}
		return result;
	}
}
