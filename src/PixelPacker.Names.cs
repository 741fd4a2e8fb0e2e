/// <summary>
/// PixelPacker under the names the cell rasteriser and coverage code use: a cell is
/// 1 &lt;&lt; BitsPerPixel subpixels wide, so the subpixel shift and scale are the level bits and count.
/// </summary>
internal static partial class PixelPacker
{
    public static int Bits => BitsPerPixel;

    public static int PixelShift => BitsPerPixel;

    public static int PixelScale => Levels;

    /// <summary>The even-odd fold mask (DoubleLevels - 1).</summary>
    public static int LevelMask => DoubleMaxLevel;
}
