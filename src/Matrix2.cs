/*
 * Holds a 2×2 matrix of doubles as two row vectors and gives it element, column and diagonal
 * access along with the determinant, trace, inverse, transpose, rotation and scale factories,
 * arithmetic and equality. Most operations come in two forms: a static method that takes ref and
 * out arguments, which avoids copying the struct, and a by-value wrapper that calls it and returns
 * the result. The operators and the instance Transpose and Invert all go through these wrappers.
 */
using System;

internal struct Matrix2 : IEquatable<Matrix2>
{
	/// <summary>
	/// Row1 holds m11 and m12 and Row2 holds m21 and m22; every other accessor reads or writes
	/// these two fields.
	/// </summary>
	public Point2D Row1;

	public Point2D Row2;

	public Matrix2(Point2D row1, Point2D row2)
	{
		Row1 = row1;
		Row2 = row2;
	}

	/// <summary>
	/// The arguments are given in row-major order, so (1, 2, 3, 4) gives the rows (1, 2) and (3,
	/// 4).
	/// </summary>
	public Matrix2(double m11, double m12, double m21, double m22)
	{
		Row1 = new Point2D(m11, m12);
		Row2 = new Point2D(m21, m22);
	}

	public static readonly Matrix2 Zero = new Matrix2(Point2D.UnitX, Point2D.UnitY);

	public static readonly Matrix2 Ones = new Matrix2(Point2D.One, Point2D.One);

	/// <summary>
	/// Computed as m11·m22 − m12·m21; for the rows (1, 2) and (3, 4) this is 1·4 − 2·3 = −2.
	/// </summary>
	public double Determinant()
	{
		double m11 = Row1.X;
		double m12 = Row1.Y;
		double m21 = Row2.X;
		double m22 = Row2.Y;
		return m11 * m22 - m12 * m21;
	}

	/// <summary>
	/// A column is built from the X or Y of both rows; setters write the two values back into the
	/// rows.
	/// </summary>
	public Point2D GetColumn1()
	{
		double x = this.Row1.X;
		return new Point2D(x, this.Row2.X);
	}

	public void SetColumn1(Point2D value)
	{
		Row1.X = value.X;
		Row2.X = value.Y;
	}

	public Point2D GetColumn2()
	{
		double y = this.Row1.Y;
		return new Point2D(y, this.Row2.Y);
	}

	public void SetColumn2(Point2D value)
	{
		Row1.Y = value.X;
		Row2.Y = value.Y;
	}

	public double GetM11()
	{
		return this.Row1.X;
	}

	public void SetM11(double value)
	{
		Row1.X = value;
	}

	public double GetM12()
	{
		return this.Row1.Y;
	}

	public void SetM12(double value)
	{
		Row1.Y = value;
	}

	public double GetM21()
	{
		return this.Row2.X;
	}

	public void SetM21(double value)
	{
		Row2.X = value;
	}

	public double GetM22()
	{
		return this.Row2.Y;
	}

	public void SetM22(double value)
	{
		Row2.Y = value;
	}

	/// <summary>
	/// Holds m11 and m22, the same two values that Trace adds; for the rows (1, 2) and (3, 4) the
	/// trace is 5.
	/// </summary>
	public Point2D GetMainDiagonal()
	{
		double x = this.Row1.X;
		return new Point2D(x, this.Row2.Y);
	}

	public void SetMainDiagonal(Point2D value)
	{
		Row1.X = value.X;
		Row2.Y = value.Y;
	}

	public double Trace()
	{
		return this.Row1.X + this.Row2.Y;
	}

	/// <summary>
	/// Row 0 maps to Row1 and row 1 maps to Row2, and the column index is passed to that row's own
	/// indexer; any other row throws IndexOutOfRangeException.
	/// </summary>
	public double this[int row, int column]
	{
		get
		{
			switch (row)
			{
			case 0:
				return Row1[column];
			case 1:
				return Row2[column];
			default:
				throw new IndexOutOfRangeException(ResourceStrings.GetString(1582456646) + row + ResourceStrings.GetString(1582499431) + column + ResourceStrings.GetString(1582499342));
			}
		}
		set
		{
			switch (row)
			{
			case 0:
				Row1[column] = value;
				break;
			case 1:
				Row2[column] = value;
				break;
			default:
				throw new IndexOutOfRangeException(ResourceStrings.GetString(1582456602) + row + ResourceStrings.GetString(1582499431) + column + ResourceStrings.GetString(1582499342));
			}
		}
	}

