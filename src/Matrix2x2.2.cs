/*
 * Row-major 2x2 float matrix value type: Row0 holds m11 and m12, Row1 holds m21 and m22. Most
 * operations come in pairs, an out-parameter form taking ref inputs that does the work and a
 * by-value wrapper that calls it, and the operators route to the wrappers. Products and the
 * determinant are computed in double and cast back to float once.
 */
using System;

public struct Matrix2x2 : IEquatable<Matrix2x2>
{
    public Vector2 Row0;
    public Vector2 Row1;

    public Matrix2x2(Vector2 row0, Vector2 row1)
    {
        Row0 = row0;
        Row1 = row1;
    }
    public Matrix2x2(float m11, float m12, float m21, float m22)
    {
        Row0 = new Vector2(m11, m12);
        Row1 = new Vector2(m21, m22);
    }
    public static readonly Matrix2x2 Identity = new Matrix2x2(Vector2.UnitX, Vector2.UnitY);
    public static readonly Matrix2x2 Ones = new Matrix2x2(Vector2.Zero2, Vector2.Zero2);
    /// <summary>All four entries 0 (the same value as Ones; both names are used).</summary>
    public static readonly Matrix2x2 Zero = new Matrix2x2(Vector2.Zero2, Vector2.Zero2);

    public float Determinant()
    {
        // Computed in double so the two products are rounded only once at the end; for Row0 (2,3),
        // Row1 (1,4) this gives 2*4 - 3*1 = 5.
        return (float)((double)Row0.X * Row1.Y - (double)Row0.Y * Row1.X);
    }

    /// <summary>
    /// Columns are built from the X entries (column 0) or the Y entries (column 1) of the two rows.
    /// </summary>
    public Vector2 GetColumn0()
    {
        return new Vector2(Row0.X, Row1.X);
    }

    public void SetColumn0(Vector2 column)
    {
        Row0.X = column.X;
        Row1.X = column.Y;
    }

    public Vector2 GetColumn1()
    {
        return new Vector2(Row0.Y, Row1.Y);
    }

    public void SetColumn1(Vector2 column)
    {
        Row0.Y = column.X;
        Row1.Y = column.Y;
    }

    public float GetM11()
    {
        return Row0.X;
    }

    public void SetM11(float value)
    {
        Row0.X = value;
    }

    public float GetM12()
    {
        return Row0.Y;
    }

    public void SetM12(float value)
    {
        Row0.Y = value;
    }

    public float GetM21()
    {
        return Row1.X;
    }

    public void SetM21(float value)
    {
        Row1.X = value;
    }

    public float GetM22()
    {
        return Row1.Y;
    }

    public void SetM22(float value)
    {
        Row1.Y = value;
    }

    public Vector2 GetDiagonal()
    {
        return new Vector2(Row0.X, Row1.Y);
    }

    public void SetDiagonal(Vector2 diagonal)
    {
        Row0.X = diagonal.X;
        Row1.Y = diagonal.Y;
    }

    public float Trace()
    {
        return Row0.X + Row1.Y;
    }

    /// <summary>
    /// The row picks Row0 or Row1 and the column is passed on to that Vector2's indexer, which
    /// decides how an out-of-range column is handled; any row other than 0 or 1 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public float this[int row, int column]
    {
        get
        {
            if (row == 0)
                return Row0[column];
            if (row == 1)
                return Row1[column];
            throw new IndexOutOfRangeException(ResourceStrings.GetString(1582456646) + row.ToString() + ResourceStrings.GetString(1582499431) + column.ToString() + ResourceStrings.GetString(1582499342));
        }
        set
        {
            if (row == 0)
            {
                Row0[column] = value;
                return;
            }
            if (row == 1)
            {
                Row1[column] = value;
                return;
            }
            throw new IndexOutOfRangeException(ResourceStrings.GetString(1582456602) + row.ToString() + ResourceStrings.GetString(1582499431) + column.ToString() + ResourceStrings.GetString(1582499342));
        }
    }

    public void TransposeInPlace()
    {
        // The by-value Transpose receives a copy of this, so the out form never reads entries it
        // has already overwritten. Because Matrix2x2 is a struct, calling this on a readonly field
        // or on a property result changes only a copy.
        this = Transpose(this);
    }

