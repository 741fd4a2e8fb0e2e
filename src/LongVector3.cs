/// <summary>
/// Three-component vector of 64-bit integers with arithmetic, squared length and equality, kept in
/// whole numbers. The operators change their by-value copy of left and return it, so neither
/// operand changes. SubtractAssign and AddAssign write into the caller's left through ref, while
/// Subtract and Add write a new result. In the default unchecked context, sums and squares past
/// long.MaxValue wrap.
/// </summary>
internal struct LongVector3(long x, long y, long z)
{
	public long X = x;

	public long Y = y;

	public long Z = z;

	public static LongVector3 operator +(LongVector3 left, LongVector3 right)
	{
		left.X += right.X;
		left.Y += right.Y;
		left.Z += right.Z;
		return left;
	}

	public static LongVector3 operator -(LongVector3 left, LongVector3 right)
	{
		left.X -= right.X;
		left.Y -= right.Y;
		left.Z -= right.Z;
		return left;
	}

	public long SquaredLength()
	{
		return X * X + Y * Y + Z * Z;
	}

	/// <summary>
	/// Same sum as SquaredLength, but it takes the vector by ref.
	/// </summary>
	public static long SquaredLengthOf(ref LongVector3 vector)
	{
		return vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z;
	}

	public static void Subtract(ref LongVector3 left, ref LongVector3 right, out LongVector3 result)
	{
		result = new LongVector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
	}

	public static void SubtractAssign(ref LongVector3 left, ref LongVector3 right)
	{
		left.X -= right.X;
		left.Y -= right.Y;
		left.Z -= right.Z;
	}

	public static void Add(ref LongVector3 left, ref LongVector3 right, out LongVector3 result)
	{
		result = new LongVector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
	}

	public static void AddAssign(ref LongVector3 left, ref LongVector3 right)
	{
		left.X += right.X;
		left.Y += right.Y;
		left.Z += right.Z;
	}

	public bool IsEqualTo(ref LongVector3 other)
	{
		if (X == other.X && Y == other.Y)
		{
			return Z == other.Z;
		}

		return false;
	}

	public override string ToString()
	{
		// Interleaves X, Y and Z with four resource strings and joins the seven parts.
		string[] parts = new string[7] { ResourceStrings.GetString(1582502364), null, null, null, null, null, null };
		long valueX = X;
		parts[1] = valueX.ToString();
		parts[2] = ResourceStrings.GetString(1582508260);
		long valueY = Y;
		parts[3] = valueY.ToString();
		parts[4] = ResourceStrings.GetString(1582508260);
		long valueZ = Z;
		parts[5] = valueZ.ToString();
		parts[6] = ResourceStrings.GetString(1582503700);
		return string.Concat(parts);
	}
}
