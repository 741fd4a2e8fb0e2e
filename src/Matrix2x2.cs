/*
 * Implements a 2x2 float matrix held as two Vec2 columns, with element, row and diagonal access,
 * determinant, trace, inverse, transpose, rotation and scale builders, and arithmetic. Most
 * operations come in a ref/out form that assigns every field of result, plus a by-value wrapper
 * that declares a local, calls it and returns it. The operators and the instance Transpose and
 * Invert all go through those by-value wrappers. Products and the determinant are formed in double
 * and rounded to float once. Throughout, dje_z4YYDLJFR_ejd is read as the row-0 entry of a column
 * and dje_zSSQQKY5C_ejd as the row-1 entry.
 */
using System;
using Vec2 = dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd;

public struct Matrix2x2 : IEquatable<Matrix2x2>
{
    /// <summary>
    /// Column0 holds m11 and m21, Column1 holds m12 and m22.
    /// </summary>
    public Vec2 Column0;
    public Vec2 Column1;

    public Matrix2x2(Vec2 column0, Vec2 column1)
    {
        Column0 = column0;
        Column1 = column1;
    }

    /// <summary>
    /// Arguments go column by column, so (1, 3, 2, 4) gives first row 1 2 and second row 3 4.
    /// </summary>
    public Matrix2x2(float m11, float m21, float m12, float m22)
    {
        Column0 = new Vec2(m11, m21);
        Column1 = new Vec2(m12, m22);
    }

    /// <summary>
    /// Static readonly struct values are copied when read, so changing a local taken from Identity
    /// or Zero leaves the shared value unchanged.
    /// </summary>
    public static readonly Matrix2x2 Identity = new Matrix2x2(Vec2.dje_z43CFA4MS_ejd, Vec2.dje_zX2QVLTZW_ejd);
    public static readonly Matrix2x2 Zero = new Matrix2x2(Vec2.dje_z45KHDVGK_ejd, Vec2.dje_z45KHDVGK_ejd);

    public float Determinant()
    {
        float m11 = Column0.dje_z4YYDLJFR_ejd;
        float m21 = Column0.dje_zSSQQKY5C_ejd;
        float m12 = Column1.dje_z4YYDLJFR_ejd;
        float m22 = Column1.dje_zSSQQKY5C_ejd;
        // For m11=1, m21=3, m12=2, m22=4 this is 1*4 - 3*2 = -2; the double products avoid
        // rounding each term before the subtraction.
        return (float)((double)m11 * m22 - (double)m21 * m12);
    }

    public Vec2 GetRow0()
    {
        return new Vec2(Column0.dje_z4YYDLJFR_ejd, Column1.dje_z4YYDLJFR_ejd);
    }

    /// <summary>
    /// Row setters split the vector across both columns: its dje_z4YYDLJFR_ejd goes to Column0 and
    /// its dje_zSSQQKY5C_ejd to Column1, touching only row-0 entries.
    /// </summary>
    public void SetRow0(Vec2 value)
    {
        Column0.dje_z4YYDLJFR_ejd = value.dje_z4YYDLJFR_ejd;
        Column1.dje_z4YYDLJFR_ejd = value.dje_zSSQQKY5C_ejd;
    }

    public Vec2 GetRow1()
    {
        return new Vec2(Column0.dje_zSSQQKY5C_ejd, Column1.dje_zSSQQKY5C_ejd);
    }

    public void SetRow1(Vec2 value)
    {
        Column0.dje_zSSQQKY5C_ejd = value.dje_z4YYDLJFR_ejd;
        Column1.dje_zSSQQKY5C_ejd = value.dje_zSSQQKY5C_ejd;
    }

    public float GetM11()
    {
        return Column0.dje_z4YYDLJFR_ejd;
    }

    public void SetM11(float value)
    {
        Column0.dje_z4YYDLJFR_ejd = value;
    }

    public float GetM21()
    {
        return Column0.dje_zSSQQKY5C_ejd;
    }

    public void SetM21(float value)
    {
        Column0.dje_zSSQQKY5C_ejd = value;
    }

    public float GetM12()
    {
        return Column1.dje_z4YYDLJFR_ejd;
    }

    public void SetM12(float value)
    {
        Column1.dje_z4YYDLJFR_ejd = value;
    }

    public float GetM22()
    {
        return Column1.dje_zSSQQKY5C_ejd;
    }

