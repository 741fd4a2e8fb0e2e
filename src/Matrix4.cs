using System;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// The program's own 4x4 float matrix (OpenTK-style, row-vector convention): a point p is
/// transformed as p * M, so A * B applies A first, then B, and the translation is in Row3.
/// Callers read elements through Element11.. and Row0X.. getters, and some reach the rows under their
/// obfuscated names wyb..wye; <c>Matrix42</c> is an alias.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Explicit)]
public partial struct Matrix4 : IEquatable<Matrix4>
{
    [FieldOffset(0)] public Vector4 Row0;
    [FieldOffset(16)] public Vector4 Row1;
    [FieldOffset(32)] public Vector4 Row2;
    [FieldOffset(48)] public Vector4 Row3;

    // The same rows under their obfuscated names (same storage).
    [FieldOffset(0)] public Vector4 wyb;
    [FieldOffset(16)] public Vector4 wyc;
    [FieldOffset(32)] public Vector4 wyd;
    [FieldOffset(48)] public Vector4 wye;

    public Matrix4(Vector4 row0, Vector4 row1, Vector4 row2, Vector4 row3)
    {
        wyb = default;
        wyc = default;
        wyd = default;
        wye = default;
        Row0 = row0;
        Row1 = row1;
        Row2 = row2;
        Row3 = row3;
    }

    public Matrix4(
        float m11, float m12, float m13, float m14,
        float m21, float m22, float m23, float m24,
        float m31, float m32, float m33, float m34,
        float m41, float m42, float m43, float m44)
        : this(new Vector4(m11, m12, m13, m14), new Vector4(m21, m22, m23, m24),
               new Vector4(m31, m32, m33, m34), new Vector4(m41, m42, m43, m44))
    {
    }

    /// <summary>A 3x3 matrix placed in the upper-left corner, the rest identity.</summary>
    public Matrix4(Matrix32 m)
        : this(new Vector4(m.Row0, 0f), new Vector4(m.Row1, 0f), new Vector4(m.Row2, 0f), new Vector4(0f, 0f, 0f, 1f))
    {
    }

    public static readonly Matrix4 Identity = new Matrix4(
        new Vector4(1f, 0f, 0f, 0f), new Vector4(0f, 1f, 0f, 0f), new Vector4(0f, 0f, 1f, 0f), new Vector4(0f, 0f, 0f, 1f));
    public static readonly Matrix4 Zero = new Matrix4(Vector4.Zero, Vector4.Zero, Vector4.Zero, Vector4.Zero);
    public static readonly Matrix4 None2 = Identity;
    public static readonly Matrix4 Empty = Identity;
    public static readonly Matrix4 IdentityMatrix = Identity;
    public static readonly Matrix4 IdentityTransform = Identity;
    public static readonly Matrix4 ZeroMatrix = Zero;

    // ---- elements ----
    public float M11() { return Row0.X; }
    public float M12() { return Row0.Y; }
    public float M13() { return Row0.Z; }
    public float M14() { return Row0.W; }
    public float M21() { return Row1.X; }
    public float M22() { return Row1.Y; }
    public float M23() { return Row1.Z; }
    public float M24() { return Row1.W; }
    public float M31() { return Row2.X; }
    public float M32() { return Row2.Y; }
    public float M33() { return Row2.Z; }
    public float M34() { return Row2.W; }
    public float M41() { return Row3.X; }
    public float M42() { return Row3.Y; }
    public float M43() { return Row3.Z; }
    public float M44() { return Row3.W; }
    public float GetM11() { return M11(); }
    public float GetM22() { return M22(); }
    public float GetM33() { return M33(); }

    // element getters, in row order M11 .. M44
    public float Element11() { return Row0.X; }
    public float Element12() { return Row0.Y; }
    public float Element13() { return Row0.Z; }
    public float Element14() { return Row0.W; }
    public float Element21() { return Row1.X; }
    public float Element22() { return Row1.Y; }
    public float Element23() { return Row1.Z; }
    public float Element24() { return Row1.W; }
    public float Element31() { return Row2.X; }
    public float Element32() { return Row2.Y; }
    public float Element33() { return Row2.Z; }
    public float Element34() { return Row2.W; }
    public float Element41() { return Row3.X; }
    public float Element42() { return Row3.Y; }
    public float Element43() { return Row3.Z; }
    public float Element44() { return Row3.W; }
    public float Row0X() { return Row0.X; }
    public float Row0Y() { return Row0.Y; }
    public float Row0Z() { return Row0.Z; }
    public float Row0W() { return Row0.W; }
    public float Row1X() { return Row1.X; }
    public float Row1Y() { return Row1.Y; }
    public float Row1Z() { return Row1.Z; }
    public float Row1W() { return Row1.W; }
    public float Row2X() { return Row2.X; }
    public float Row2Y() { return Row2.Y; }
    public float Row2Z() { return Row2.Z; }
    public float Row2W() { return Row2.W; }
    public float Row3X() { return Row3.X; }
    public float Row3Y() { return Row3.Y; }
    public float Row3Z() { return Row3.Z; }
    public float Row3W() { return Row3.W; }

