/// <summary>
/// Compares two byte arrays by content: two nulls count as equal, a single null or differing
/// lengths as unequal, and otherwise it scans index by index and returns false at the first
/// differing byte.
/// </summary>
internal sealed class ByteArrayEquality
{
    public static bool AreEqual(byte[] first, byte[] second)
    {
        if (((first == null) 
                    && (second == null)))
        {
            return true;
        }
        if ((first == null))
        {
            return false;
        }
        if ((second == null))
        {
            return false;
        }
        if ((first.Length != second.Length))
        {
            return false;
        }
        for (int index = 0; (index < first.Length); index = (index + 1))
        {
            if ((first[index] != second[index]))
            {
                return false;
            }
        }
        return true;
    }
}
