using System;
using System.Globalization;

/// <summary>
/// The program's own 3D vector of doubles (exact geometry, quaternion maths). Point3D2 is an
/// alias of it (same members, same use).
/// </summary>
[Serializable]
public struct Coordinate3D : IEquatable<Coordinate3D>
{
    public double X;
    public double Y;
    public double Z;

    public Coordinate3D(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>All three components set to <paramref name="value"/>.</summary>
    public Coordinate3D(double value)
    {
        X = value;
        Y = value;
        Z = value;
    }

    /// <summary>A 2D point lifted to the plane z = 0.</summary>
    public Coordinate3D(Point2D xy)
    {
        X = xy.X;
        Y = xy.Y;
        Z = 0.0;
    }

    public Coordinate3D(Point2D xy, double z)
    {
        X = xy.X;
        Y = xy.Y;
        Z = z;
    }

    public static readonly Coordinate3D Zero = new Coordinate3D(0.0, 0.0, 0.0);
    public static readonly Coordinate3D UnitX = new Coordinate3D(1.0, 0.0, 0.0);
    public static readonly Coordinate3D UnitY = new Coordinate3D(0.0, 1.0, 0.0);
    public static readonly Coordinate3D UnitZ = new Coordinate3D(0.0, 0.0, 1.0);

    /// <summary>Z under the name the grid code uses.</summary>
    public double Height { get { return Z; } set { Z = value; } }

    public double this[int index]
    {
        get
        {
            switch (index)
            {
                case 0: return X;
                case 1: return Y;
                case 2: return Z;
                default: throw new IndexOutOfRangeException("Coordinate3D index " + index);
            }
        }
        set
        {
            switch (index)
            {
                case 0: X = value; break;
                case 1: Y = value; break;
                case 2: Z = value; break;
                default: throw new IndexOutOfRangeException("Coordinate3D index " + index);
            }
        }
    }

    public double Length() { return Math.Sqrt(X * X + Y * Y + Z * Z); }
    public double LengthSquared() { return X * X + Y * Y + Z * Z; }

    /// <summary>Scales this vector to length 1 in place (a zero vector stays zero).</summary>
    public void Normalize()
    {
        double length = Length();
        if (length > 0.0)
        {
            X /= length;
            Y /= length;
            Z /= length;
        }
    }

    public Coordinate3D Normalized()
    {
        Coordinate3D c = this;
        c.Normalize();
        return c;
    }

    /// <summary>X and Y as a 2D point.</summary>
    public Point2D Xy() { return new Point2D(X, Y); }
    public Point2D ToPoint2D() { return Xy(); }

    public static double Dot(Coordinate3D a, Coordinate3D b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
    public static void Dot(Coordinate3D a, Coordinate3D b, out double result) { result = Dot(a, b); }
    public static void Dot(ref Coordinate3D a, ref Coordinate3D b, out double result) { result = Dot(a, b); }
    public static void DotProduct(Coordinate3D a, Coordinate3D b, out double result) { result = Dot(a, b); }
    public static void DotProduct(ref Coordinate3D a, ref Coordinate3D b, out double result) { result = Dot(a, b); }

    public static Coordinate3D Cross(Coordinate3D a, Coordinate3D b)
    {
        return new Coordinate3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    }

    public static Coordinate3D ComponentMin(Coordinate3D a, Coordinate3D b)
    {
        return new Coordinate3D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
    }

    public static Coordinate3D ComponentMax(Coordinate3D a, Coordinate3D b)
    {
        return new Coordinate3D(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
    }

    /// <summary>Row vector times the rotation matrix.</summary>
    public static Coordinate3D Transform(Coordinate3D v, Rotation3 rotation)
    {
        return new Coordinate3D(
            v.X * rotation.M11 + v.Y * rotation.M21 + v.Z * rotation.M31,
            v.X * rotation.M12 + v.Y * rotation.M22 + v.Z * rotation.M32,
            v.X * rotation.M13 + v.Y * rotation.M23 + v.Z * rotation.M33);
    }

    public static explicit operator Vector3(Coordinate3D c) { return new Vector3((float)c.X, (float)c.Y, (float)c.Z); }
    public static implicit operator Coordinate3D(Vector3 v) { return new Coordinate3D(v.X, v.Y, v.Z); }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
    }

    public bool Equals(Coordinate3D other) { return X == other.X && Y == other.Y && Z == other.Z; }
    public override bool Equals(object obj) { return obj is Coordinate3D other && Equals(other); }
    public override int GetHashCode() { unchecked { return ((X.GetHashCode() * 397) ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode(); } }

    public static Coordinate3D operator +(Coordinate3D a, Coordinate3D b) { return new Coordinate3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
    public static Coordinate3D operator -(Coordinate3D a, Coordinate3D b) { return new Coordinate3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
    public static Coordinate3D operator -(Coordinate3D v) { return new Coordinate3D(-v.X, -v.Y, -v.Z); }
    public static Coordinate3D operator *(Coordinate3D v, double s) { return new Coordinate3D(v.X * s, v.Y * s, v.Z * s); }
    public static Coordinate3D operator *(double s, Coordinate3D v) { return new Coordinate3D(v.X * s, v.Y * s, v.Z * s); }
    public static Coordinate3D operator /(Coordinate3D v, double s) { return new Coordinate3D(v.X / s, v.Y / s, v.Z / s); }
    public static bool operator ==(Coordinate3D a, Coordinate3D b) { return a.Equals(b); }
    public static bool operator !=(Coordinate3D a, Coordinate3D b) { return !a.Equals(b); }
}

/// <summary>A 3x3 rotation matrix of doubles (row-vector convention). DoubleRotation is an alias.</summary>
[Serializable]
public struct Rotation3
{
    public double M11, M12, M13;
    public double M21, M22, M23;
    public double M31, M32, M33;

    public static readonly Rotation3 Identity = new Rotation3 { M11 = 1.0, M22 = 1.0, M33 = 1.0 };

    /// <summary>Rotation about Z by <paramref name="angle"/> radians (counter-clockwise seen from +Z).</summary>
    public static Rotation3 CreateRotationZ(double angle)
    {
        double cos = Math.Cos(angle), sin = Math.Sin(angle);
        return new Rotation3 { M11 = cos, M12 = sin, M21 = -sin, M22 = cos, M33 = 1.0 };
    }

    public static Rotation3 CreateRotationX(double angle)
    {
        double cos = Math.Cos(angle), sin = Math.Sin(angle);
        return new Rotation3 { M11 = 1.0, M22 = cos, M23 = sin, M32 = -sin, M33 = cos };
    }

    public static Rotation3 CreateRotationY(double angle)
    {
        double cos = Math.Cos(angle), sin = Math.Sin(angle);
        return new Rotation3 { M11 = cos, M13 = -sin, M22 = 1.0, M31 = sin, M33 = cos };
    }
}

/// <summary>An axis and an angle in radians (a rotation).</summary>
[Serializable]
public struct AxisAngle
{
    private Coordinate3D axis;
    public double Angle;

    public AxisAngle(Coordinate3D axis, double angle)
    {
        this.axis = axis;
        Angle = angle;
    }

    public Coordinate3D GetAxis() { return axis; }
    public void SetAxis(Coordinate3D value) { axis = value; }
}