	/// <summary>
	/// Replaces this value with its transpose; the static form works on a copy taken by value.
	/// </summary>
	public void Transpose()
	{
		this = Transpose(this);
	}

	public void Invert()
	{
		this = Invert(this);
	}

	/// <summary>
	/// Fills the rows (cos, sin) and (−sin, cos); an angle of 0 gives the identity layout.
	/// </summary>
	public static void CreateRotation(double angle, out Matrix2 result)
	{
		double cos = Math.Cos(angle);
		double sin = Math.Sin(angle);
		result = default(Matrix2);
		result.Row1.X = cos;
		result.Row1.Y = sin;
		result.Row2.X = -sin;
		result.Row2.Y = cos;
	}

	public static Matrix2 CreateRotation(double angle)
	{
		CreateRotation(angle, out var result);
		return result;
	}

	/// <summary>
	/// Puts the factor on the diagonal and zeros elsewhere; the overloads below differ only in how
	/// X and Y are supplied.
	/// </summary>
	public static void CreateScale(double scale, out Matrix2 result)
	{
		result = default(Matrix2);
		result.Row1.X = scale;
		result.Row1.Y = 0.0;
		result.Row2.X = 0.0;
		result.Row2.Y = scale;
	}

	public static Matrix2 CreateScale(double scale)
	{
		CreateScale(scale, out var result);
		return result;
	}

	public static void CreateScale(Point2D scale, out Matrix2 result)
	{
		result = default(Matrix2);
		result.Row1.X = scale.X;
		result.Row1.Y = 0.0;
		result.Row2.X = 0.0;
		result.Row2.Y = scale.Y;
	}

	public static Matrix2 CreateScale(Point2D scale)
	{
		CreateScale(scale, out var result);
		return result;
	}

	public static void CreateScale(double scaleX, double scaleY, out Matrix2 result)
	{
		result = default(Matrix2);
		result.Row1.X = scaleX;
		result.Row1.Y = 0.0;
		result.Row2.X = 0.0;
		result.Row2.Y = scaleY;
	}

	public static Matrix2 CreateScale(double scaleX, double scaleY)
	{
		CreateScale(scaleX, scaleY, out var result);
		return result;
	}

	/// <summary>
	/// Multiplies every element by the scalar; both scalar operators call this, so the order of the
	/// operands does not matter.
	/// </summary>
	public static void Multiply(ref Matrix2 matrix, double scale, out Matrix2 result)
	{
		result = matrix;
		result.Row1.X = matrix.Row1.X * scale;
		result.Row1.Y = matrix.Row1.Y * scale;
		result.Row2.X = matrix.Row2.X * scale;
		result.Row2.Y = matrix.Row2.Y * scale;
	}

	public static Matrix2 Multiply(Matrix2 matrix, double scale)
	{
		Multiply(ref matrix, scale, out var result);
		return result;
	}

	/// <summary>
	/// Row-by-column product; every input is read into a local first, so result may be the same
	/// variable as left or right.
	/// </summary>
	public static void Multiply(ref Matrix2 left, ref Matrix2 right, out Matrix2 result)
	{
		double left11 = left.Row1.X;
		double left12 = left.Row1.Y;
		double left21 = left.Row2.X;
		double left22 = left.Row2.Y;
		double right11 = right.Row1.X;
		double right12 = right.Row1.Y;
		double right21 = right.Row2.X;
		double right22 = right.Row2.Y;
		result = default(Matrix2);
		result.Row1.X = left11 * right11 + left12 * right21;
		result.Row1.Y = left11 * right12 + left12 * right22;
		result.Row2.X = left21 * right11 + left22 * right21;
		result.Row2.Y = left21 * right12 + left22 * right22;
	}

	public static Matrix2 Multiply(Matrix2 left, Matrix2 right)
	{
		Multiply(ref left, ref right, out var result);
		return result;
	}

