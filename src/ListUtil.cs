using System.Globalization;
using System.Text;

/// <summary>
/// Small helpers the program calls from everywhere: list edits without duplicates, null-safe and
/// file-safe texts, formatting, and tolerance comparisons of vectors.
/// </summary>
internal static class ListUtil
{
    // ---- lists --------------------------------------------------------------------------------

    /// <summary>Adds the item unless the list already holds it.</summary>
    public static void AddUnique<T>(List<T> list, T item)
    {
        if (!list.Contains(item))
            list.Add(item);
    }

    public static void AddIfMissing<T>(List<T> list, T item) => AddUnique(list, item);

    /// <summary>Adds the item to a list of texts unless its text is already there.</summary>
    public static void AddIfMissing(List<string> list, object item) => AddUnique(list, Convert.ToString(item, CultureInfo.InvariantCulture));

    public static void AddDistinct<T>(List<T> list, T item) => AddUnique(list, item);

    /// <summary>Adds the item unless present (older name).</summary>
    public static void epb<T>(List<T> list, T item) => AddUnique(list, item);

    public static void RemoveItem<T>(List<T> list, T item)
    {
        list.Remove(item);
    }

    // ---- texts --------------------------------------------------------------------------------

    public static string EmptyIfNull(string text) => text ?? string.Empty;

    public static string NullToEmpty(string text) => text ?? string.Empty;

    public static string ToStringSafe(string text) => text ?? string.Empty;

    public static string Sanitize(string text) => text ?? string.Empty;

    public static string WebString(string text) => text ?? string.Empty;

    public static string FormatLabel(string text) => text ?? string.Empty;

    public static string FormatName(string text) => text ?? string.Empty;

    public static string FormatAddress(string address) => (address ?? string.Empty).Trim();

    /// <summary>Text of a status or message, for display (no translation table for device texts).</summary>
    public static string Translate(string text) => text ?? string.Empty;

    public static string ToDisplayString(object value) => value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);

    /// <summary>Any value as text (null gives an empty text).</summary>
    public static string epn(object value) => ToDisplayString(value);

    public static string FormatValue(object value) => ToDisplayString(value);

    public static string MakeNote(string text) => string.IsNullOrEmpty(text) ? string.Empty : "(" + text + ")";

    /// <summary>A number with two decimals and its unit.</summary>
    public static string epe(double value, string unit) => value.ToString("0.00", CultureInfo.InvariantCulture) + unit;

    /// <summary>The text with characters that may not stand in a file name replaced by '_'.</summary>
    public static string ResolveText(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        char[] invalid = Path.GetInvalidFileNameChars();
        var builder = new StringBuilder(text.Length);
        foreach (char c in text)
            builder.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
        return builder.ToString();
    }

    /// <summary>Only the letters and digits of the value's text.</summary>
    public static string IsOnlyLettersAndNumbers(object value)
    {
        string text = ToDisplayString(value);
        var builder = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            if (char.IsLetterOrDigit(c))
                builder.Append(c);
        }
        return builder.ToString();
    }

    /// <summary>A payload (text or UTF-8 bytes) as a path.</summary>
    public static string ToPathString(object payload)
    {
        if (payload is byte[] bytes)
            return Encoding.UTF8.GetString(bytes);
        return ToDisplayString(payload);
    }

    /// <summary>The JSON text of a message part (a JsonElement or any object).</summary>
    public static string GetRawTextValue(object value)
    {
        if (value is System.Text.Json.JsonElement element)
            return element.GetRawText();
        if (value is string text)
            return text;
        return System.Text.Json.JsonSerializer.Serialize(value);
    }

    /// <summary>Currency symbol of an ISO currency code (EUR gives €); the code itself when unknown.</summary>
    public static string GetCurrencySymbol(object currency)
    {
        string code = ToDisplayString(currency);
        foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
        {
            try
            {
                var region = new RegionInfo(culture.Name);
                if (string.Equals(region.ISOCurrencySymbol, code, StringComparison.OrdinalIgnoreCase))
                    return region.CurrencySymbol;
            }
            catch (ArgumentException)
            {
            }
        }
        return code;
    }

    /// <summary>SHA-256 of the UTF-8 text, as lower-case hex.</summary>
    public static string Hash(string text)
    {
        using (var sha = System.Security.Cryptography.SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            var builder = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
                builder.Append(b.ToString("x2"));
            return builder.ToString();
        }
    }

    // ---- numbers and vectors ------------------------------------------------------------------

    public static bool ApproxEqual(float a, float b, float tolerance) => Math.Abs(a - b) <= tolerance;

    public static bool NearlyEqual(float a, float b, float tolerance) => Math.Abs(a - b) <= tolerance;

    public static bool AreEqual(Vector33 a, Vector33 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;

    public static bool ApproxEqual(Vector33 a, Vector33 b) => ApproxEquals(a, b);

    public static bool ApproxEquals(Vector33 a, Vector33 b) => Math.Abs(a.X - b.X) <= 1e-4f && Math.Abs(a.Y - b.Y) <= 1e-4f && Math.Abs(a.Z - b.Z) <= 1e-4f;

    public static bool NearlyEqual(Vector33 a, Vector33 b) => ApproxEquals(a, b);

    /// <summary>True when a component is not a finite number.</summary>
    public static bool IsInvalid(Vector33 v) => !IsFinite(v.X) || !IsFinite(v.Y) || !IsFinite(v.Z);

    public static bool epk(Vector33 v) => IsInvalid(v);

    /// <summary>True for a normal that is not finite or has (almost) no length.</summary>
    public static bool NormalsAreInvalid(Vector33 n) => IsInvalid(n) || (n.X * n.X + n.Y * n.Y + n.Z * n.Z) < 1e-12f;

    private static bool IsFinite(float f) => !float.IsNaN(f) && !float.IsInfinity(f);
}
