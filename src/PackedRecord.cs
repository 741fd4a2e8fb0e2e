/*
 * Holds an int index and a flag byte in a packed explicit five-byte layout; Write emits the index
 * then the byte, and Read consumes them in that same order.
 */
using System.IO;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Pack = 1)]
internal struct PackedRecord
{
	[FieldOffset(0)]
	public int Index;

	[FieldOffset(4)]
	public byte Flags;

	public PackedRecord(int index, byte flags)
	{
		Index = index;
		Flags = flags;
	}

	public static long GetVersion()
	{
		return 5L;
	}

	public void Write(BinaryWriter inWriter)
	{
		inWriter.Write(Index);
		inWriter.Write(Flags);
	}

	public void Read(BinaryReader inReader)
	{
		Index = inReader.ReadInt32();
		Flags = inReader.ReadByte();
	}
}
