/*
 * A packed six-byte record of an int Id and two bytes, Kind and Level, serialized field by field;
 * Read expects the exact order Write produces: four bytes of Id, then Kind, then Level.
 */
using System.IO;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Pack = 1)]
internal partial struct RepeatRun
{
    [FieldOffset(0)]
    public int Id;
    [FieldOffset(4)]
    public byte Kind;
    [FieldOffset(5)]
    public byte Level;

    public RepeatRun(int id, int kind, byte level)
    {
        Id = id;
        // Casting the int kind to byte keeps only the low 8 bits in an unchecked context, so 300
        // becomes 44.
        Kind = (byte)kind;
        Level = level;
    }

    public int ComputeOffset()
    {
        // Adds Id and Kind; for example, Id 10 and Kind 3 give 13.
        return Id + Kind;
    }

    public static long GetVersion()
    {
        return 6L;
    }

    public void Write(BinaryWriter writer)
    {
        writer.Write(Id);
        writer.Write(Kind);
        writer.Write(Level);
    }

    public void Read(BinaryReader reader)
    {
        Id = reader.ReadInt32();
        Kind = reader.ReadByte();
        Level = reader.ReadByte();
    }
}
