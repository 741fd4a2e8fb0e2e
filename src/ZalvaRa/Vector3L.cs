namespace ZalvaRa;

/// <summary>
/// Three-component vector with integer coordinates.
/// </summary>
internal struct Vector3L {
    /// <summary>
    /// The X coordinate.
    /// </summary>
    public long X;
    /// <summary>
    /// The Y coordinate.
    /// </summary>
    public long Y;
    /// <summary>
    /// The Z coordinate.
    /// </summary>
    public long Z;

    /// <summary>
    /// Initializes a new instance of the <see cref="Vector3L" /> struct.
    /// </summary>
    /// <param name="x">The X coordinate.</param>
    /// <param name="y">The Y coordinate.</param>
    /// <param name="z">The Z coordinate.</param>
    public Vector3L(long x, long y, long z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>
    /// Implements the operator +.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    /// <returns>The result of the operator.</returns>
    public static Vector3L operator +(Vector3L left, Vector3L right)
    {
        // Structs are passed by value, so left is a private copy here. Changing its fields does
        // not alter the caller's operand. Sums outside the long range wrap in the default
        // unchecked context, e.g. long.MaxValue + 1 becomes long.MinValue.
        left.X += right.X;
        left.Y += right.Y;
        left.Z += right.Z;
        return left;
    }

    /// <summary>
    /// Implements the operator -.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    /// <returns>The result of the operator.</returns>
    public static Vector3L operator -(Vector3L left, Vector3L right)
    {
        // This works on a copy as operator + does, so the caller's left value is unchanged.
        // Differences that leave the long range wrap the same way.
        left.X -= right.X;
        left.Y -= right.Y;
        left.Z -= right.Z;
        return left;
    }
    /// <summary>
    /// Gets the squared length of this vector.
    /// </summary>
    /// <returns>System.Int64.</returns>
    public long LengthSquared() => X * X + Y * Y + Z * Z;
    /// <summary>
    /// Gets the squared length of the specified vector.
    /// </summary>
    /// <param name="vector">The vector.</param>
    /// <returns>System.Int64.</returns>
    public static long LengthSquaredOf(ref Vector3L vector) => vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z;
    /// <summary>
    /// Subtracts the second vector from the first into a result.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    /// <param name="result">The result.</param>
    public static void Subtract(ref Vector3L left, ref Vector3L right, out Vector3L result) => result = new Vector3L(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
    /// <summary>
    /// Subtracts the second vector from the first in place.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    public static void Subtract(ref Vector3L left, ref Vector3L right)
    {
        // Unlike operator -, this writes through the ref, so the caller's left variable itself
        // changes. If left and right refer to the same variable, every component ends at zero.
        left.X -= right.X;
        left.Y -= right.Y;
        left.Z -= right.Z;
    }
    /// <summary>
    /// Adds the two vectors into a result.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    /// <param name="result">The result.</param>
    public static void Add(ref Vector3L left, ref Vector3L right, out Vector3L result) => result = new Vector3L(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
    /// <summary>
    /// Adds the second vector to the first in place.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    public static void Add(ref Vector3L left, ref Vector3L right)
    {
        // This writes through the ref into the caller's left variable. If both arguments are the
        // same variable, each component doubles, e.g. (1, 2, 3) becomes (2, 4, 6).
        left.X += right.X;
        left.Y += right.Y;
        left.Z += right.Z;
    }
    /// <summary>
    /// Determines whether the specified vector has the same coordinates.
    /// </summary>
    /// <param name="other">The other vector.</param>
    /// <returns>System.Boolean.</returns>
    public bool IsEqualTo(ref Vector3L other) => X == other.X && Y == other.Y && Z == other.Z;
    /// <summary>
    /// Converts to string.
    /// </summary>
    /// <returns>A string that represents this instance.</returns>
    public override string ToString() => EncodedStringTable.LookupString(-2032514448) + X + EncodedStringTable.LookupString(-2032505045) + Y + EncodedStringTable.LookupString(-2032505045) + Z + EncodedStringTable.LookupString(-2032504274);

}
