/*
 * Abstract source that yields bytes one at a time through NextByte.
 */
#nullable enable

internal abstract class ByteProvider
{
    public abstract byte NextByte();
}
