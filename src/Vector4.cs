using System;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// The program's own 4-component float vector (OpenTK-style). A row of a <see cref="Matrix4"/>,
/// a homogeneous point (x, y, z, w) or a colour (r, g, b, a).
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential)]
public struct Vector4 : IEquatable<Vector4>
{
    public float X;
    public float Y;
    public float Z;
    public float W;

    public Vector4(float x, float y, float z, float w)
    {
        X = x;
        Y = y;
        Z = z;
        W = w;
    }

    /// <summary>All four components set to <paramref name="value"/>.</summary>
    public Vector4(float value)
    {
        X = value;
        Y = value;
        Z = value;
        W = value;
    }

    public Vector4(Vector3 xyz, float w)
    {
        X = xyz.X;
        Y = xyz.Y;
        Z = xyz.Z;
        W = w;
    }

    public Vector4(Vector2 xy, float z, float w)
    {
        X = xy.X;
        Y = xy.Y;
        Z = z;
        W = w;
    }

    public static readonly int SizeInBytes = Marshal.SizeOf(typeof(Vector4));
    public static readonly Vector4 Zero = new Vector4(0f, 0f, 0f, 0f);
    public static readonly Vector4 Zero2 = Zero;
    public static readonly Vector4 One = new Vector4(1f, 1f, 1f, 1f);
    public static readonly Vector4 UnitX = new Vector4(1f, 0f, 0f, 0f);
    public static readonly Vector4 UnitY = new Vector4(0f, 1f, 0f, 0f);
    public static readonly Vector4 UnitZ = new Vector4(0f, 0f, 1f, 0f);
    public static readonly Vector4 UnitW = new Vector4(0f, 0f, 0f, 1f);

    public float x { get { return X; } set { X = value; } }
    public float y { get { return Y; } set { Y = value; } }
    public float z { get { return Z; } set { Z = value; } }
    public float w { get { return W; } set { W = value; } }
    public float Height { get { return Z; } set { Z = value; } }

    public float this[int index]
    {
        get
        {
            switch (index)
            {
                case 0: return X;
                case 1: return Y;
                case 2: return Z;
                case 3: return W;
                default: throw new IndexOutOfRangeException("Vector4 index " + index);
            }
        }
        set
        {
            switch (index)
            {
                case 0: X = value; break;
                case 1: Y = value; break;
                case 2: Z = value; break;
                case 3: W = value; break;
                default: throw new IndexOutOfRangeException("Vector4 index " + index);
            }
        }
    }

    /// <summary>The first three components.</summary>
    public Vector3 Xyz() { return new Vector3(X, Y, Z); }
    public Vector3 GetXyz() { return Xyz(); }
    public Vector3 ToVector3() { return Xyz(); }
    public Vector3 argb() { return Xyz(); }

    /// <summary>Sets the first three components, keeping W.</summary>
    public void SetXyz(Vector3 xyz)
    {
        X = xyz.X;
        Y = xyz.Y;
        Z = xyz.Z;
    }

    /// <summary>Sets the first two components, keeping Z and W.</summary>
    public void SetXy(Vector2 xy)
    {
        X = xy.X;
        Y = xy.Y;
    }

    public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z + W * W); }
    public float LengthSquared() { return X * X + Y * Y + Z * Z + W * W; }

    public static float Dot(Vector4 a, Vector4 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W; }

    /// <summary>Row vector times matrix: v * m.</summary>
    public static Vector4 Transform(Vector4 v, Matrix4 m)
    {
        return new Vector4(
            v.X * m.Row0.X + v.Y * m.Row1.X + v.Z * m.Row2.X + v.W * m.Row3.X,
            v.X * m.Row0.Y + v.Y * m.Row1.Y + v.Z * m.Row2.Y + v.W * m.Row3.Y,
            v.X * m.Row0.Z + v.Y * m.Row1.Z + v.Z * m.Row2.Z + v.W * m.Row3.Z,
            v.X * m.Row0.W + v.Y * m.Row1.W + v.Z * m.Row2.W + v.W * m.Row3.W);
    }

    public static void Transform(ref Vector4 v, ref Matrix4 m, out Vector4 result) { result = Transform(v, m); }

    /// <summary>The 2D point (x, y, 0, 1) times the matrix.</summary>
    public static Vector4 Transform(Vector2 v, Matrix4 m) { return Transform(new Vector4(v.X, v.Y, 0f, 1f), m); }

    /// <summary>The point (x, y, z, 1) times the matrix.</summary>
    public static Vector4 Transform(Vector3 v, Matrix4 m) { return Transform(new Vector4(v, 1f), m); }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})", X, Y, Z, W);
    }

    public bool Equals(Vector4 other) { return X == other.X && Y == other.Y && Z == other.Z && W == other.W; }
    public override bool Equals(object obj) { return obj is Vector4 other && Equals(other); }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = X.GetHashCode();
            hash = (hash * 397) ^ Y.GetHashCode();
            hash = (hash * 397) ^ Z.GetHashCode();
            return (hash * 397) ^ W.GetHashCode();
        }
    }

    public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
    public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
    public static Vector4 operator -(Vector4 v) { return new Vector4(-v.X, -v.Y, -v.Z, -v.W); }
    public static Vector4 operator *(Vector4 v, float s) { return new Vector4(v.X * s, v.Y * s, v.Z * s, v.W * s); }
    public static Vector4 operator *(float s, Vector4 v) { return new Vector4(v.X * s, v.Y * s, v.Z * s, v.W * s); }
    public static Vector4 operator /(Vector4 v, float s) { return new Vector4(v.X / s, v.Y / s, v.Z / s, v.W / s); }
    public static bool operator ==(Vector4 a, Vector4 b) { return a.Equals(b); }
    public static bool operator !=(Vector4 a, Vector4 b) { return !a.Equals(b); }
}
