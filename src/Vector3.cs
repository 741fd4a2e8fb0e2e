using System;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// The program's own 3D vector of floats (OpenTK-style, row-vector convention: a point is
/// transformed as v * M, translation sits in the fourth row of a <see cref="Matrix4"/>).
/// <c>Vector33</c> is an alias of it.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential)]
public partial struct Vector3 : IEquatable<Vector3>
{
    public float X;
    public float Y;
    public float Z;

    public Vector3(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public Vector3(double x, double y, double z)
    {
        X = (float)x;
        Y = (float)y;
        Z = (float)z;
    }

    /// <summary>All three components set to <paramref name="value"/>.</summary>
    public Vector3(float value)
    {
        X = value;
        Y = value;
        Z = value;
    }

    public Vector3(Vector3 v)
    {
        X = v.X;
        Y = v.Y;
        Z = v.Z;
    }

    /// <summary>A 2D point lifted to the plane z = 0.</summary>
    public Vector3(Vector2 xy)
    {
        X = xy.X;
        Y = xy.Y;
        Z = 0f;
    }

    public Vector3(Vector2 xy, float z)
    {
        X = xy.X;
        Y = xy.Y;
        Z = z;
    }

    public Vector3(Vector4 v)
    {
        X = v.X;
        Y = v.Y;
        Z = v.Z;
    }

    // ---- sizes (bytes of one vector in a vertex buffer) ----
    public static readonly int SizeInBytes = Marshal.SizeOf(typeof(Vector3));
    public static readonly int kSizeOfThisElement = SizeInBytes;

    // ---- constants ----
    public static readonly Vector3 Zero = new Vector3(0f, 0f, 0f);
    public static readonly Vector3 Zero2 = Zero;
    public static readonly Vector3 Empty = Zero;
    public static readonly Vector3 One = new Vector3(1f, 1f, 1f);
    public static readonly Vector3 UnitX = new Vector3(1f, 0f, 0f);
    public static readonly Vector3 UnitY = new Vector3(0f, 1f, 0f);
    public static readonly Vector3 UnitZ = new Vector3(0f, 0f, 1f);
    /// <summary>Up direction for camera-style frames (LookAt); markers facing +Z need an up that is not Z.</summary>
    public static readonly Vector3 Up = UnitY;
    /// <summary>
    /// +Z despite the name: the direction from a support's contact point into the model above it.
    /// The callers rely on that: SupportBasicObject sinks the tip by TipContactDepth * Down "so the
    /// contact node lies inside the model", and SurfaceSampler casts rays from below the model's
    /// box along Down to hit the model.
    /// </summary>
    public static readonly Vector3 Down = UnitZ;
    /// <summary>Direction a support tip sinks into the model (+Z, as <see cref="Down"/>).</summary>
    public static readonly Vector3 Direction = UnitZ;
    /// <summary>The look target of the default camera: the origin.</summary>
    public static readonly Vector3 LookTarget = Zero;
    /// <summary>Axis of the front/back views: FitToBounds takes the direction from the target to
    /// the camera (the bottom view passes -UnitZ), so the front view passes -ViewAxis = -Y.</summary>
    public static readonly Vector3 ViewAxis = UnitY;

    // ---- component aliases ----
    public float x { get { return X; } set { X = value; } }
    public float y { get { return Y; } set { Y = value; } }
    public float z { get { return Z; } set { Z = value; } }
    /// <summary>Extent along X when the vector is a box size.</summary>
    public float Width { get { return X; } set { X = value; } }
    /// <summary>Extent along Y when the vector is a box size.</summary>
    public float Depth { get { return Y; } set { Y = value; } }
    /// <summary>Extent (or position) along Z, the build axis.</summary>
    public float Height { get { return Z; } set { Z = value; } }

    /// <summary>Component by index: 0 = X, 1 = Y, 2 = Z.</summary>
    public float this[int index]
    {
        get
        {
            switch (index)
            {
                case 0: return X;
                case 1: return Y;
                case 2: return Z;
                default: throw new IndexOutOfRangeException("Vector3 index " + index);
            }
        }
        set
        {
            switch (index)
            {
                case 0: X = value; break;
                case 1: Y = value; break;
                case 2: Z = value; break;
                default: throw new IndexOutOfRangeException("Vector3 index " + index);
            }
        }
    }

    // ---- length ----
    public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }
    public float GetLength() { return Length(); }
    public float LengthSquared() { return X * X + Y * Y + Z * Z; }
    public float Magnitude() { return Length(); }
    public float LengthFast() { return Length(); }
    public float MaxComponent() { return Math.Max(X, Math.Max(Y, Z)); }
    public float size2D() { return (float)Math.Sqrt(X * X + Y * Y); }