    public void SetM22(float value)
    {
        Column1.dje_zSSQQKY5C_ejd = value;
    }

    public Vec2 GetDiagonal()
    {
        return new Vec2(Column0.dje_z4YYDLJFR_ejd, Column1.dje_zSSQQKY5C_ejd);
    }

    /// <summary>
    /// Only m11 and m22 change; the off-diagonal entries keep their values.
    /// </summary>
    public void SetDiagonal(Vec2 value)
    {
        Column0.dje_z4YYDLJFR_ejd = value.dje_z4YYDLJFR_ejd;
        Column1.dje_zSSQQKY5C_ejd = value.dje_zSSQQKY5C_ejd;
    }

    /// <summary>
    /// For the 1, 3, 2, 4 matrix the trace is 1 + 4 = 5.
    /// </summary>
    public float Trace()
    {
        return Column0.dje_z4YYDLJFR_ejd + Column1.dje_zSSQQKY5C_ejd;
    }

    /// <summary>
    /// column picks Column0 or Column1 and row is handed to that Vec2's own indexer, so row range
    /// checks are left to Vec2; any other column throws IndexOutOfRangeException naming both
    /// indices.
    /// </summary>
    public float this[int column, int row]
    {
        get
        {
            if (column == 0)
                return Column0[row];
            if (column == 1)
                return Column1[row];
            throw new IndexOutOfRangeException(EncodedStringTable.LookupString(-2032455077) + column.ToString() + EncodedStringTable.LookupString(-2032509674) + row.ToString() + EncodedStringTable.LookupString(-2032509569));
        }
        set
        {
            if (column == 0)
            {
                Column0[row] = value;
                return;
            }
            if (column == 1)
            {
                Column1[row] = value;
                return;
            }
            throw new IndexOutOfRangeException(EncodedStringTable.LookupString(-2032455025) + column.ToString() + EncodedStringTable.LookupString(-2032509674) + row.ToString() + EncodedStringTable.LookupString(-2032509569));
        }
    }

    /// <summary>
    /// The static overload receives a copy of this, so the ref/out version reads an unchanged
    /// source while filling its result, and only then is the copy assigned back.
    /// </summary>
    public void Transpose()
    {
        this = Transpose(this);
    }

    /// <summary>
    /// When the determinant is exactly zero the call throws before the assignment, so this keeps
    /// its old value.
    /// </summary>
    public void Invert()
    {
        this = Invert(this);
    }

    /// <summary>
    /// Angle is in radians, as Math.Cos and Math.Sin expect; Column0 becomes (cos, sin) and Column1
    /// (-sin, cos), so 0 gives (1, 0) and (0, 1), and pi/2 gives about (0, 1) and (-1, 0).
    /// </summary>
    public static void Rotation(float angle, out Matrix2x2 result)
    {
        float cos = (float)Math.Cos(angle);
        float sin = (float)Math.Sin(angle);
        result.Column0.dje_z4YYDLJFR_ejd = cos;
        result.Column0.dje_zSSQQKY5C_ejd = sin;
        result.Column1.dje_z4YYDLJFR_ejd = -sin;
        result.Column1.dje_zSSQQKY5C_ejd = cos;
    }

    public static Matrix2x2 Rotation(float angle)
    {
        Matrix2x2 result;
        Rotation(angle, out result);
        return result;
    }

    /// <summary>
    /// Uniform scale on the diagonal with the off-diagonal entries zeroed; every result field is
    /// assigned, as an out parameter requires.
    /// </summary>
    public static void Scale(float scale, out Matrix2x2 result)
    {
        result.Column0.dje_z4YYDLJFR_ejd = scale;
        result.Column0.dje_zSSQQKY5C_ejd = 0f;
        result.Column1.dje_z4YYDLJFR_ejd = 0f;
        result.Column1.dje_zSSQQKY5C_ejd = scale;
    }

    public static Matrix2x2 Scale(float scale)
    {
        Matrix2x2 result;
        Scale(scale, out result);
        return result;
    }

    /// <summary>
    /// Per-axis form: the vector's dje_z4YYDLJFR_ejd scales the row-0 diagonal entry and its
    /// dje_zSSQQKY5C_ejd the row-1 entry.
    /// </summary>
    public static void Scale(Vec2 scale, out Matrix2x2 result)
    {
        result.Column0.dje_z4YYDLJFR_ejd = scale.dje_z4YYDLJFR_ejd;
        result.Column0.dje_zSSQQKY5C_ejd = 0f;
        result.Column1.dje_z4YYDLJFR_ejd = 0f;
        result.Column1.dje_zSSQQKY5C_ejd = scale.dje_zSSQQKY5C_ejd;
    }

