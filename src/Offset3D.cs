/*
 * Value type for a float offset along three axes, with componentwise + and -, a shared Zero
 * instance and an exact zero test.
 */
#nullable enable
struct Offset3D
{
    public float X, Y, Z;

    public Offset3D(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }
    public static readonly Offset3D Zero = new Offset3D(0, 0, 0);

    public static Offset3D operator +(Offset3D a, Offset3D b) => new Offset3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

    public static Offset3D operator -(Offset3D a, Offset3D b) => new Offset3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

    public bool IsZero()
    {
        // The comparison is exact, so a component of 0.0001 makes IsZero return false.
        if (X != 0) return false;
        if (Y != 0) return false;
        if (Z != 0) return false; return true;
    }
}
