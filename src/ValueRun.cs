/*
 * Pairs a 32-bit number with a one-byte code, packed without padding into 5 bytes to match
 * GetSize, with Save and Load using the same field order.
 */
using System.IO;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Pack = 1)]
partial struct ValueRun
{
	[FieldOffset(0)]
	public int number;

	[FieldOffset(4)]
	public byte code;

	public ValueRun(int number, byte code)
	{
		this.number = number;
		this.code = code;
	}

	public static long GetSize()
	{
		return 5L;
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(number);
		writer.Write(code);
	}

	public void Load(BinaryReader reader)
	{
		number = reader.ReadInt32();
		code = reader.ReadByte();
	}
}