    public static Matrix2x2 Scale(Vec2 scale)
    {
        Matrix2x2 result;
        Scale(scale, out result);
        return result;
    }

    public static void Scale(float x, float y, out Matrix2x2 result)
    {
        result.Column0.dje_z4YYDLJFR_ejd = x;
        result.Column0.dje_zSSQQKY5C_ejd = 0f;
        result.Column1.dje_z4YYDLJFR_ejd = 0f;
        result.Column1.dje_zSSQQKY5C_ejd = y;
    }

    public static Matrix2x2 Scale(float x, float y)
    {
        Matrix2x2 result;
        Scale(x, y, out result);
        return result;
    }

    /// <summary>
    /// Scales every entry; left is passed by ref only to avoid a copy and is never written.
    /// </summary>
    public static void Multiply(ref Matrix2x2 left, float right, out Matrix2x2 result)
    {
        result.Column0.dje_z4YYDLJFR_ejd = left.Column0.dje_z4YYDLJFR_ejd * right;
        result.Column0.dje_zSSQQKY5C_ejd = left.Column0.dje_zSSQQKY5C_ejd * right;
        result.Column1.dje_z4YYDLJFR_ejd = left.Column1.dje_z4YYDLJFR_ejd * right;
        result.Column1.dje_zSSQQKY5C_ejd = left.Column1.dje_zSSQQKY5C_ejd * right;
    }

    public static Matrix2x2 Multiply(Matrix2x2 left, float right)
    {
        Matrix2x2 result;
        Multiply(ref left, right, out result);
        return result;
    }

    /// <summary>
    /// All eight inputs are copied into locals before any result field is written, so result may be
    /// the same variable as left or right; each entry sums two double products and rounds once.
    /// </summary>
    public static void Multiply(ref Matrix2x2 left, ref Matrix2x2 right, out Matrix2x2 result)
    {
        float l0x = left.Column0.dje_z4YYDLJFR_ejd;
        float l0y = left.Column0.dje_zSSQQKY5C_ejd;
        float l1x = left.Column1.dje_z4YYDLJFR_ejd;
        float l1y = left.Column1.dje_zSSQQKY5C_ejd;
        float r0x = right.Column0.dje_z4YYDLJFR_ejd;
        float r0y = right.Column0.dje_zSSQQKY5C_ejd;
        float r1x = right.Column1.dje_z4YYDLJFR_ejd;
        float r1y = right.Column1.dje_zSSQQKY5C_ejd;
        result.Column0.dje_z4YYDLJFR_ejd = (float)((double)l0x * r0x + (double)l0y * r1x);
        result.Column0.dje_zSSQQKY5C_ejd = (float)((double)l0x * r0y + (double)l0y * r1y);
        result.Column1.dje_z4YYDLJFR_ejd = (float)((double)l1x * r0x + (double)l1y * r1x);
        result.Column1.dje_zSSQQKY5C_ejd = (float)((double)l1x * r0y + (double)l1y * r1y);
    }

    public static Matrix2x2 Multiply(Matrix2x2 left, Matrix2x2 right)
    {
        Matrix2x2 result;
        Multiply(ref left, ref right, out result);
        return result;
    }

    /// <summary>
    /// Each result field depends only on the matching fields of left and right, so result may also
    /// be one of the inputs.
    /// </summary>
    public static void Add(ref Matrix2x2 left, ref Matrix2x2 right, out Matrix2x2 result)
    {
        result.Column0.dje_z4YYDLJFR_ejd = left.Column0.dje_z4YYDLJFR_ejd + right.Column0.dje_z4YYDLJFR_ejd;
        result.Column0.dje_zSSQQKY5C_ejd = left.Column0.dje_zSSQQKY5C_ejd + right.Column0.dje_zSSQQKY5C_ejd;
        result.Column1.dje_z4YYDLJFR_ejd = left.Column1.dje_z4YYDLJFR_ejd + right.Column1.dje_z4YYDLJFR_ejd;
        result.Column1.dje_zSSQQKY5C_ejd = left.Column1.dje_zSSQQKY5C_ejd + right.Column1.dje_zSSQQKY5C_ejd;
    }

