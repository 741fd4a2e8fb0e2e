/// <summary>
/// The 2D cross product of double-precision points, under the name the float form has.
/// </summary>
internal static partial class MathUtil
{
    public static double Cross(Point2D a, Point2D b) => Cross2D(a, b);
}
