/*
 * Integer 2D vector value type with arithmetic, dot and cross products, value equality and a step
 * that cycles through the eight unit neighbour directions. The operators take their operands by
 * value, change that copy and return it, so the caller's variables stay unchanged. Equality
 * compares both components, and the hash multiplies X's hash by 397 and XORs in Y's.
 */
using System;
using System.Globalization;

internal struct IntVector2 {
	public int X;
	public int Y;


	public IntVector2(int x, int y) {
		this.X = x;
		this.Y = y;
	}

	public static readonly IntVector2 UnitX = new IntVector2(1, 0);
	public static readonly IntVector2 UnitY = new IntVector2(0, 1);
	public static readonly IntVector2 Zero = new IntVector2(0, 0);
	public static readonly IntVector2 One = new IntVector2(1, 1);
	/// <summary>
	/// The separator is read once, when the type is initialised, so later changes to the current
	/// culture do not change ToString output.
	/// </summary>
	private static string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;


	public readonly float Length() {
		// The sum of squares is computed in int before the root, for example (3, 4) gives 25 and
		// then 5.
		return (float)Math.Sqrt(X * X + Y * Y);
	}

	public readonly float LengthSquared() {
		return X * X + Y * Y;
	}

	public static int Dot(IntVector2 a, IntVector2 b) {
		return a.X * b.X + a.Y * b.Y;
	}

	public readonly Point2D ToDoubleVector() {
		return new Point2D(X, Y);
	}

	public readonly int Sum() {
		return X + Y;
	}

	public static int Cross(IntVector2 a, IntVector2 b) {
		// This is the z component of the 3D cross product: Cross((1,0),(0,1)) is 1, and swapping
		// the arguments gives -1.
		return a.X * b.Y - a.Y * b.X;
	}

	// Add
	
	public static IntVector2 operator +(IntVector2 a, IntVector2 b) {
		a.X = a.X + b.X;
		a.Y = a.Y + b.Y;
		return a;
	}

	// Subtraction

	public static IntVector2 operator -(IntVector2 a, IntVector2 b) {
		a.X = a.X - b.X;
		a.Y = a.Y - b.Y;
		return a;
	}

	// Inversion
	public static IntVector2 operator -(IntVector2 a) {
		a.X = -a.X;
		a.Y = -a.Y;
		return a;
	}

	// Multiplication

	public static IntVector2 operator *(IntVector2 a, int b) {
		a.X = a.X * b;
		a.Y = a.Y * b;
		return a;
	}

	public static IntVector2 operator *(int a, IntVector2 b) {
		b.X = b.X * a;
		b.Y = b.Y * a;
		return b;
	}

	// Division

	public static IntVector2 operator /(IntVector2 a, int b) {
		// Integer division truncates toward zero, so (-3, 5) / 2 gives (-1, 2), and a divisor of
		// zero throws DivideByZeroException.
		a.X = a.X / b;
		a.Y = a.Y / b;
		return a;
	}


	public static bool operator ==(IntVector2 a, IntVector2 b) {
		return a.IsSameAs(b);
	}

	public static bool operator !=(IntVector2 a, IntVector2 b) {
		return !a.IsSameAs(b);
	}

	public override readonly bool Equals(object obj) {
		if (obj is IntVector2) {
			return this.IsSameAs((IntVector2)obj);
		}
		return false;
	}

	public readonly bool IsSameAs(IntVector2 other) {
		if (this.X == other.X) {
			return this.Y == other.Y;
		}

		return false;
	}

	public override readonly int GetHashCode() {
		unchecked {
			// Unchecked lets the multiply wrap instead of throwing when the build uses checked
			// arithmetic.
			var hashCode = X.GetHashCode() * 397;
			hashCode ^= Y.GetHashCode();
			return hashCode;
		}
	}

	public override readonly string ToString() {
		// With a comma separator, (3, 4) is written as "(3, 4)".
		return string.Format("({0}{2} {1})", X, Y, listSeparator);
	}

	public IntVector2 RotateToNextDirection() {
		// Each of the eight unit steps maps to its neighbour one eighth turn away, in the cycle
		// (1,0), (1,-1), (0,-1), (-1,-1), (-1,0), (-1,1), (0,1), (1,1), and back to (1,0); any
		// other value, Zero included, returns Zero.
		if (this.X == 1 && this.Y == 0) {
			return new IntVector2(1, -1);
		}
		if (this.X == 1 && this.Y == 1) {
			return new IntVector2(1, 0);
		}
		if (this.X == 0 && this.Y == 1) {
			return new IntVector2(1, 1);
		}
		if (this.X == -1 && this.Y == 1) {
			return new IntVector2(0, 1);
		}
		if (this.X == -1 && this.Y == 0) {
			return new IntVector2(-1, 1);
		}
		if (this.X == -1 && this.Y == -1) {
			return new IntVector2(-1, 0);
		}
		if (this.X == 0 && this.Y == -1) {
			return new IntVector2(-1, -1);
		}
		if (this.X == 1 && this.Y == -1) {
			return new IntVector2(0, -1);
		}
		return IntVector2.Zero;
	}
}
