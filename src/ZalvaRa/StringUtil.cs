/*
 * String helpers for the app. Some pad or cut text into fixed-width char or byte arrays; others
 * add and strip characters at either end, or build bullet lists, initials and unique names.
 * Several fixed pieces of text come from EncodedStringTable lookups, and two come from
 * LocalizedStrings. Most methods are standalone. GetUniqueName calls RemoveLast, and
 * RandomFillLines repeats RandomFill.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ZalvaRa
{
    /*
        This module defines a series of utilities for dealing with numeric and alphanumeric data.
    */
    internal static partial class StringUtil
    {
        /// <summary>
        /// GetLetter indexes this string for positions 0 to 25.
        /// </summary>
        public static string Letters = EncodedStringTable.LookupString(-2032505733);

        /// <summary>The text's ASCII bytes in a field of length bytes, the rest filled with fill (longer text is cut).</summary>
        public static byte[] ToAsciiField(string text, int length, byte fill) { byte[] field = new byte[length]; for (int i = 0; i < length; i++) field[i] = i < text.Length ? (byte)text[i] : fill; return field; }

        public static string ToBulletList(List<string> lines, string indent)
        {
            // A single line comes back bare, without indent, prefix or newline. An empty list
            // yields an empty string.
            if (lines.Count == 1)
            {
                return lines[0];
            }

            string text = string.Empty;
            foreach (string item in lines)
            {
                // Every line, including the last, ends with Environment.NewLine.
                text = text + indent + EncodedStringTable.LookupString(-2032513257) + item + Environment.NewLine;
            }

            return text;
        }

        public static int CountLines(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException(EncodedStringTable.LookupString(-2032505772));
            }

            if (text == string.Empty)
            {
                return 0;
            }

            int num = -1;
            int num2 = 0;
            // Counts occurrences of Environment.NewLine and adds one. Text ending with a newline
            // therefore counts an extra empty line.
            while (-1 != (num = text.IndexOf(Environment.NewLine, num + 1)))
            {
                num2++;
            }

            return num2 + 1;
        }

        public static string ReplaceAll(this string text, string replacement, string[] values)
        {
            foreach (string oldValue in values)
            {
                // Replacements run in array order on the already-changed text, so an earlier
                // replacement can create a match for a later value.
                text = text.Replace(oldValue, replacement);
            }

            return text;
        }

        public static string GetPluralLabel(int count)
        {
            if (count == 1)
            {
                return EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText0012();
            }

            return EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText0162();
        }

        public static string RemoveLast(this string text, int count)
        {
            if (text is null)
            {
                return string.Empty;
            }

            // A count longer than the text yields an empty string instead of an exception.
            if (text.Length < count)
            {
                return string.Empty;
            }

            return text.Remove(text.Length - count, count);
        }

        public static string RemoveFirst(this string text, int count)
        {
            if (text is null)
            {
                return string.Empty;
            }

            if (text.Length < count)
            {
                return string.Empty;
            }

            return text.Remove(0, count);
        }

        public static string Truncate(this string text, int maxLength)
        {
            if (text.Length <= maxLength)
            {
                return text;
            }

            // The result is maxLength characters plus the looked-up suffix, so it is longer than
            // maxLength.
            return text.Substring(0, maxLength) + EncodedStringTable.LookupString(-2032505681);
        }

        public static string ToBase64(string text)
        {
            Encoding uTF = Encoding.UTF8;
            string s = text;
            return Convert.ToBase64String(uTF.GetBytes(s));
        }

        public static string FromBase64(string text)
        {
            byte[] bytes = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(bytes);
        }

        public static char[] ToFixedCharArray(this string text, int length, char fill)
        {
            if (length <= 0)
            {
                // A non-positive length means the text length plus its absolute value. For
                // example, "ab" with -3 gives 5 chars: a, b and three fills.
                length = text.Length + -1 * length;
            }

            char[] array = new char[length];
            for (int i = 0; i < array.Length; i++)
            {
                if (i < text.Length)
                {
                    array[i] = text[i];
                }
                else
                {
                    array[i] = fill;
                }
            }

            return array;
        }

        public static byte[] ToFixedByteArray(this string text, int length, byte fill)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Null or empty text returns an empty array whatever length is given.
                return Array.Empty<byte>();
            }

            byte[] bytes = Encoding.ASCII.GetBytes(text);
            if (length <= 0)
            {
                // Uses the same length rule as ToFixedCharArray: a non-positive length is added,
                // as an absolute value, to the text length.
                length = text.Length + -1 * length;
            }

            byte[] array = new byte[length];
            for (int num = 0; num < array.Length; num++)
            {
                if (num < text.Length)
                {
                    array[num] = bytes[num];
                }
                else
                {
                    array[num] = fill;
                }
            }

            return array;
        }

        public static string GetInitials(string name)
        {
            // Text without the looked-up separator gives its first two characters in upper case,
            // or a single character unchanged.
            if (!name.Contains(EncodedStringTable.LookupString(-2032513257)))
            {
                if (name.Length == 1)
                {
                    return name;
                }

                return name.Substring(0, 2).ToUpper();
            }

            // The words are split on spaces with empties dropped. For example, "ada lovelace"
            // gives "AL" from the first letters of the first two words.
            string[] array = name.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (array.Length == 1)
            {
                if (array[0].Length == 1)
                {
                    return array[0];
                }

                return array[0].Substring(0, 2).ToUpper();
            }

            char c = array[0][0];
            char c2 = array[1][0];
            return $"{c}{c2}".ToUpper();
        }

        public static string Capitalize(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            char c = char.ToUpper(text[0]);
            return $"{c}{text.Substring(1)}";
        }

        public static string RandomFill(int min, int max, char fill)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The character count comes from RandomUtils.RandomInt(min, max), so the bounds follow
            // that method's rules.
            int num = RandomUtils.RandomInt(min, max);
            for (int i = 0; i < num; i++)
            {
                stringBuilder.Append(fill);
            }

            return stringBuilder.ToString();
        }

        public static List<string> RandomFillLines(int count, int min, int max, char fill)
        {
            List<string> list = new List<string>();
            for (int i = 0; i < count; i++)
            {
                list.Add(RandomFill(min, max, fill));
            }

            return list;
        }

        public static bool CanFormat<T>(this T value, string format) where T : IFormattable
        {
            try
            {
                // Any exception from formatting, not just FormatException, is reported as false.
                value.ToString(format, null);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static char GetLetter(int index)
        {
            // Out-of-range indexes return '-' instead of throwing.
            if (index < 0 || index > 25)
            {
                return '-';
            }

            return Letters[index];
        }

        public static bool IsWebUrl(string text)
        {
            // Only absolute URIs whose scheme is http or https are accepted.
            if (!Uri.TryCreate(text, UriKind.Absolute, out Uri result))
            {
                return false;
            }

            if (result.Scheme != Uri.UriSchemeHttp)
            {
                return result.Scheme == Uri.UriSchemeHttps;
            }

            return true;
        }

        public static string PadCenter(this string text, int length, char fill)
        {
            int num = 0;
            // The fill alternates, starting on the left. Example: "ab" to length 5 gives "-ab",
            // then "-ab-", then "--ab-".
            while (text.Length < length)
            {
                char c;
                if (num % 2 == 0)
                {
                    c = fill;
                    text = $"{c}{text}";
                }
                else
                {
                    c = fill;
                    text = $"{text}{c}";
                }

                num++;
            }

            return text;
        }

        public static string GetUniqueName(List<string> existing, string name, bool caseSensitive, bool useCopyWord)
        {
            // The base name is lowered unless caseSensitive; a trailing four-character looked-up
            // suffix is split off and re-appended at the end.
            string copyWord = LocalizedStrings.CopyText().ToLower();
            string text = name.ToLower();
            if (caseSensitive)
            {
                text = name;
            }

            string text2 = string.Empty;
            if (text.EndsWith(EncodedStringTable.LookupString(-2032513124)))
            {
                text = text.RemoveLast(4);
                text2 = EncodedStringTable.LookupString(-2032513124);
            }

            if (text.EndsWith(EncodedStringTable.LookupString(-2032505003)))
            {
                text = text.RemoveLast(4);
                text2 = EncodedStringTable.LookupString(-2032505003);
            }

            // The split uses the original name, not the lowered one. If the bracket part is a
            // number, optionally with the copy word, the base becomes the trimmed text before '['.
            string[] array = name.Split('[');
            if (array.Length == 2)
            {
                if (array[1].Contains(copyWord))
                {
                    string text3 = array[1].Replace(EncodedStringTable.LookupString(-2032513257), string.Empty).Replace(EncodedStringTable.LookupString(-2032504274), string.Empty)
                        .Replace(copyWord, string.Empty);
                    if (int.TryParse(text3, out int _))
                    {
                        text = array[0].Trim();
                    }
                }
                else
                {
                    string s = array[1].Replace(EncodedStringTable.LookupString(-2032513257), string.Empty).Replace(EncodedStringTable.LookupString(-2032504274), string.Empty);
                    if (int.TryParse(s, out int _))
                    {
                        text = array[0].Trim();
                    }
                }
            }

            // A name not in the list is returned without any bracketed number.
            if (!existing.Contains(text + text2))
            {
                return text + text2;
            }

            int num = 1;
            string text4 = copyWord + EncodedStringTable.LookupString(-2032513257);
            if (!useCopyWord)
            {
                text4 = string.Empty;
            }

            // The counter starts at 1 and rises until the candidate is not in the list. In
            // case-insensitive mode the lowered candidate is tested, but the returned name keeps
            // its casing.
            string text5 = text + EncodedStringTable.LookupString(-2032504282) + text4 + num.ToString() + EncodedStringTable.LookupString(-2032504274) + text2;
            if (caseSensitive)
            {
                while (existing.Contains(text5))
                {
                    num++;
                    text5 = text + EncodedStringTable.LookupString(-2032504282) + text4 + num.ToString() + EncodedStringTable.LookupString(-2032504274) + text2;
                }
            }
            else
            {
                while (existing.Contains(text5.ToLower()))
                {
                    num++;
                    text5 = text + EncodedStringTable.LookupString(-2032504282) + text4 + num.ToString() + EncodedStringTable.LookupString(-2032504274) + text2;
                }
            }

            return text5;
        }
    }
}
