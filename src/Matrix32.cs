using System;
using System.Globalization;

/// <summary>
/// The program's own 3x3 float matrix (OpenTK Matrix3 style, row-vector convention), used for
/// rotation/normal matrices and oriented boxes. Matrix3x3 and Matrix3 are aliases of it.
/// </summary>
[Serializable]
public struct Matrix32 : IEquatable<Matrix32>
{
    public Vector3 Row0;
    public Vector3 Row1;
    public Vector3 Row2;

    public Matrix32(Vector3 row0, Vector3 row1, Vector3 row2)
    {
        Row0 = row0;
        Row1 = row1;
        Row2 = row2;
    }

    public Matrix32(
        float m11, float m12, float m13,
        float m21, float m22, float m23,
        float m31, float m32, float m33)
    {
        Row0 = new Vector3(m11, m12, m13);
        Row1 = new Vector3(m21, m22, m23);
        Row2 = new Vector3(m31, m32, m33);
    }

    /// <summary>The upper-left 3x3 part of a 4x4 matrix (rotation and scale, no translation).</summary>
    public Matrix32(Matrix4 m)
    {
        Row0 = m.Row0.Xyz();
        Row1 = m.Row1.Xyz();
        Row2 = m.Row2.Xyz();
    }

    public static readonly Matrix32 Identity = new Matrix32(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ);
    public static readonly Matrix32 Zero = new Matrix32(Vector3.Zero, Vector3.Zero, Vector3.Zero);

    // the rows as the axes of an oriented box
    public Vector3 AxisX { get { return Row0; } set { Row0 = value; } }
    public Vector3 AxisY { get { return Row1; } set { Row1 = value; } }
    public Vector3 AxisZ { get { return Row2; } set { Row2 = value; } }

    // element getters in row order M11 .. M33
    public float M11() { return Row0.X; }
    public float M12() { return Row0.Y; }
    public float M13() { return Row0.Z; }
    public float M21() { return Row1.X; }
    public float M22() { return Row1.Y; }
    public float M23() { return Row1.Z; }
    public float M31() { return Row2.X; }
    public float M32() { return Row2.Y; }
    public float M33() { return Row2.Z; }

    public float this[int row, int column]
    {
        get
        {
            switch (row)
            {
                case 0: return Row0[column];
                case 1: return Row1[column];
                case 2: return Row2[column];
                default: throw new IndexOutOfRangeException("Matrix32 row " + row);
            }
        }
        set
        {
            switch (row)
            {
                case 0: Row0[column] = value; break;
                case 1: Row1[column] = value; break;
                case 2: Row2[column] = value; break;
                default: throw new IndexOutOfRangeException("Matrix32 row " + row);
            }
        }
    }

    /// <summary>Sum of the diagonal.</summary>
    public float Trace() { return Row0.X + Row1.Y + Row2.Z; }

    public float Determinant()
    {
        return Vector3.Dot(Row0, Vector3.Cross(Row1, Row2));
    }

    /// <summary>Builds the matrix from 9 values (row after row) or from 16 values of a 4x4 matrix
    /// (row after row; its upper-left 3x3 part is kept).</summary>
    public static Matrix32 FromArray(float[] values)
    {
        if (values == null)
        {
            throw new ArgumentNullException(nameof(values));
        }
        int stride;
        if (values.Length == 9)
        {
            stride = 3;
        }
        else if (values.Length == 16)
        {
            stride = 4;
        }
        else
        {
            throw new ArgumentException("9 or 16 values expected, got " + values.Length, nameof(values));
        }
        Matrix32 result = Zero;
        for (int r = 0; r < 3; r++)
        {
            for (int c = 0; c < 3; c++)
            {
                result[r, c] = values[r * stride + c];
            }
        }
        return result;
    }

    public static Matrix32 Multiply(Matrix32 a, Matrix32 b)
    {
        Matrix32 result = Zero;
        for (int r = 0; r < 3; r++)
        {
            for (int c = 0; c < 3; c++)
            {
                result[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c];
            }
        }
        return result;
    }

    public static Matrix32 operator *(Matrix32 a, Matrix32 b) { return Multiply(a, b); }

    /// <summary>Row vector times matrix.</summary>
    public static Vector3 operator *(Vector3 v, Matrix32 m) { return v.X * m.Row0 + v.Y * m.Row1 + v.Z * m.Row2; }

    public static bool operator ==(Matrix32 a, Matrix32 b) { return a.Equals(b); }
    public static bool operator !=(Matrix32 a, Matrix32 b) { return !a.Equals(b); }

    public Matrix32 Transposed()
    {
        return new Matrix32(Row0.X, Row1.X, Row2.X, Row0.Y, Row1.Y, Row2.Y, Row0.Z, Row1.Z, Row2.Z);
    }

    public bool Equals(Matrix32 other) { return Row0 == other.Row0 && Row1 == other.Row1 && Row2 == other.Row2; }
    public override bool Equals(object obj) { return obj is Matrix32 other && Equals(other); }
    public override int GetHashCode() { unchecked { return (Row0.GetHashCode() * 397 ^ Row1.GetHashCode()) * 397 ^ Row2.GetHashCode(); } }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}", Row0, Row1, Row2);
    }
}
