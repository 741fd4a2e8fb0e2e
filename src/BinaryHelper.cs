/// <summary>
/// Fixed-width numbers for the binary job and calibration formats. The plain names read and write
/// big-endian (network order), the LE names little-endian, whatever the machine's own order.
/// </summary>
internal static class BinaryHelper
{
    private static byte[] ReadExact(BinaryReader reader, int count)
    {
        byte[] bytes = reader.ReadBytes(count);
        if (bytes.Length != count)
        {
            throw new EndOfStreamException();
        }
        return bytes;
    }

    /// <summary>
    /// Bytes of a value in the requested order (BitConverter gives the machine order).
    /// </summary>
    private static byte[] Order(byte[] bytes, bool bigEndian)
    {
        if (BitConverter.IsLittleEndian == bigEndian)
        {
            Array.Reverse(bytes);
        }
        return bytes;
    }

    #region Big-endian

    public static void WriteInt16(BinaryWriter writer, short value) => writer.Write(Order(BitConverter.GetBytes(value), true));
    public static void WriteUInt16(BinaryWriter writer, ushort value) => writer.Write(Order(BitConverter.GetBytes(value), true));
    public static void WriteInt32(BinaryWriter writer, int value) => writer.Write(Order(BitConverter.GetBytes(value), true));
    public static void WriteUInt32(BinaryWriter writer, uint value) => writer.Write(Order(BitConverter.GetBytes(value), true));
    public static void WriteFloat(BinaryWriter writer, float value) => writer.Write(Order(BitConverter.GetBytes(value), true));
    public static void WriteDouble(BinaryWriter writer, double value) => writer.Write(Order(BitConverter.GetBytes(value), true));

    public static short ReadInt16(BinaryReader reader) => BitConverter.ToInt16(Order(ReadExact(reader, 2), true), 0);
    public static ushort ReadUInt16(BinaryReader reader) => BitConverter.ToUInt16(Order(ReadExact(reader, 2), true), 0);
    public static int ReadInt32(BinaryReader reader) => BitConverter.ToInt32(Order(ReadExact(reader, 4), true), 0);
    public static uint ReadUInt32(BinaryReader reader) => BitConverter.ToUInt32(Order(ReadExact(reader, 4), true), 0);
    public static float ReadFloat(BinaryReader reader) => BitConverter.ToSingle(Order(ReadExact(reader, 4), true), 0);
    public static double ReadDouble(BinaryReader reader) => BitConverter.ToDouble(Order(ReadExact(reader, 8), true), 0);

    /// <summary>
    /// A layer number or count, stored as an unsigned 16-bit big-endian value.
    /// </summary>
    public static void WriteLayerNumber(BinaryWriter writer, int value) => WriteUInt16(writer, checked((ushort)value));
    public static int ReadLayerNumber(BinaryReader reader) => ReadUInt16(reader);

    #endregion

    #region Little-endian

    public static void WriteUInt16LE(BinaryWriter writer, ushort value) => writer.Write(Order(BitConverter.GetBytes(value), false));
    public static void WriteInt32LE(BinaryWriter writer, int value) => writer.Write(Order(BitConverter.GetBytes(value), false));
    public static void WriteUInt32LE(BinaryWriter writer, uint value) => writer.Write(Order(BitConverter.GetBytes(value), false));
    public static void WriteFloatLE(BinaryWriter writer, float value) => writer.Write(Order(BitConverter.GetBytes(value), false));

    public static ushort ReadUInt16LE(BinaryReader reader) => BitConverter.ToUInt16(Order(ReadExact(reader, 2), false), 0);
    public static int ReadInt32LE(BinaryReader reader) => BitConverter.ToInt32(Order(ReadExact(reader, 4), false), 0);
    public static uint ReadUInt32LE(BinaryReader reader) => BitConverter.ToUInt32(Order(ReadExact(reader, 4), false), 0);
    public static float ReadFloatLE(BinaryReader reader) => BitConverter.ToSingle(Order(ReadExact(reader, 4), false), 0);

    #endregion
}
