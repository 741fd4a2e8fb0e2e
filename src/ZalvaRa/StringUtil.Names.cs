using System.Collections.Generic;

namespace ZalvaRa
{
    /// <summary>StringUtil under the names its callers use.</summary>
    internal static partial class StringUtil
    {
        /// <summary>Shortens a long text to maxLength characters and a continuation mark (see Truncate).</summary>
        public static string Shorten(string text, int maxLength) => Truncate(text, maxLength);

        /// <summary>Drops the last count characters (a trailing separator).</summary>
        public static string TrimEndChars(string text, int count) => RemoveLast(text, count);

        /// <summary>Drops the first count characters.</summary>
        public static string TrimStartChars(string text, int count) => RemoveFirst(text, count);

        /// <summary>The lines as one text, each on its own indented line (see ToBulletList).</summary>
        public static string Join(List<string> lines, string indent) => ToBulletList(lines, indent);

        /// <summary>Whether text is an absolute http or https address (see IsWebUrl).</summary>
        public static bool IsValidUrl(string text) => IsWebUrl(text);

        /// <summary>Placeholder lines of fill characters hiding values (see RandomFillLines).</summary>
        public static List<string> CreateMaskedList(int count, int min, int max, char fill) => RandomFillLines(count, min, max, fill);

        /// <summary>Whether the value accepts the format (see CanFormat).</summary>
        public static bool SupportsFormat<T>(T value, string format) where T : System.IFormattable => CanFormat(value, format);
    }
}
