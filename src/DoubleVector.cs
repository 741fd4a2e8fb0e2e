/// <summary>
/// Holds a two-component double vector with component-wise Min and Max; the one-argument
/// constructor sets both components to the same value.
/// </summary>
public struct DoubleVector
{
    public double X;
    public double Y;

    public DoubleVector(double x, double y)
    {
        X = x;
        Y = y;
    }

    public DoubleVector(double value)
    {
        X = value;
        Y = value;
    }

    /// <summary>
    /// Works on the by-value copy value1, so the caller's vector is untouched; for example, (1, 5)
    /// and (3, 2) give (1, 2).
    /// </summary>
    public static DoubleVector Min(DoubleVector value1, DoubleVector value2)
    {
        value1.Y = value1.Y < value2.Y ? value1.Y : value2.Y;
        value1.X = value1.X < value2.X ? value1.X : value2.X;
        return value1;
    }

    public static DoubleVector Max(DoubleVector value1, DoubleVector value2)
    {
        value1.Y = value1.Y > value2.Y ? value1.Y : value2.Y;
        value1.X = value1.X > value2.X ? value1.X : value2.X;
        return value1;
    }
}