    // row setters
    public void SetRow0(Vector4 row) { Row0 = row; }
    public void SetRow1(Vector4 row) { Row1 = row; }
    public void SetRow2(Vector4 row) { Row2 = row; }
    public void SetRow3(Vector4 row) { Row3 = row; }

    /// <summary>Element by row and column (0-based).</summary>
    public float this[int row, int column]
    {
        get
        {
            switch (row)
            {
                case 0: return Row0[column];
                case 1: return Row1[column];
                case 2: return Row2[column];
                case 3: return Row3[column];
                default: throw new IndexOutOfRangeException("Matrix4 row " + row);
            }
        }
        set
        {
            switch (row)
            {
                case 0: Row0[column] = value; break;
                case 1: Row1[column] = value; break;
                case 2: Row2[column] = value; break;
                case 3: Row3[column] = value; break;
                default: throw new IndexOutOfRangeException("Matrix4 row " + row);
            }
        }
    }

    /// <summary>The 16 elements; row after row when <paramref name="rowMajor"/>, else column after column.</summary>
    public float[] ToArray(bool rowMajor)
    {
        float[] result = new float[16];
        for (int r = 0; r < 4; r++)
        {
            for (int c = 0; c < 4; c++)
            {
                result[rowMajor ? r * 4 + c : c * 4 + r] = this[r, c];
            }
        }
        return result;
    }

    // ---- determinant, inverse, transpose ----
    public float Determinant()
    {
        float a = Row0.X, b = Row0.Y, c = Row0.Z, d = Row0.W;
        float e = Row1.X, f = Row1.Y, g = Row1.Z, h = Row1.W;
        float i = Row2.X, j = Row2.Y, k = Row2.Z, l = Row2.W;
        float m = Row3.X, n = Row3.Y, o = Row3.Z, p = Row3.W;
        float kp_lo = k * p - l * o, jp_ln = j * p - l * n, jo_kn = j * o - k * n;
        float ip_lm = i * p - l * m, io_km = i * o - k * m, in_jm = i * n - j * m;
        return a * (f * kp_lo - g * jp_ln + h * jo_kn)
             - b * (e * kp_lo - g * ip_lm + h * io_km)
             + c * (e * jp_ln - f * ip_lm + h * in_jm)
             - d * (e * jo_kn - f * io_km + g * in_jm);
    }

    /// <summary>The inverse (Gauss-Jordan with partial pivoting). A singular matrix throws
    /// <see cref="InvalidOperationException"/>, as OpenTK's Invert does.</summary>
    public static Matrix4 Invert(Matrix4 mat)
    {
        float[,] a = new float[4, 8];
        for (int r = 0; r < 4; r++)
        {
            for (int c = 0; c < 4; c++)
            {
                a[r, c] = mat[r, c];
                a[r, c + 4] = r == c ? 1f : 0f;
            }
        }
        for (int col = 0; col < 4; col++)
        {
            int pivot = col;
            for (int r = col + 1; r < 4; r++)
            {
                if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                {
                    pivot = r;
                }
            }
            if (a[pivot, col] == 0f)
            {
                throw new InvalidOperationException("Matrix is singular and cannot be inverted.");
            }
            if (pivot != col)
            {
                for (int c = 0; c < 8; c++)
                {
                    float t = a[col, c];
                    a[col, c] = a[pivot, c];
                    a[pivot, c] = t;
                }
            }
            float scale = 1f / a[col, col];
            for (int c = 0; c < 8; c++)
            {
                a[col, c] *= scale;
            }
            for (int r = 0; r < 4; r++)
            {
                if (r != col && a[r, col] != 0f)
                {
                    float factor = a[r, col];
                    for (int c = 0; c < 8; c++)
                    {
                        a[r, c] -= factor * a[col, c];
                    }
                }
            }
        }
        Matrix4 result = Zero;
        for (int r = 0; r < 4; r++)
        {
            for (int c = 0; c < 4; c++)
            {
                result[r, c] = a[r, c + 4];
            }
        }
        return result;
    }

