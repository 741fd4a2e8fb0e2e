/// <summary>
/// One "property" line of a PLY header: "property float x" gives type float and name x;
/// "property list uchar int vertex_indices" gives type list, count type uchar, item type int and
/// name vertex_indices. ByteCount is the size of one value of a scalar type in a binary file.
/// </summary>
internal sealed class SliceLine
{
    public SliceLine(string line)
    {
        RawLine = line ?? string.Empty;
        string[] parts = RawLine.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length >= 5 && parts[1] == "list")
        {
            Type = parts[1];
            CountType = parts[2];
            ItemType = parts[3];
            Name = parts[4];
        }
        else if (parts.Length >= 3)
        {
            Type = parts[1];
            Name = parts[2];
        }
        ByteCount = SizeOf(Type);
    }

    public string RawLine { get; }

    public string Name { get; } = string.Empty;

    /// <summary>Value type (float, double, uchar, int...) or "list".</summary>
    public string Type { get; } = string.Empty;

    /// <summary>Type of a list's count (lists only).</summary>
    public string CountType { get; } = string.Empty;

    /// <summary>Type of a list's items (lists only).</summary>
    public string ItemType { get; } = string.Empty;

    /// <summary>Bytes of one value of the type (0 for lists and unknown types).</summary>
    public int ByteCount { get; }

    private static int SizeOf(string type)
    {
        switch (type)
        {
            case "char": case "uchar": case "int8": case "uint8": return 1;
            case "short": case "ushort": case "int16": case "uint16": return 2;
            case "int": case "uint": case "float": case "int32": case "uint32": case "float32": return 4;
            case "double": case "float64": return 8;
            default: return 0;
        }
    }
}