    public void InvertInPlace()
    {
        // Throws InvalidOperationException through Inverse when the determinant is exactly zero,
        // and leaves this unchanged in that case.
        this = Inverse(this);
    }

    /// <summary>
    /// The angle is in radians. For angle pi/2, cos is about 0 and sin is 1, giving Row0 (0, 1) and
    /// Row1 (-1, 0).
    /// </summary>
    public static void Rotation(float angle, out Matrix2x2 result)
    {
        float cos = (float)Math.Cos(angle);
        float sin = (float)Math.Sin(angle);
        // All four entries are assigned because an out struct must be fully set before the method
        // returns.
        result.Row0.X = cos;
        result.Row0.Y = sin;
        result.Row1.X = -sin;
        result.Row1.Y = cos;
    }

    public static Matrix2x2 Rotation(float angle)
    {
        Rotation(angle, out Matrix2x2 result);
        return result;
    }

    /// <summary>
    /// Builds a diagonal matrix with the same factor on both axes and zeros off the diagonal.
    /// </summary>
    public static void Scale(float scale, out Matrix2x2 result)
    {
        result.Row0.X = scale;
        result.Row0.Y = 0f;
        result.Row1.X = 0f;
        result.Row1.Y = scale;
    }

    public static Matrix2x2 Scale(float scale)
    {
        Scale(scale, out Matrix2x2 result);
        return result;
    }

    public static void Scale(Vector2 scale, out Matrix2x2 result)
    {
        result.Row0.X = scale.X;
        result.Row0.Y = 0f;
        result.Row1.X = 0f;
        result.Row1.Y = scale.Y;
    }

    public static Matrix2x2 Scale(Vector2 scale)
    {
        Scale(scale, out Matrix2x2 result);
        return result;
    }

    public static void Scale(float x, float y, out Matrix2x2 result)
    {
        result.Row0.X = x;
        result.Row0.Y = 0f;
        result.Row1.X = 0f;
        result.Row1.Y = y;
    }

    public static Matrix2x2 Scale(float x, float y)
    {
        Scale(x, y, out Matrix2x2 result);
        return result;
    }

    /// <summary>
    /// Scales every entry by the scalar.
    /// </summary>
    public static void Multiply(ref Matrix2x2 left, float right, out Matrix2x2 result)
    {
        result.Row0.X = left.Row0.X * right;
        result.Row0.Y = left.Row0.Y * right;
        result.Row1.X = left.Row1.X * right;
        result.Row1.Y = left.Row1.Y * right;
    }

    public static Matrix2x2 Multiply(Matrix2x2 left, float right)
    {
        Multiply(ref left, right, out Matrix2x2 result);
        return result;
    }

    /// <summary>
    /// The inputs are copied to locals first, so result may be the same variable as left or right
    /// without later entries reading values already overwritten. Example: (1,2),(3,4) times
    /// (5,6),(7,8) gives Row0 (19, 22) and Row1 (43, 50).
    /// </summary>
    public static void Multiply(ref Matrix2x2 left, ref Matrix2x2 right, out Matrix2x2 result)
    {
        float l11 = left.Row0.X;
        float l12 = left.Row0.Y;
        float l21 = left.Row1.X;
        float l22 = left.Row1.Y;
        float r11 = right.Row0.X;
        float r12 = right.Row0.Y;
        float r21 = right.Row1.X;
        float r22 = right.Row1.Y;
        result.Row0.X = (float)((double)l11 * r11 + (double)l12 * r21);
        result.Row0.Y = (float)((double)l11 * r12 + (double)l12 * r22);
        result.Row1.X = (float)((double)l21 * r11 + (double)l22 * r21);
        result.Row1.Y = (float)((double)l21 * r12 + (double)l22 * r22);
    }

    public static Matrix2x2 Multiply(Matrix2x2 left, Matrix2x2 right)
    {
        Multiply(ref left, ref right, out Matrix2x2 result);
        return result;
    }

    /// <summary>
    /// Each entry is read just before the matching entry of result is written, so result may be the
    /// same variable as either input.
    /// </summary>
    public static void Add(ref Matrix2x2 left, ref Matrix2x2 right, out Matrix2x2 result)
    {
        result.Row0.X = left.Row0.X + right.Row0.X;
        result.Row0.Y = left.Row0.Y + right.Row0.Y;
        result.Row1.X = left.Row1.X + right.Row1.X;
        result.Row1.Y = left.Row1.Y + right.Row1.Y;
    }

