using System;
using System.Globalization;

/// <summary>
/// The program's own 2D vector of doubles (used for exact 2D geometry: contours, arcs, gaps).
/// DoublePoint is an alias of it (same members, same use).
/// </summary>
[Serializable]
public struct Point2D : IEquatable<Point2D>
{
    public double X;
    public double Y;

    public Point2D(double x, double y)
    {
        X = x;
        Y = y;
    }

    /// <summary>Both components set to <paramref name="value"/>.</summary>
    public Point2D(double value)
    {
        X = value;
        Y = value;
    }

    public static readonly Point2D Zero = new Point2D(0.0, 0.0);
    public static readonly Point2D Zero2 = Zero;
    public static readonly Point2D One = new Point2D(1.0, 1.0);
    public static readonly Point2D UnitX = new Point2D(1.0, 0.0);
    public static readonly Point2D UnitY = new Point2D(0.0, 1.0);

    /// <summary>Component by index: 0 = X, 1 = Y.</summary>
    public double this[int index]
    {
        get
        {
            if (index == 0) return X;
            if (index == 1) return Y;
            throw new IndexOutOfRangeException("Point2D index " + index);
        }
        set
        {
            if (index == 0) X = value;
            else if (index == 1) Y = value;
            else throw new IndexOutOfRangeException("Point2D index " + index);
        }
    }

    public double Length() { return Math.Sqrt(X * X + Y * Y); }
    public double LengthSquared() { return X * X + Y * Y; }

    /// <summary>Copy scaled to length 1; a zero vector stays zero.</summary>
    public Point2D Normalized()
    {
        Point2D p = this;
        p.Normalize();
        return p;
    }

    /// <summary>Scales this vector to length 1 in place (a zero vector stays zero).</summary>
    public void Normalize()
    {
        double length = Length();
        if (length > 0.0)
        {
            X /= length;
            Y /= length;
        }
    }

    public static double Dot(Point2D a, Point2D b) { return a.X * b.X + a.Y * b.Y; }
    public static Point2D Min(Point2D a, Point2D b) { return new Point2D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y)); }
    public static Point2D Max(Point2D a, Point2D b) { return new Point2D(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y)); }
    public static Point2D Minimize(Point2D a, Point2D b) { return Min(a, b); }
    public static Point2D Maximize(Point2D a, Point2D b) { return Max(a, b); }

    public static explicit operator Vector2(Point2D p) { return new Vector2((float)p.X, (float)p.Y); }
    public static implicit operator Point2D(Vector2 v) { return new Point2D(v.X, v.Y); }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", X, Y);
    }

    public bool Equals(Point2D other) { return X == other.X && Y == other.Y; }
    public override bool Equals(object obj) { return obj is Point2D other && Equals(other); }
    public override int GetHashCode() { unchecked { return (X.GetHashCode() * 397) ^ Y.GetHashCode(); } }

    public static Point2D operator +(Point2D a, Point2D b) { return new Point2D(a.X + b.X, a.Y + b.Y); }
    public static Point2D operator -(Point2D a, Point2D b) { return new Point2D(a.X - b.X, a.Y - b.Y); }
    public static Point2D operator -(Point2D p) { return new Point2D(-p.X, -p.Y); }
    public static Point2D operator *(Point2D p, double s) { return new Point2D(p.X * s, p.Y * s); }
    public static Point2D operator *(double s, Point2D p) { return new Point2D(p.X * s, p.Y * s); }
    public static Point2D operator /(Point2D p, double s) { return new Point2D(p.X / s, p.Y / s); }
    public static bool operator ==(Point2D a, Point2D b) { return a.Equals(b); }
    public static bool operator !=(Point2D a, Point2D b) { return !a.Equals(b); }
}
