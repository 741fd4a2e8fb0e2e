/// <summary>
/// MathUtil under the names its callers use: pak clamps, pah/pai are the smallest/largest of
/// three, the angle factors convert degrees and radians.
/// </summary>
internal static partial class MathUtil
{
    public static int pak(int value, int min, int max) => Clamp(value, min, max);

    public static float pak(float value, float min, float max) => Clamp(value, min, max);

    public static float pah(float a, float b, float c) => Min3(a, b, c);

    public static int pah(int a, int b, int c) => Min3(a, b, c);

    public static double pah(double a, double b, double c) => Min3(a, b, c);

    public static float pai(float a, float b, float c) => Max3(a, b, c);

    public static int pai(int a, int b, int c) => Max3(a, b, c);

    public static double pai(double a, double b, double c) => Max3(a, b, c);

    public static float pah(float a, float b, float c, float d) => Min4(a, b, c, d);

    public static float pai(float a, float b, float c, float d) => Max4(a, b, c, d);

    /// <summary>Degrees to radians (multiply an angle in degrees).</summary>
    public static float DegToRad => DegreesToRadians;

    public static float ozj => DegreesToRadians;

    public static float abdd => DegreesToRadians;

    /// <summary>Radians to degrees (multiply an angle in radians).</summary>
    public static float RadToDeg => RadiansToDegrees;

    public static float abde => RadiansToDegrees;
}
