/*
 * Turns a resource key into display text: a null key gives an empty string, and otherwise the
 * current culture's resource is tried, then a fixed fallback culture, then the key itself. Every
 * ThemeConfig.DisplayPairs entry is then applied as a replace-all on the result, in enumeration
 * order, so a later pair can rewrite an earlier pair's output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

class LocalizedText
{
    public static string Localize(string key)
    {
        if (key == null)
        {
            return string.Empty;
        }

        string text = LocalizedStrings.GetResourceManager().GetString(key);
        if (string.IsNullOrEmpty(text)) //try source language.
        {
            var sourceText = LocalizedStrings.GetResourceManager().GetString(key, new System.Globalization.CultureInfo(ResourceStrings.GetString(1582501524)));
            if (!string.IsNullOrEmpty(sourceText))
            {
                text = sourceText;
            }
            else
            {
                // Neither culture has text, so the key is shown rather than a blank.
                text = key;
            }
        }

        if (ThemeConfig.DisplayPairs.Count > 0)
        {
            foreach (KeyValuePair<string, string> pair in ThemeConfig.DisplayPairs)
            {
                if (text.Contains(pair.Key))
                {
                    text = text.Replace(pair.Key, pair.Value);
                }
            }
        }

        return text;
    }
}
