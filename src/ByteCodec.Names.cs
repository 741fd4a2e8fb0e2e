/// <summary>ByteCodec under the names the rasterisers and image writers use.</summary>
internal static partial class ByteCodec
{
    /// <summary>Bits per level for the current mode (2, 8 or 4).</summary>
    public static int Shift => bitShift;

    /// <summary>Levels for the current mode (1 &lt;&lt; Shift).</summary>
    public static int Scale => blockSize;

    /// <summary>The largest level (Scale - 1).</summary>
    public static int Mask => blockMask;

    public static int DoubleScale => doubleBlockSize;

    public static int DoubleMask => doubleBlockMask;

    public static void Configure(ColorType colorType) => SetMode(colorType);

    /// <summary>A level turned into the byte written for the current mode.</summary>
    public static byte Encode(byte value) => ApplyMode(value);

    public static byte GetByteWithLowerLimitOf0(byte value) => ApplyMode(value);
}