    public static void Invert(ref Matrix4 mat, out Matrix4 result) { result = Invert(mat); }

    public Matrix4 Inverted() { return Invert(this); }
    public Matrix4 Inverse() { return Invert(this); }
    public Matrix4 GetInverse() { return Invert(this); }
    public Matrix4 InvertedCopy() { return Invert(this); }

    /// <summary>Inverts this matrix in place.</summary>
    public void Invert() { this = Invert(this); }

    public static Matrix4 Transpose(Matrix4 m)
    {
        return new Matrix4(m.Column0(), m.Column1(), m.Column2(), m.Column3());
    }

    /// <summary>Transposes this matrix in place (rows become columns).</summary>
    public void Transpose() { this = Transpose(this); }
    public Matrix4 Transposed() { return Transpose(this); }

    public Vector4 Column0() { return new Vector4(Row0.X, Row1.X, Row2.X, Row3.X); }
    public Vector4 Column1() { return new Vector4(Row0.Y, Row1.Y, Row2.Y, Row3.Y); }
    public Vector4 Column2() { return new Vector4(Row0.Z, Row1.Z, Row2.Z, Row3.Z); }
    public Vector4 Column3() { return new Vector4(Row0.W, Row1.W, Row2.W, Row3.W); }

    // ---- parts of an affine transform ----
    public Vector3 ExtractTranslation() { return Row3.Xyz(); }
    public Vector3 GetTranslation() { return ExtractTranslation(); }

    public Vector3 ExtractScale() { return new Vector3(Row0.Xyz().Length(), Row1.Xyz().Length(), Row2.Xyz().Length()); }
    public Vector3 GetScale() { return ExtractScale(); }
    public float ScaleX() { return Row0.Xyz().Length(); }
    public float ScaleY() { return Row1.Xyz().Length(); }
    public float ScaleZ() { return Row2.Xyz().Length(); }
    public float GetScaleX() { return ScaleX(); }
    public float GetScaleY() { return ScaleY(); }
    public float GetScaleZ() { return ScaleZ(); }

    /// <summary>The rotation part as a quaternion. With <paramref name="rowNormalise"/> the rows are
    /// scaled to unit length first, so a scaled matrix still gives a pure rotation.</summary>
    public RotationMatrix GetRotation(bool rowNormalise)
    {
        Vector3 row0 = Row0.Xyz(), row1 = Row1.Xyz(), row2 = Row2.Xyz();
        if (rowNormalise)
        {
            row0 = row0.Normalized();
            row1 = row1.Normalized();
            row2 = row2.Normalized();
        }
        double x, y, z, w;
        double trace = 0.25 * (row0.X + row1.Y + row2.Z + 1.0);
        if (trace > 0)
        {
            double sq = Math.Sqrt(trace);
            w = sq;
            sq = 1.0 / (4.0 * sq);
            x = (row1.Z - row2.Y) * sq;
            y = (row2.X - row0.Z) * sq;
            z = (row0.Y - row1.X) * sq;
        }
        else if (row0.X > row1.Y && row0.X > row2.Z)
        {
            double sq = 2.0 * Math.Sqrt(1.0 + row0.X - row1.Y - row2.Z);
            x = 0.25 * sq;
            sq = 1.0 / sq;
            w = (row2.Y - row1.Z) * sq;
            y = (row1.X + row0.Y) * sq;
            z = (row2.X + row0.Z) * sq;
        }
        else if (row1.Y > row2.Z)
        {
            double sq = 2.0 * Math.Sqrt(1.0 + row1.Y - row0.X - row2.Z);
            y = 0.25 * sq;
            sq = 1.0 / sq;
            w = (row2.X - row0.Z) * sq;
            x = (row1.X + row0.Y) * sq;
            z = (row2.Y + row1.Z) * sq;
        }
        else
        {
            double sq = 2.0 * Math.Sqrt(1.0 + row2.Z - row0.X - row1.Y);
            z = 0.25 * sq;
            sq = 1.0 / sq;
            w = (row1.X - row0.Y) * sq;
            x = (row2.X + row0.Z) * sq;
            y = (row2.Y + row1.Z) * sq;
        }
        double length = Math.Sqrt(x * x + y * y + z * z + w * w);
        if (length > 0)
        {
            x /= length;
            y /= length;
            z /= length;
            w /= length;
        }
        return new RotationMatrix((float)x, (float)y, (float)z, (float)w);
    }

