internal static partial class PixelPacker
{
    public static int BitsPerPixel;
    public static int Levels;
    public static int MaxLevel;
    public static int DoubleLevels;
    public static int DoubleMaxLevel;
    public static int Shift;
    public static int Scale;
    public static int Mode;

    /// <summary>
    /// Mode is the sample count cast to int. Each branch picks a Scale so that Scale × MaxLevel is
    /// 255: 85 × 3, 17 × 15 and 1 × 255. With the default of 4 bits, the derived values are Levels
    /// 16, MaxLevel 15, DoubleLevels 32, DoubleMaxLevel 31 and Shift 4.
    /// </summary>
    public static void SetMode(AntiAliasSamples samples)
    {
        Mode = (int)samples;
        switch (Mode)
        {
            case 4:
                BitsPerPixel = 2;
                Scale = 85;
                break;
            case 256:
                BitsPerPixel = 8;
                Scale = 1;
                break;
            default:
                BitsPerPixel = 4;
                Scale = 17;
                break;
        }
        Levels = 1 << BitsPerPixel;
        MaxLevel = Levels - 1;
        DoubleLevels = Levels * 2;
        DoubleMaxLevel = DoubleLevels - 1;
        Shift = 8 - BitsPerPixel;
    }

    /// <summary>
    /// Reads the static state set by SetMode. Each product is cast to byte, so any result above 255
    /// wraps.
    /// </summary>
    public static byte Pack(byte value)
    {
        switch (Mode)
        {
            case 0:
                value = (byte)(value * Scale);
                // The signed shift copies the top bit across the byte, giving 0 or 255. With Scale
                // 17, an input of 8 gives 136 and so 255, while 7 gives 119 and so 0.
                value = (byte)((sbyte)value >> 7);
                break;
            case 4:
                BitsPerPixel = 2;
                value = (byte)(value * Scale);
                break;
            case 256:
                break;
            default:
                value = (byte)(value * Scale);
                Scale = 17;
                break;
        }
        return value;
    }
}