	/// <summary>
	/// Adds the two matrices element by element; Subtract below follows the same pattern with
	/// subtraction.
	/// </summary>
	public static void Add(ref Matrix2 left, ref Matrix2 right, out Matrix2 result)
	{
		result = left;
		result.Row1.X = left.Row1.X + right.Row1.X;
		result.Row1.Y = left.Row1.Y + right.Row1.Y;
		result.Row2.X = left.Row2.X + right.Row2.X;
		result.Row2.Y = left.Row2.Y + right.Row2.Y;
	}

	public static Matrix2 Add(Matrix2 left, Matrix2 right)
	{
		Add(ref left, ref right, out var result);
		return result;
	}

	public static void Subtract(ref Matrix2 left, ref Matrix2 right, out Matrix2 result)
	{
		result = left;
		result.Row1.X = left.Row1.X - right.Row1.X;
		result.Row1.Y = left.Row1.Y - right.Row1.Y;
		result.Row2.X = left.Row2.X - right.Row2.X;
		result.Row2.Y = left.Row2.Y - right.Row2.Y;
	}

	public static Matrix2 Subtract(Matrix2 left, Matrix2 right)
	{
		Subtract(ref left, ref right, out var result);
		return result;
	}

	/// <summary>
	/// Swaps the diagonal, negates the off-diagonal and divides by the determinant; the rows (2, 1)
	/// and (1, 1) have determinant 1 and invert to (1, −1) and (−1, 2). A determinant of exactly
	/// zero throws InvalidOperationException.
	/// </summary>
	public static void Invert(ref Matrix2 matrix, out Matrix2 result)
	{
		double determinant = matrix.Determinant();
		if (determinant == 0.0)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(1582456621));
		}
		double inverse = 1.0 / determinant;

		result = matrix;
		result.Row1.X = matrix.Row2.Y * inverse;
		result.Row1.Y = -matrix.Row1.Y * inverse;
		result.Row2.X = -matrix.Row2.X * inverse;
		result.Row2.Y = matrix.Row1.X * inverse;
	}

	public static Matrix2 Invert(Matrix2 matrix)
	{
		Invert(ref matrix, out var result);
		return result;
	}

	/// <summary>
	/// Swaps m12 and m21 and leaves the diagonal in place.
	/// </summary>
	public static void Transpose(ref Matrix2 matrix, out Matrix2 result)
	{
		result = matrix;
		result.Row1.X = matrix.Row1.X;
		result.Row1.Y = matrix.Row2.X;
		result.Row2.X = matrix.Row1.Y;
		result.Row2.Y = matrix.Row2.Y;
	}

	public static Matrix2 Transpose(Matrix2 matrix)
	{
		Transpose(ref matrix, out var result);
		return result;
	}

	public static Matrix2 operator *(double scale, Matrix2 matrix)
	{
		return Multiply(matrix, scale);
	}

	public static Matrix2 operator *(Matrix2 matrix, double scale)
	{
		return Multiply(matrix, scale);
	}

	public static Matrix2 operator *(Matrix2 left, Matrix2 right)
	{
		return Multiply(left, right);
	}

	public static Matrix2 operator +(Matrix2 left, Matrix2 right)
	{
		return Add(left, right);
	}

	public static Matrix2 operator -(Matrix2 left, Matrix2 right)
	{
		return Subtract(left, right);
	}

	/// <summary>
	/// Equality compares both rows through Equals, so == and != agree with it.
	/// </summary>
	public static bool operator ==(Matrix2 left, Matrix2 right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(Matrix2 left, Matrix2 right)
	{
		return !left.Equals(right);
	}

	public override string ToString()
	{
		return string.Format(ResourceStrings.GetString(1582456828), new object[2] { Row1, Row2 });
	}

	/// <summary>
	/// XORs the hashes of the two rows, so equal matrices always give equal hashes.
	/// </summary>
	public override int GetHashCode()
	{
		return Row1.GetHashCode() ^ Row2.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		// A boxed value that is not a Matrix2 is never equal; any other value is unboxed and
		// compared row by row.
		if (!(obj is Matrix2))
		{
			return false;
		}
		return Equals((Matrix2)obj);
	}

	public bool Equals(Matrix2 other)
	{
		if (Row1 == other.Row1 && Row2 == other.Row2)
		{
			return true;
		}
		return false;
	}
}
