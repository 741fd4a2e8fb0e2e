using System.IO;

/// <summary>
/// The names LayerCache uses for a single pixel: number is the position, code the value.
/// </summary>
partial struct ValueRun
{
    public int Position => number;

    public byte Value => code;

    public static long Size() => GetSize();

    public void Read(BinaryReader reader) => Load(reader);

    public void Write(BinaryWriter writer) => Save(writer);
}