    /// <summary>Copy scaled to length 1; a zero vector stays zero.</summary>
    public Vector3 Normalized()
    {
        Vector3 v = this;
        v.Normalize();
        return v;
    }
    public Vector3 normal() { return Normalized(); }
    public Vector3 Norm() { return Normalized(); }

    /// <summary>Scales this vector to length 1 in place (a zero vector stays zero) and returns it.</summary>
    public Vector3 Normalize()
    {
        float length = Length();
        if (length > 0f)
        {
            float scale = 1f / length;
            X *= scale;
            Y *= scale;
            Z *= scale;
        }
        return this;
    }

    public void NormalizeFast() { Normalize(); }
    public void NormalizeInPlace() { Normalize(); }
    public void MakeUnitLength() { Normalize(); }
    public void AsEigenvektor() { Normalize(); }

    public Vector3 Abs() { return new Vector3(Math.Abs(X), Math.Abs(Y), Math.Abs(Z)); }

    // ---- projections to 2D ----
    public Vector2 Xy() { return new Vector2(X, Y); }
    public Vector2 XY() { return Xy(); }
    public Vector2 ToXY() { return Xy(); }
    public Vector2 GetXY() { return Xy(); }
    public Vector2 GetXy() { return Xy(); }
    public Vector2 ToVector2() { return Xy(); }
    public Vector2 ToVector22() { return Xy(); }
    public Vector2 getVector() { return Xy(); }
    public Vector2 ToVector2D() { return new Vector2(X, Y); }
    public Vector2 ToXZ() { return new Vector2(X, Z); }
    public Vector2 ToYZ() { return new Vector2(Y, Z); }

    /// <summary>Sets X and Y from a 2D point, keeping Z.</summary>
    public void SetXY(Vector2 xy)
    {
        X = xy.X;
        Y = xy.Y;
    }

    public void SetXy(Vector2 xy) { SetXY(xy); }

    // ---- static products ----
    public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
    public static void Dot(ref Vector3 a, ref Vector3 b, out float result) { result = Dot(a, b); }
    public static float DotProduct(Vector3 a, Vector3 b) { return Dot(a, b); }
    public static float DotProductD(Vector3 a, Vector3 b) { return Dot(a, b); }

    public static Vector3 Cross(Vector3 a, Vector3 b)
    {
        return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    }

    public static void Cross(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = Cross(a, b); }
    public static void Cross(Vector3 a, Vector3 b, out Vector3 result) { result = Cross(a, b); }
    public static Vector3 CrossProduct(Vector3 a, Vector3 b) { return Cross(a, b); }
    public static void CrossProduct(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = Cross(a, b); }
    public static Vector3 Orthogonal(Vector3 a, Vector3 b) { return Cross(a, b); }
    public static void CrossOf(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = Cross(a, b); }
    public static void CrossOf(Vector3 a, Vector3 b, out Vector3 result) { result = Cross(a, b); }

