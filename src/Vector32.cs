/// <summary>
/// Vector32
/// </summary>
internal struct Vector32 : System.IEquatable<Vector32>
{
    public float X;
    public float Y;
    public float Z;

    /// <summary>
    /// ctor
    /// </summary>
    public Vector32(float nx, float ny, float nz)
    {
        X = nx;
        Y = ny;
        Z = nz;
    }

    /// <summary>
    /// ctor
    /// </summary>
    public Vector32(Vector33 normal)
    {
        this.X = normal.X;
        this.Y = normal.Y;
        this.Z = normal.Z;
    }

    public static readonly float Epsilon = 0.00001f;

    /// <summary>
    /// GetHashCode
    /// </summary>  
    public override int GetHashCode()
    {
        // Equals matches points within Epsilon of each other, so no per-coordinate hash can stay
        // consistent with it; every key shares one hash code and Equals decides.
        return 391;
    }

    /// <summary>
    /// Equals
    /// </summary>
    public bool Equals(Vector32 other)
    {
        // Equality is tolerant per axis. For example, (1,0,0) equals (1.000005,0,0) because each
        // difference is below Epsilon (0.00001).
        float ax = other.X > X ? other.X - X : X - other.X;
        float ay, az;
        ay = other.Y > Y ? other.Y - Y : Y - other.Y;
        az = other.Z > Z ? other.Z - Z : Z - other.Z;
        return ax < Epsilon && ay < Epsilon && az < Epsilon;
    }

    /// <summary>
    /// ToString
    /// </summary>  
    public override string ToString()
    {
        return X + " / " + Y + " / " + Z;
    }
}