    // ---- products ----
    public static Matrix4 Multiply(Matrix4 left, Matrix4 right)
    {
        Matrix4 result = Zero;
        for (int r = 0; r < 4; r++)
        {
            for (int c = 0; c < 4; c++)
            {
                result[r, c] = left[r, 0] * right[0, c] + left[r, 1] * right[1, c] + left[r, 2] * right[2, c] + left[r, 3] * right[3, c];
            }
        }
        return result;
    }

    public static void Multiply(ref Matrix4 left, ref Matrix4 right, out Matrix4 result) { result = Multiply(left, right); }
    public static Matrix4 Mult(Matrix4 left, Matrix4 right) { return Multiply(left, right); }

    public static Matrix4 operator *(Matrix4 left, Matrix4 right) { return Multiply(left, right); }

    /// <summary>A point times the matrix (w = 1, no perspective divide).</summary>
    public static Vector3 operator *(Vector3 point, Matrix4 m) { return Vector3.TransformPosition(point, m); }

    public static Vector4 operator *(Vector4 v, Matrix4 m) { return Vector4.Transform(v, m); }

    public static bool operator ==(Matrix4 a, Matrix4 b) { return a.Equals(b); }
    public static bool operator !=(Matrix4 a, Matrix4 b) { return !a.Equals(b); }

    public bool Equals(Matrix4 other)
    {
        return Row0 == other.Row0 && Row1 == other.Row1 && Row2 == other.Row2 && Row3 == other.Row3;
    }

