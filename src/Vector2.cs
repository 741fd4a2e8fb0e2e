using System;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// The program's own 2D vector of floats (OpenTK-style). The names Vector22, Vector2F and
/// Vector2 are aliases of it (same members, same use).
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential)]
public partial struct Vector2 : IEquatable<Vector2>
{
    public float X;
    public float Y;

    public Vector2(float x, float y)
    {
        X = x;
        Y = y;
    }

    public Vector2(double x, double y)
    {
        X = (float)x;
        Y = (float)y;
    }

    /// <summary>Both components set to <paramref name="value"/>.</summary>
    public Vector2(float value)
    {
        X = value;
        Y = value;
    }

    public Vector2(Vector2 v)
    {
        X = v.X;
        Y = v.Y;
    }

    public static readonly int SizeInBytes = Marshal.SizeOf(typeof(Vector2));
    public static readonly Vector2 Zero = new Vector2(0f, 0f);
    public static readonly Vector2 Zero2 = Zero;
    public static readonly Vector2 One = new Vector2(1f, 1f);
    public static readonly Vector2 UnitX = new Vector2(1f, 0f);
    public static readonly Vector2 UnitY = new Vector2(0f, 1f);

    public float x { get { return X; } set { X = value; } }
    public float y { get { return Y; } set { Y = value; } }
    /// <summary>Extent along X when the vector is a size.</summary>
    public float Width { get { return X; } set { X = value; } }
    /// <summary>Extent along Y when the vector is a size.</summary>
    public float Height { get { return Y; } set { Y = value; } }

    /// <summary>Component by index: 0 = X, 1 = Y.</summary>
    public float this[int index]
    {
        get
        {
            if (index == 0) return X;
            if (index == 1) return Y;
            throw new IndexOutOfRangeException("Vector2 index " + index);
        }
        set
        {
            if (index == 0) X = value;
            else if (index == 1) Y = value;
            else throw new IndexOutOfRangeException("Vector2 index " + index);
        }
    }

    public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
    public float LengthSquared() { return X * X + Y * Y; }
    public float LengthFast() { return Length(); }
    /// <summary>X times Y, the area of a rectangle of this size.</summary>
    public float Area() { return X * Y; }

    /// <summary>Copy scaled to length 1; a zero vector stays zero.</summary>
    public Vector2 Normalized()
    {
        Vector2 v = this;
        v.Normalize();
        return v;
    }

    public Vector2 Unit() { return Normalized(); }

    /// <summary>Scales this vector to length 1 in place (a zero vector stays zero).</summary>
    public void Normalize()
    {
        float length = Length();
        if (length > 0f)
        {
            X /= length;
            Y /= length;
        }
    }

    /// <summary>The vector turned a quarter turn counter-clockwise.</summary>
    public Vector2 PerpendicularLeft() { return new Vector2(-Y, X); }
    public Vector2 PerpendicularRight() { return new Vector2(Y, -X); }

    public static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }
    public static void Dot(ref Vector2 a, ref Vector2 b, out float result) { result = a.X * b.X + a.Y * b.Y; }
    public static void Dot(Vector2 a, Vector2 b, out float result) { result = a.X * b.X + a.Y * b.Y; }
    /// <summary>Z component of the 3D cross product of the two vectors.</summary>
    public static float PerpDot(Vector2 a, Vector2 b) { return a.X * b.Y - a.Y * b.X; }
    public static Vector2 Multiply(Vector2 v, float scale) { return v * scale; }
    public static Vector2 Min(Vector2 a, Vector2 b) { return new Vector2(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y)); }
    public static Vector2 Max(Vector2 a, Vector2 b) { return new Vector2(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y)); }
    public static Vector2 ComponentMin(Vector2 a, Vector2 b) { return Min(a, b); }
    public static Vector2 ComponentMax(Vector2 a, Vector2 b) { return Max(a, b); }


    public static Vector2 Transform(Vector2 v, RotationMatrix q)
    {
        Vector3 r = q.Rotate(new Vector3(v.X, v.Y, 0f));
        return new Vector2(r.X, r.Y);
    }

    /// <summary>The point (x, y, 0, 1) times the matrix, X and Y of the result.</summary>
    public static Vector2 Transform(Vector2 v, Matrix4 m)
    {
        Vector4 r = Vector4.Transform(v, m);
        return new Vector2(r.X, r.Y);
    }

    /// <summary>Parses "x, y", "(x, y)", "x; y" or "x y" (invariant culture).</summary>
    public static bool TryParse(string text, out Vector2 result)
    {
        result = Zero;
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }
        string[] parts = text.Trim().TrimStart('(', '[', '{').TrimEnd(')', ']', '}')
            .Split(new[] { ',', ';', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 2
            || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float px)
            || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float py))
        {
            return false;
        }
        result = new Vector2(px, py);
        return true;
    }

    public static bool TryParseVector(string text, out Vector2 result) { return TryParse(text, out result); }
    public static bool TryParseText(string text, out Vector2 result) { return TryParse(text, out result); }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", X, Y);
    }

    public bool Equals(Vector2 other) { return X == other.X && Y == other.Y; }
    public override bool Equals(object obj) { return obj is Vector2 other && Equals(other); }
    public override int GetHashCode() { unchecked { return (X.GetHashCode() * 397) ^ Y.GetHashCode(); } }

    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
    public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
    public static Vector2 operator -(Vector2 v) { return new Vector2(-v.X, -v.Y); }
    public static Vector2 operator *(Vector2 v, float s) { return new Vector2(v.X * s, v.Y * s); }
    public static Vector2 operator *(float s, Vector2 v) { return new Vector2(v.X * s, v.Y * s); }
    /// <summary>Component-wise product.</summary>
    public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
    public static Vector2 operator /(Vector2 v, float s) { return new Vector2(v.X / s, v.Y / s); }
    public static Vector2 operator /(Vector2 a, Vector2 b) { return new Vector2(a.X / b.X, a.Y / b.Y); }
    public static bool operator ==(Vector2 a, Vector2 b) { return a.Equals(b); }
    public static bool operator !=(Vector2 a, Vector2 b) { return !a.Equals(b); }
    public Vector2 getNorm() { return Normalized(); }
}
