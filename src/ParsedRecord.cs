/// <summary>
/// Parses one text line by splitting it on a separator from the string table and dropping empty
/// pieces; with three or more pieces the third becomes Number through int.Parse, which throws on
/// non-integer text, the second becomes Label and the whole line Source, and the first is ignored.
/// Shorter lines leave Number 0 and both strings empty, and Entries always starts as an empty list.
/// </summary>
internal sealed class ParsedRecord {
    public int Number;
    public List<FormatDescriptor> Entries;
    public string Source = string.Empty;
    public string Label = string.Empty;
    public ParsedRecord(string line) {
        Entries = new List<FormatDescriptor>();
        string[] parts = line.Split(new[] { EncodedStringTable.LookupString(-2032513257) }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length >= 3) {
            Number = int.Parse(parts[2]);
            Source = line;
            Label = parts[1];
        }
    }
}

/// <summary>
/// Four indices in two pairs; SwapPairs exchanges first with second and third with fourth, which
/// reverses the operands of Difference (points[SecondIndex] - points[FirstIndex]), and Equals
/// compares all four.
/// </summary>
public struct IndexPair2 : IEquatable<IndexPair2> {
    public int FirstIndex;
    public int SecondIndex;
    public int ThirdIndex;
    public int FourthIndex;
    public IndexPair2(int firstIndex, int secondIndex, int thirdIndex, int fourthIndex) {
        FirstIndex = firstIndex;
        SecondIndex = secondIndex;
        ThirdIndex = thirdIndex;
        FourthIndex = fourthIndex;
    }
    public void SwapPairs() {
        int first = FirstIndex;
        int third = ThirdIndex;
        FirstIndex = SecondIndex;
        ThirdIndex = FourthIndex;
        SecondIndex = first;
        FourthIndex = third;
    }
    public Vector33 Difference(Vector33[] points) {
        Vector33[] source = points;
        Vector33 result = source[SecondIndex] - source[FirstIndex];
        return result;
    }
    public bool Equals(IndexPair2 other) {
        IndexPair2 pair = other;
        if (pair.FirstIndex == FirstIndex && pair.SecondIndex == SecondIndex && other.ThirdIndex == ThirdIndex && other.FourthIndex == FourthIndex) {
            return true;
        }
        return false;
    }
}