    public override bool Equals(object obj) { return obj is Matrix4 other && Equals(other); }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = Row0.GetHashCode();
            hash = (hash * 397) ^ Row1.GetHashCode();
            hash = (hash * 397) ^ Row2.GetHashCode();
            return (hash * 397) ^ Row3.GetHashCode();
        }
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}\n{3}", Row0, Row1, Row2, Row3);
    }

    // ---- translation ----
    public static Matrix4 CreateTranslation(float x, float y, float z)
    {
        Matrix4 m = Identity;
        m.Row3 = new Vector4(x, y, z, 1f);
        return m;
    }

    public static Matrix4 CreateTranslation(Vector3 v) { return CreateTranslation(v.X, v.Y, v.Z); }
    public static void CreateTranslation(ref Vector3 v, out Matrix4 result) { result = CreateTranslation(v.X, v.Y, v.Z); }
    public static Matrix4 Translation(Vector3 v) { return CreateTranslation(v); }
    public static Matrix4 Translation(float x, float y, float z) { return CreateTranslation(x, y, z); }

    // ---- scale ----
    public static Matrix4 CreateScale(float x, float y, float z)
    {
        Matrix4 m = Identity;
        m.Row0.X = x;
        m.Row1.Y = y;
        m.Row2.Z = z;
        return m;
    }

    public static Matrix4 CreateScale(float scale) { return CreateScale(scale, scale, scale); }
    public static Matrix4 CreateScale(Vector3 scale) { return CreateScale(scale.X, scale.Y, scale.Z); }

    /// <summary>Scale about a fixed point <paramref name="center"/> (which stays where it is).</summary>
    public static Matrix4 CreateScale(float x, float y, float z, Vector3 center)
    {
        return CreateTranslation(-center) * CreateScale(x, y, z) * CreateTranslation(center);
    }

    public static Matrix4 Scale(float scale) { return CreateScale(scale); }
    public static Matrix4 Scale(float x, float y, float z) { return CreateScale(x, y, z); }

    // ---- rotation ----

    /// <summary>Rotation about the X axis by <paramref name="angle"/> radians (counter-clockwise
    /// looking from +X toward the origin).</summary>
    public static Matrix4 CreateRotationX(float angle)
    {
        float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
        Matrix4 m = Identity;
        m.Row1.Y = cos;
        m.Row1.Z = sin;
        m.Row2.Y = -sin;
        m.Row2.Z = cos;
        return m;
    }

    public static Matrix4 CreateRotationY(float angle)
    {
        float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
        Matrix4 m = Identity;
        m.Row0.X = cos;
        m.Row0.Z = -sin;
        m.Row2.X = sin;
        m.Row2.Z = cos;
        return m;
    }

    public static Matrix4 CreateRotationZ(float angle)
    {
        float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
        Matrix4 m = Identity;
        m.Row0.X = cos;
        m.Row0.Y = sin;
        m.Row1.X = -sin;
        m.Row1.Y = cos;
        return m;
    }

    /// <summary>Rotation by <paramref name="angle"/> radians about <paramref name="axis"/> (right-handed).</summary>
    public static Matrix4 CreateFromAxisAngle(Vector3 axis, float angle)
    {
        axis = axis.Normalized();
        float cos = (float)Math.Cos(-angle), sin = (float)Math.Sin(-angle), t = 1f - cos;
        float tXX = t * axis.X * axis.X, tXY = t * axis.X * axis.Y, tXZ = t * axis.X * axis.Z;
        float tYY = t * axis.Y * axis.Y, tYZ = t * axis.Y * axis.Z, tZZ = t * axis.Z * axis.Z;
        float sinX = sin * axis.X, sinY = sin * axis.Y, sinZ = sin * axis.Z;
        return new Matrix4(
            tXX + cos, tXY - sinZ, tXZ + sinY, 0f,
            tXY + sinZ, tYY + cos, tYZ - sinX, 0f,
            tXZ - sinY, tYZ + sinX, tZZ + cos, 0f,
            0f, 0f, 0f, 1f);
    }

    public static void CreateFromAxisAngle(Vector3 axis, float angle, out Matrix4 result) { result = CreateFromAxisAngle(axis, angle); }
    public static Matrix4 CreateRotation(Vector3 axis, float angle) { return CreateFromAxisAngle(axis, angle); }

    /// <summary>Rotation by <paramref name="angle"/> radians about the line through <paramref name="center"/> along <paramref name="axis"/>.</summary>
    public static Matrix4 Rotation(Vector3 axis, float angle, Vector3 center)
    {
        return CreateTranslation(-center) * CreateFromAxisAngle(axis, angle) * CreateTranslation(center);
    }

    /// <summary>Rotation by Euler angles in degrees (first about X, then Y, then Z) about the fixed point <paramref name="center"/>.</summary>
    public static Matrix4 CreateRotation(float degreesX, float degreesY, float degreesZ, Vector3 center)
    {
        const float toRadians = (float)(Math.PI / 180.0);
        Matrix4 rotation = CreateRotationX(degreesX * toRadians) * CreateRotationY(degreesY * toRadians) * CreateRotationZ(degreesZ * toRadians);
        return CreateTranslation(-center) * rotation * CreateTranslation(center);
    }

    /// <summary>The smallest rotation that turns direction <paramref name="from"/> onto direction
    /// <paramref name="to"/>. When the two are opposite the turn is half a revolution about
    /// <paramref name="fallbackAxis"/> (or, if that is zero or parallel, about any axis at right angles).</summary>
    public static Matrix4 CreateRotation(Vector3 from, Vector3 to, Vector3 fallbackAxis)
    {
        Vector3 a = from.Normalized();
        Vector3 b = to.Normalized();
        if (a.LengthSquared() == 0f || b.LengthSquared() == 0f)
        {
            return Identity;
        }
        Vector3 axis = Vector3.Cross(a, b);
        float sin = axis.Length();
        float cos = Vector3.Dot(a, b);
        if (sin < 1e-6f)
        {
            if (cos > 0f)
            {
                return Identity;
            }
            Vector3 other = fallbackAxis - Vector3.Dot(fallbackAxis, a) * a;
            if (other.LengthSquared() < 1e-12f)
            {
                other = Vector3.Cross(a, Math.Abs(a.X) < 0.9f ? Vector3.UnitX : Vector3.UnitY);
            }
            return CreateFromAxisAngle(other, (float)Math.PI);
        }
        return CreateFromAxisAngle(axis, (float)Math.Atan2(sin, cos));
    }

    public static Matrix4 CreateAlignment(Vector3 from, Vector3 to, Vector3 fallbackAxis) { return CreateRotation(from, to, fallbackAxis); }

    /// <summary>The rotation turning <paramref name="from"/> onto <paramref name="to"/>; with
    /// <paramref name="normalised"/> false the inputs are normalised first.</summary>
    public static Matrix4 CreateRotation(ref Vector3 from, ref Vector3 to, bool normalised)
    {
        return CreateRotation(from, to, Vector3.Zero);
    }

    public static Matrix4 CreateRotation(Vector3 from, Vector3 to, bool normalised) { return CreateRotation(from, to, Vector3.Zero); }
    public static Matrix4 RotationBetween(ref Vector3 from, ref Vector3 to, bool normalised) { return CreateRotation(from, to, Vector3.Zero); }
    public static Matrix4 CreateRotationBetween(ref Vector3 from, ref Vector3 to) { return CreateRotation(from, to, Vector3.Zero); }
    public static Matrix4 CreateRotationBetween(Vector3 from, Vector3 to) { return CreateRotation(from, to, Vector3.Zero); }

    /// <summary>The matrix whose rows are the three axes: it maps UnitX, UnitY, UnitZ onto them.</summary>
    public static Matrix4 FromBasis(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
    {
        return new Matrix4(new Vector4(xAxis, 0f), new Vector4(yAxis, 0f), new Vector4(zAxis, 0f), new Vector4(0f, 0f, 0f, 1f));
    }

    public static void FromBasis(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis, out Matrix4 result) { result = FromBasis(xAxis, yAxis, zAxis); }
    public static void CreateFromAxes(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis, out Matrix4 result) { result = FromBasis(xAxis, yAxis, zAxis); }

    public static Matrix4 CreateFromQuaternion(RotationMatrix q) { return FromQuaternion(q.X, q.Y, q.Z, q.W); }

    private static Matrix4 FromQuaternion(float x, float y, float z, float w)
    {
        float length = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
        if (length == 0f)
        {
            return Identity;
        }
        x /= length;
        y /= length;
        z /= length;
        w /= length;
        float xx = x * x, yy = y * y, zz = z * z, xy = x * y, xz = x * z, yz = y * z, wx = w * x, wy = w * y, wz = w * z;
        return new Matrix4(
            1f - 2f * (yy + zz), 2f * (xy + wz), 2f * (xz - wy), 0f,
            2f * (xy - wz), 1f - 2f * (xx + zz), 2f * (yz + wx), 0f,
            2f * (xz + wy), 2f * (yz - wx), 1f - 2f * (xx + yy), 0f,
            0f, 0f, 0f, 1f);
    }

    // ---- camera and projection ----

    /// <summary>View matrix of an eye at <paramref name="eye"/> looking at <paramref name="target"/>.</summary>
    public static Matrix4 LookAt(Vector3 eye, Vector3 target, Vector3 up)
    {
        Vector3 z = (eye - target).Normalized();
        Vector3 x = Vector3.Cross(up, z).Normalized();
        Vector3 y = Vector3.Cross(z, x).Normalized();
        return new Matrix4(
            x.X, y.X, z.X, 0f,
            x.Y, y.Y, z.Y, 0f,
            x.Z, y.Z, z.Z, 0f,
            -Vector3.Dot(x, eye), -Vector3.Dot(y, eye), -Vector3.Dot(z, eye), 1f);
    }

    public static Matrix4 CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNear, float zFar)
    {
        float invRL = 1f / (right - left), invTB = 1f / (top - bottom), invFN = 1f / (zFar - zNear);
        Matrix4 m = Identity;
        m.Row0.X = 2f * invRL;
        m.Row1.Y = 2f * invTB;
        m.Row2.Z = -2f * invFN;
        m.Row3.X = -(right + left) * invRL;
        m.Row3.Y = -(top + bottom) * invTB;
        m.Row3.Z = -(zFar + zNear) * invFN;
        return m;
    }

    public static Matrix4 CreateOrthographic(float width, float height, float zNear, float zFar)
    {
        return CreateOrthographicOffCenter(-width / 2f, width / 2f, -height / 2f, height / 2f, zNear, zFar);
    }

    public static Matrix4 CreatePerspectiveFieldOfView(float fovy, float aspect, float zNear, float zFar)
    {
        if (fovy <= 0f || fovy > Math.PI || aspect <= 0f || zNear <= 0f || zFar <= 0f || zNear >= zFar)
        {
            throw new ArgumentOutOfRangeException(nameof(fovy), "Invalid perspective parameters.");
        }
        float top = zNear * (float)Math.Tan(0.5f * fovy);
        float right = top * aspect;
        float x = 2f * zNear / (2f * right), y = 2f * zNear / (2f * top);
        float c = -(zFar + zNear) / (zFar - zNear), d = -(2f * zFar * zNear) / (zFar - zNear);
        return new Matrix4(
            x, 0f, 0f, 0f,
            0f, y, 0f, 0f,
            0f, 0f, c, -1f,
            0f, 0f, d, 0f);
    }
}
