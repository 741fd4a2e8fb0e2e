/*
 * A key string and a value string.
 */
#nullable enable
internal sealed class TextPair
{
    public string Key;
    public string Value;
}
