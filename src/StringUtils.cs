/*
 * Extension and static string helpers for joining and counting lines, trimming, padding, encoding,
 * initials, random filler strings, format and URL checks, and picking a name not already in a
 * list. Each method works on its own arguments. RepeatChar and RepeatedList draw lengths from
 * ArrayUtil2.RandomInt. SelectSuffix and MakeUniqueName read words from ResourceStrings2, and
 * MakeUniqueName calls RemoveLastChars.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal static class StringUtils
{
    /// <summary>
    /// Lookup table for IndexToLetter, where position 0 maps to 'a' and 25 to 'z'.
    /// </summary>
    public static string Alphabet = "abcdefghijklmnopqrstuvwxyz";

    public static string JoinLines(List<string> items, string issues)
    {
        // A single item is returned without the prefix or a trailing newline. With several items,
        // each becomes a line of prefix, space and item, ending in Environment.NewLine. An empty
        // list gives an empty string.
        if (items.Count == 1)
            return items[0];
        string text = string.Empty;
        foreach (string item in items)
        {
            text += issues + " " + item + Environment.NewLine;
        }
        return text;
    }

    public static int CountLines(string text)
    {
        if (text == null)
            throw new ArgumentNullException(nameof(text));
        if (text == string.Empty)
            return 0;

        // Counts Environment.NewLine occurrences and adds one, so "a" + NewLine + "b" gives 2. A
        // trailing newline adds an empty last line.
        int index = -1, count = 0;
        while (-1 != (index = text.IndexOf(Environment.NewLine, index + 1)))
        {
            count++;
        }
        return count + 1;
    }

    public static string ReplaceAll(this string text, string x, string[] y)
    {
        // Each string in y is replaced in array order, so later searches see text already changed
        // by earlier ones.
        foreach (var item in y)
            text = text.Replace(item, x);
        return text;
    }

    public static string SelectSuffix(int depth)
    {
        // A depth of exactly 1 picks the plural section text. Any other depth, including 0, picks
        // the singular.
        return " " + (depth == 1 ? ResourceStrings2.SettingsFormSections() : ResourceStrings2.SettingsFormSection());
    }

    public static string RemoveLastChars(this string input, int count)
    {
        if (input == null)
            return string.Empty;

        // A count at or beyond the length yields an empty string rather than an exception.
        if (input.Length <= count)
            return string.Empty;
        return input.Remove(input.Length - count, count);
    }

    public static string RemoveFirstChars(this string input, int count)
    {
        if (input == null)
            return string.Empty;

        if (input.Length <= count)
            return string.Empty;
        return input.Remove(0, count);
    }

    public static string Truncate(this string input, int length)
    {
        if (input.Length <= length)
            return input;
        // The ".." is added after cutting, so a truncated result is length + 2 characters long.
        return input.Substring(0, length) + "..";
    }

    public static string ToBase64(string plainText)
    {
        var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
        return Convert.ToBase64String(plainTextBytes);
    }
    public static string FromBase64(string base64EncodedData)
    {
        var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
        return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
    }

    public static char[] ToPaddedChars(this string input, int size, char x)
    {
        // A size of zero or less means the input length plus the magnitude, so "ab" with -3 gives
        // 5 slots, and 0 gives exactly the input length. A positive size shorter than the input
        // cuts it.
        if (size <= 0)
            size = input.Length + -1 * size;

        var array = new char[size];
        for (var i = 0; i < array.Length; i++)
        {
            if (i < input.Length)
                array[i] = input[i];
            else
                array[i] = x;
        }
        return array;
    }

    public static string GetInitials(string input)
    {
        // A single word gives its first two characters in upper case, and a one-character word is
        // returned unchanged. With spaces, "red fox" gives "RF".
        if (!input.Contains(" "))
        {
            if (input.Length == 1)
                return input;
            else
                return input.Substring(0, 2).ToUpper();
        }
        else
        {
            var arr = input.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length == 1)
            {
                if (arr[0].Length == 1)
                    return arr[0];
                else
                    return (arr[0].Substring(0, 2)).ToUpper();
            }
            else
                return (arr[0][0] + "" + arr[1][0]).ToUpper();
        }
    }

    public static string Capitalize(string input)
    {
        if (string.IsNullOrEmpty(input))
            return string.Empty;

        // Only the first character is upper-cased. The rest keep their case.
        if (input.Length > 1)
            return char.ToUpper(input[0]) + input.Substring(1);

        return input.ToUpper();
    }

    public static string RepeatChar(int min, int max, char x)
    {
        var text = new StringBuilder();
        // The length comes from ArrayUtil2.RandomInt, so repeated calls can give strings of
        // different lengths.
        var size = ArrayUtil2.RandomInt(min, max);
        for (var i = 0; i < size; i++)
        {
            text.Append(x);
        }
        return text.ToString();
    }

    public static List<string> RepeatedList(int amount, int min, int max, char x)
    {
        var seed = new List<string>();
        for (var i = 0; i < amount; i++)
        {
            seed.Add(RepeatChar(min, max, x));
        }
        return seed;
    }

    public static bool IsValidFormat<T>(this T value, string format) where T : IFormattable
    {
        // Any exception thrown while formatting with this format string is caught and reported as
        // false.
        try
        {
            value.ToString(format, null);
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static char IndexToLetter(int number)
    {
        if (number < 0 || number > 25)
            return '-';
        return Alphabet[number];
    }

    public static bool IsHttpUrl(string value)
    {
        string urlPattern = value;

        Uri uriResult;
        if (Uri.TryCreate(urlPattern, UriKind.Absolute, out uriResult))
        {
            // Only absolute URIs with an http or https scheme pass.
            if (uriResult.Scheme != Uri.UriSchemeHttp && uriResult.Scheme != Uri.UriSchemeHttps)
            {
                return false;
            }
            return true;
        }
        else
            return false;
    }

    public static string PadAlternating(this string input, int max, char c)
    {
        int index = 0;
        while (input.Length < max)
        {
            // Even passes prepend and odd passes append, so "ab" padded to 5 with '*' becomes
            // "*ab", "*ab*", then "**ab*".
            if (index % 2 == 0)
                input = c + input;
            else
                input = input + c;
            index++;
        }

        return input;
    }

    public static string MakeUniqueName(List<string> items, string item, bool capsOK, bool asTXT)
    {
        // The copy word is lower-cased for matching. The name is lower-cased too unless capsOK is
        // set.
        string text = ResourceStrings2.TxtCopy().ToLower(), text2 = item.ToLower();
        if (capsOK)
            text2 = item;
        string depth2 = string.Empty;
        // A .jpeg or .json extension is held aside so the counter goes before it.
        if (text2.EndsWith(".jpeg"))
        {
            text2 = text2.RemoveLastChars(5);
            depth2 = ".jpeg";
        }
        if (text2.EndsWith(".json"))
        {
            text2 = text2.RemoveLastChars(5);
            depth2 = ".json";
        }

        // If the item already has one "[" and what follows, after removing spaces, ")" and the
        // copy word, is a number, the base name becomes the text before "[", so an earlier counter
        // is dropped.
        var split = item.Split('[');
        if (split.Length == 2)
        {
            if (split[1].Contains(text))
            {
                var hit = split[1].Replace(" ", string.Empty).Replace(")", string.Empty).Replace(text, string.Empty);
                var tt = 0;
                if (int.TryParse(hit, out tt))
                    text2 = split[0].Trim();
            }
            else
            {
                var tt0 = split[1].Replace(" ", string.Empty).Replace(")", string.Empty);
                var tt = 0;
                if (int.TryParse(tt0, out tt))
                    text2 = split[0].Trim();
            }
        }

        if (!items.Contains(text2 + depth2))
            return text2 + depth2;

        // Counting starts at 1. For "photo.jpeg" already in the list with asTXT false, the first
        // candidate is "photo [1).jpeg", and the index rises until the candidate is absent.
        var index = 1;
        var epand = text + " ";
        if (!asTXT)
            epand = string.Empty;

        string result = text2 + " [" + epand + index.ToString() + ")" + depth2;
        if (capsOK)
        {
            while (items.Contains(result))
            {
                index++;
                result = text2 + " [" + epand + index.ToString() + ")" + depth2;
            }
        }
        else
        {
            // Without capsOK the lookup uses the lower-cased candidate, but the returned name
            // keeps its own casing.
            while (items.Contains(result.ToLower()))
            {
                index++;
                result = text2 + " [" + epand + index.ToString() + ")" + depth2;
            }
        }
        return result;
    }
}