    public static Matrix2x2 Add(Matrix2x2 left, Matrix2x2 right)
    {
        Matrix2x2 result;
        Add(ref left, ref right, out result);
        return result;
    }

    public static void Subtract(ref Matrix2x2 left, ref Matrix2x2 right, out Matrix2x2 result)
    {
        result.Column0.dje_z4YYDLJFR_ejd = left.Column0.dje_z4YYDLJFR_ejd - right.Column0.dje_z4YYDLJFR_ejd;
        result.Column0.dje_zSSQQKY5C_ejd = left.Column0.dje_zSSQQKY5C_ejd - right.Column0.dje_zSSQQKY5C_ejd;
        result.Column1.dje_z4YYDLJFR_ejd = left.Column1.dje_z4YYDLJFR_ejd - right.Column1.dje_z4YYDLJFR_ejd;
        result.Column1.dje_zSSQQKY5C_ejd = left.Column1.dje_zSSQQKY5C_ejd - right.Column1.dje_zSSQQKY5C_ejd;
    }

    public static Matrix2x2 Subtract(Matrix2x2 left, Matrix2x2 right)
    {
        Matrix2x2 result;
        Subtract(ref left, ref right, out result);
        return result;
    }

    /// <summary>
    /// The test is for exact zero, so a tiny nonzero determinant passes and gives very large
    /// entries. Otherwise m11 and m22 swap, m21 and m12 are negated, and all are scaled by 1/det;
    /// for 1, 3, 2, 4 (det -2) that gives m11=-2, m21=1.5, m12=1, m22=-0.5.
    /// </summary>
    public static void Invert(ref Matrix2x2 matrix, out Matrix2x2 result)
    {
        float det = matrix.Determinant();
        if (det == 0f)
        {
            throw new InvalidOperationException(EncodedStringTable.LookupString(-2032454944));
        }
        float invDet = 1f / det;
        result.Column0.dje_z4YYDLJFR_ejd = matrix.Column1.dje_zSSQQKY5C_ejd * invDet;
        result.Column0.dje_zSSQQKY5C_ejd = -matrix.Column0.dje_zSSQQKY5C_ejd * invDet;
        result.Column1.dje_z4YYDLJFR_ejd = -matrix.Column1.dje_z4YYDLJFR_ejd * invDet;
        result.Column1.dje_zSSQQKY5C_ejd = matrix.Column0.dje_z4YYDLJFR_ejd * invDet;
    }

    public static Matrix2x2 Invert(Matrix2x2 matrix)
    {
        Matrix2x2 result;
        Invert(ref matrix, out result);
        return result;
    }

    /// <summary>
    /// Swaps m21 and m12 and copies the diagonal unchanged.
    /// </summary>
    public static void Transpose(ref Matrix2x2 matrix, out Matrix2x2 result)
    {
        result.Column0.dje_z4YYDLJFR_ejd = matrix.Column0.dje_z4YYDLJFR_ejd;
        result.Column0.dje_zSSQQKY5C_ejd = matrix.Column1.dje_z4YYDLJFR_ejd;
        result.Column1.dje_z4YYDLJFR_ejd = matrix.Column0.dje_zSSQQKY5C_ejd;
        result.Column1.dje_zSSQQKY5C_ejd = matrix.Column1.dje_zSSQQKY5C_ejd;
    }

    public static Matrix2x2 Transpose(Matrix2x2 matrix)
    {
        Matrix2x2 result;
        Transpose(ref matrix, out result);
        return result;
    }

    /// <summary>
    /// A scalar product commutes, so this forwards with the operands swapped.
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
    /// Equality defers to Vec2's == on each column, with no tolerance added here.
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
        return string.Format(EncodedStringTable.LookupString(-2032454959), Column0, Column1);
    }

    public override int GetHashCode()
    {
        // XOR of the column hashes: swapping the columns keeps the hash, and any matrix with two
        // equal columns, Zero included, hashes to 0.
        return Column0.GetHashCode() ^ Column1.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Null and boxed values of other types return false before the unboxing cast.
        if (!(obj is Matrix2x2))
            return false;
        return Equals((Matrix2x2)obj);
    }

    public bool Equals(Matrix2x2 other)
    {
        return Column0 == other.Column0 && Column1 == other.Column1;
    }
}
