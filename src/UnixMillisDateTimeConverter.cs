/*
 * Converts DateTime to and from a JSON string that carries milliseconds since 1970-01-01. Read
 * first tries a regex whose first group holds the number. It falls back to general date parsing
 * and otherwise throws JsonException. Write embeds the millisecond count into a fixed
 * invariant-culture format.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

internal sealed class UnixMillisDateTimeConverter : System.Text.Json.Serialization.JsonConverter<System.DateTime> {
    /// <summary>
    /// Constructed without a DateTimeKind, so it is Unspecified. Subtraction in Write ignores the
    /// Kind of the value, and Read returns Unspecified results.
    /// </summary>
    private static readonly System.DateTime UnixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0);
    private static readonly System.Text.RegularExpressions.Regex DatePattern = new System.Text.RegularExpressions.Regex(EncodedStringTable.LookupString(-2032593363), System.Text.RegularExpressions.RegexOptions.CultureInvariant);

    public override System.DateTime Read(ref System.Text.Json.Utf8JsonReader reader, System.Type typeToConvert, System.Text.Json.JsonSerializerOptions options)
    {
        string text = reader.GetString();
        System.Text.RegularExpressions.Match match = DatePattern.Match(text);
        long milliseconds;
        // The fallback runs when the pattern does not match or the digits do not fit in a long.
        if (!match.Success || !long.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out milliseconds)) {
            System.DateTime parsed = System.DateTime.Now;
            // This fallback uses the current culture, so the accepted text depends on machine
            // settings.
            if (System.DateTime.TryParse(text, out parsed)) {
                return parsed;
            }

            throw new System.Text.Json.JsonException();
        }

        // For example, 86400000 yields 1970-01-02 00:00.
        return UnixEpoch.AddMilliseconds(milliseconds);
    }

    public override void Write(System.Text.Json.Utf8JsonWriter writer, System.DateTime value, System.Text.Json.JsonSerializerOptions options)
    {
        System.TimeSpan elapsed = value - UnixEpoch;
        // Convert.ToInt64 rounds to the nearest integer with ties to even, so fractional
        // milliseconds are lost; 2.5 ms becomes 2.
        long milliseconds = System.Convert.ToInt64(elapsed.TotalMilliseconds);
        string formatted = System.FormattableString.Invariant(System.Runtime.CompilerServices.FormattableStringFactory.Create(EncodedStringTable.LookupString(-2032593358), new object[] {milliseconds}));
        writer.WriteStringValue(formatted);
    }
}
