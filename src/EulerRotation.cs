partial struct EulerRotation
{
    public float X;
    public float Y;
    public float Z;

    public EulerRotation(float _x, float _y, float _z)
    {
        X = _x;
        Y = _y;
        Z = _z;
    }

    /// <summary>
    /// Adds or subtracts component by component; angles are not wrapped into any range.
    /// </summary>
    public static EulerRotation operator +(EulerRotation lhs, EulerRotation rhs)
    {
        return new EulerRotation(lhs.X + rhs.X, lhs.Y + rhs.Y, lhs.Z + rhs.Z);
    }

    public static EulerRotation operator -(EulerRotation lhs, EulerRotation rhs)
    {
        return new EulerRotation(lhs.X - rhs.X, lhs.Y - rhs.Y, lhs.Z - rhs.Z);
    }

    public static readonly EulerRotation Zero = new EulerRotation(0, 0, 0);

    /// <summary>
    /// Uses exact float equality, so a tiny leftover such as 1e-7 after subtraction does not count
    /// as zero.
    /// </summary>
    public bool IsZero() { return (X == 0 && Y == 0 && Z == 0); }
}
