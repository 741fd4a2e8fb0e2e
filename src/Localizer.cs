/*
 * Resolves a resource key to display text. It tries the current-culture lookup, then the es-ES
 * resources, then the key itself, and finally applies the ColorPalette text replacements.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class Localizer
{
	public static string Localize(string key)
	{
		if (key == null)
		{
			// A null key returns empty text without any lookup.
			return string.Empty;
		}
		string text = LocalizedStrings.GetResourceManager().GetString(key);
		if (string.IsNullOrEmpty(text))
		{
			string @string = LocalizedStrings.GetResourceManager().GetString(key, new CultureInfo("es-ES"));
			if (!string.IsNullOrEmpty(@string))
			{
				text = @string;
			}
			else
			{
				text = key;
			}
		}
		if (ColorPalette.TextReplacements.Count > 0)
		{
			foreach (KeyValuePair<string, string> item in ColorPalette.TextReplacements)
			{
				// Replacements apply in sequence, so a later one can rewrite text produced by an
				// earlier one.
				if (text.Contains(item.Key))
				{
					text = text.Replace(item.Key, item.Value);
				}
			}
		}
		return text;
	}
}