    public static Vector3 Subtract(Vector3 a, Vector3 b) { return a - b; }
    public static Vector3 Difference(Vector3 a, Vector3 b) { return a - b; }
    public static Vector3 Multiply(Vector3 v, float scale) { return v * scale; }
    public static Vector3 Scale(Vector3 v, float scale) { return v * scale; }
    public static Vector3 Midpoint(Vector3 a, Vector3 b) { return (a + b) * 0.5f; }

    /// <summary>Returns <paramref name="v"/> scaled to length 1.</summary>
    public static Vector3 Normalize(Vector3 v) { return v.Normalized(); }

    public static Vector3 ComponentMin(Vector3 a, Vector3 b)
    {
        return new Vector3(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
    }

    public static Vector3 ComponentMax(Vector3 a, Vector3 b)
    {
        return new Vector3(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
    }

    public static void ComponentMin(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = ComponentMin(a, b); }
    public static void ComponentMax(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = ComponentMax(a, b); }
    public static Vector3 Min(Vector3 a, Vector3 b) { return ComponentMin(a, b); }
    public static Vector3 Max(Vector3 a, Vector3 b) { return ComponentMax(a, b); }
    public static void PerComponentMin(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = ComponentMin(a, b); }
    public static void PerComponentMax(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = ComponentMax(a, b); }

    // ---- transforms (row vector times matrix) ----

    /// <summary>Transforms a point: (x, y, z, 1) * m, translation included.</summary>
    public static Vector3 TransformPosition(Vector3 v, Matrix4 m)
    {
        return new Vector3(
            v.X * m.M11() + v.Y * m.M21() + v.Z * m.M31() + m.M41(),
            v.X * m.M12() + v.Y * m.M22() + v.Z * m.M32() + m.M42(),
            v.X * m.M13() + v.Y * m.M23() + v.Z * m.M33() + m.M43());
    }

    /// <summary>Transforms a direction: (x, y, z, 0) * m, translation left out.</summary>
    public static Vector3 TransformVector(Vector3 v, Matrix4 m)
    {
        return new Vector3(
            v.X * m.M11() + v.Y * m.M21() + v.Z * m.M31(),
            v.X * m.M12() + v.Y * m.M22() + v.Z * m.M32(),
            v.X * m.M13() + v.Y * m.M23() + v.Z * m.M33());
    }

    /// <summary>Transforms a surface normal by a matrix: uses the inverse transpose, so normals stay
    /// at right angles to the transformed surface under non-uniform scale.</summary>
    public static Vector3 TransformNormal(Vector3 n, Matrix4 m)
    {
        Matrix4 inverse = m.Inverted();
        return TransformNormalInverse(n, inverse);
    }

    /// <summary>Transforms a normal with the already inverted matrix: n * transpose(inverse).</summary>
    public static Vector3 TransformNormalInverse(Vector3 n, Matrix4 inverse)
    {
        return new Vector3(
            n.X * inverse.M11() + n.Y * inverse.M12() + n.Z * inverse.M13(),
            n.X * inverse.M21() + n.Y * inverse.M22() + n.Z * inverse.M23(),
            n.X * inverse.M31() + n.Y * inverse.M32() + n.Z * inverse.M33());
    }

    public static Vector3 Transform(Vector3 v, Matrix4 m) { return TransformPosition(v, m); }
    public static void Transform(ref Vector3 v, ref Matrix4 m, out Vector3 result) { result = TransformPosition(v, m); }
    public static void Transform(Vector3 v, Matrix4 m, out Vector3 result) { result = TransformPosition(v, m); }
    public static void TransformPosition(ref Vector3 v, ref Matrix4 m, out Vector3 result) { result = TransformPosition(v, m); }
    public static void TransformPosition(Vector3 v, Matrix4 m, out Vector3 result) { result = TransformPosition(v, m); }
    public static void TransformVector(ref Vector3 v, ref Matrix4 m, out Vector3 result) { result = TransformVector(v, m); }
    public static void TransformNormal(ref Vector3 n, ref Matrix4 m, out Vector3 result) { result = TransformNormal(n, m); }
    public static void TransformNormal(Vector3 n, Matrix4 m, out Vector3 result) { result = TransformNormal(n, m); }
    public static void TransformNormalInverse(ref Vector3 n, ref Matrix4 inverse, out Vector3 result) { result = TransformNormalInverse(n, inverse); }
    public static void TransformNormalByInverse(ref Vector3 n, ref Matrix4 inverse, out Vector3 result) { result = TransformNormalInverse(n, inverse); }
    public static void TransformNormalByInverse(Vector3 n, Matrix4 inverse, out Vector3 result) { result = TransformNormalInverse(n, inverse); }

    /// <summary>Applies the whole transform of <paramref name="m"/> (rotation, scale and translation) to a point.</summary>
    public static Vector3 Rotate(Vector3 v, Matrix4 m) { return TransformPosition(v, m); }
    public static void Rotate(ref Vector3 v, ref Matrix4 m, out Vector3 result) { result = TransformPosition(v, m); }
    public static void Rotate(Vector3 v, Matrix4 m, out Vector3 result) { result = TransformPosition(v, m); }
    public static void TransformPoint(ref Vector3 v, ref Matrix4 m, out Vector3 result) { result = TransformPosition(v, m); }
    public static void TransformPoint(Vector3 v, Matrix4 m, out Vector3 result) { result = TransformPosition(v, m); }


    // ---- checks and text ----

    /// <summary>True when a component is NaN or infinite, i.e. the vector cannot be used as a direction.</summary>
    public static bool HasNaNOrInfinity(ref Vector3 v)
    {
        return float.IsNaN(v.X) || float.IsNaN(v.Y) || float.IsNaN(v.Z)
            || float.IsInfinity(v.X) || float.IsInfinity(v.Y) || float.IsInfinity(v.Z);
    }

    /// <summary>Parses "x, y, z", "(x, y, z)", "x; y; z" or "x y z" (invariant culture).</summary>
    public static bool TryParse(string text, out Vector3 result)
    {
        result = Zero;
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }
        string[] parts = text.Trim().TrimStart('(', '[', '{').TrimEnd(')', ']', '}')
            .Split(new[] { ',', ';', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 3)
        {
            return false;
        }
        float[] values = new float[3];
        for (int i = 0; i < 3; i++)
        {
            if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
            {
                return false;
            }
        }
        result = new Vector3(values[0], values[1], values[2]);
        return true;
    }

    public static bool TryParseVector(string text, out Vector3 result) { return TryParse(text, out result); }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
    }

    public bool Equals(Vector3 other) { return X == other.X && Y == other.Y && Z == other.Z; }
    public override bool Equals(object obj) { return obj is Vector3 other && Equals(other); }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = X.GetHashCode();
            hash = (hash * 397) ^ Y.GetHashCode();
            return (hash * 397) ^ Z.GetHashCode();
        }
    }

    // ---- operators ----
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
    public static Vector3 operator -(Vector3 v) { return new Vector3(-v.X, -v.Y, -v.Z); }
    public static Vector3 operator *(Vector3 v, float s) { return new Vector3(v.X * s, v.Y * s, v.Z * s); }
    public static Vector3 operator *(float s, Vector3 v) { return new Vector3(v.X * s, v.Y * s, v.Z * s); }
    /// <summary>Component-wise product.</summary>
    public static Vector3 operator *(Vector3 a, Vector3 b) { return new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z); }
    public static Vector3 operator /(Vector3 v, float s) { return new Vector3(v.X / s, v.Y / s, v.Z / s); }
    /// <summary>Component-wise quotient.</summary>
    public static Vector3 operator /(Vector3 a, Vector3 b) { return new Vector3(a.X / b.X, a.Y / b.Y, a.Z / b.Z); }
    public static bool operator ==(Vector3 a, Vector3 b) { return a.Equals(b); }
    public static bool operator !=(Vector3 a, Vector3 b) { return !a.Equals(b); }
}