    public static Matrix2x2 Add(Matrix2x2 left, Matrix2x2 right)
    {
        Add(ref left, ref right, out Matrix2x2 result);
        return result;
    }

    public static void Subtract(ref Matrix2x2 left, ref Matrix2x2 right, out Matrix2x2 result)
    {
        result.Row0.X = left.Row0.X - right.Row0.X;
        result.Row0.Y = left.Row0.Y - right.Row0.Y;
        result.Row1.X = left.Row1.X - right.Row1.X;
        result.Row1.Y = left.Row1.Y - right.Row1.Y;
    }

    public static Matrix2x2 Subtract(Matrix2x2 left, Matrix2x2 right)
    {
        Subtract(ref left, ref right, out Matrix2x2 result);
        return result;
    }

    /// <summary>
    /// Builds the adjugate (diagonal swapped, off-diagonal negated) and scales it by 1/determinant.
    /// For (2,3),(1,4), det = 5, giving Row0 (0.8, -0.6) and Row1 (-0.2, 0.4).
    /// </summary>
    public static void Inverse(ref Matrix2x2 matrix, out Matrix2x2 result)
    {
        float determinant = matrix.Determinant();
        // Only an exact zero is rejected; a determinant very close to zero yields very large
        // entries instead of an exception.
        if (determinant == 0.0)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(1582456621));
        }
        float inverseDeterminant = 1f / determinant;
        result.Row0.X = matrix.Row1.Y * inverseDeterminant;
        result.Row0.Y = -matrix.Row0.Y * inverseDeterminant;
        result.Row1.X = -matrix.Row1.X * inverseDeterminant;
        result.Row1.Y = matrix.Row0.X * inverseDeterminant;
    }

    public static Matrix2x2 Inverse(Matrix2x2 matrix)
    {
        Inverse(ref matrix, out Matrix2x2 result);
        return result;
    }

    public static void Transpose(ref Matrix2x2 matrix, out Matrix2x2 result)
    {
        result.Row0.X = matrix.Row0.X;
        result.Row0.Y = matrix.Row1.X;
        result.Row1.X = matrix.Row0.Y;
        result.Row1.Y = matrix.Row1.Y;
    }

    public static Matrix2x2 Transpose(Matrix2x2 matrix)
    {
        Transpose(ref matrix, out Matrix2x2 result);
        return result;
    }

    /// <summary>
    /// Scalar-first form swaps the operands, since entrywise scaling gives the same result in
    /// either order.
    /// </summary>
    public static Matrix2x2 operator *(float left, Matrix2x2 right)
    {
        return Multiply(right, left);
    }

    public static Matrix2x2 operator *(Matrix2x2 left, float right)
    {
        return Multiply(left, right);
    }

    public static Matrix2x2 operator *(Matrix2x2 left, Matrix2x2 right)
    {
        return Multiply(left, right);
    }

    public static Matrix2x2 operator +(Matrix2x2 left, Matrix2x2 right)
    {
        return Add(left, right);
    }

    public static Matrix2x2 operator -(Matrix2x2 left, Matrix2x2 right)
    {
        return Subtract(left, right);
    }

    /// <summary>
    /// Equality compares rows through Vector2 equality, so it is exact with no tolerance.
    /// </summary>
    public static bool operator ==(Matrix2x2 left, Matrix2x2 right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(Matrix2x2 left, Matrix2x2 right)
    {
        return !left.Equals(right);
    }

    public override string ToString()
    {
        // The format string comes from the resource table and receives the two rows as its
        // arguments.
        return string.Format(ResourceStrings.GetString(1582456828), Row0, Row1);
    }

    public override int GetHashCode()
    {
        // Combines the row hashes with XOR; matrices that are Equal have equal rows and therefore
        // equal hashes.
        return Row0.GetHashCode() ^ Row1.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return obj is Matrix2x2 other && Equals(other);
    }

    public bool Equals(Matrix2x2 other)
    {
        return Row0 == other.Row0 && Row1 == other.Row1;
    }
}
