/*
 * Integer two-component vector for grid steps, with component-wise arithmetic, dot and cross
 * products, value equality with matching hashing, and a table that turns each of the eight unit
 * neighbour directions to the next. Every operator works on by-value copies of its operands, so
 * the caller's variables are left unchanged.
 */
using OpenTK;
using System;

internal struct GridPoint3
{
    public int X;

    public int Y;

    public GridPoint3(int x, int y)
    {
        this.X = x;
        this.Y = y;
    }

    /// <summary>
    /// These four constants are filled in member by member in the static constructor below, where
    /// assigning static readonly fields is allowed.
    /// </summary>
    public static readonly GridPoint3 Right;

    public static readonly GridPoint3 Up;

    public static readonly GridPoint3 Zero;

    public static readonly GridPoint3 One;

    /// <summary>
    /// Captured once at type initialization from the current culture, so a later culture change
    /// does not alter the separator passed to ToString.
    /// </summary>
    private static string listSeparator;

    static GridPoint3()
    {
        GridPoint3.Right.X = 1;
        GridPoint3.Right.Y = 0;
        GridPoint3.Up.X = 0;
        GridPoint3.Up.Y = 1;
        GridPoint3.Zero.X = 0;
        GridPoint3.Zero.Y = 0;
        GridPoint3.One.X = 1;
        GridPoint3.One.Y = 1;
        GridPoint3.listSeparator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
    }

    public float Magnitude()
    {
        // The squared sum is computed in int before widening to double, so large components
        // overflow before the root is taken; for example, both at 32768 give 2^31.
        return (float)System.Math.Sqrt((double)(this.X * this.X + this.Y * this.Y));
    }

    public float SqrMagnitude()
    {
        return (float)(this.X * this.X + this.Y * this.Y);
    }

    public static int Dot(GridPoint3 left, GridPoint3 right)
    {
        return left.X * right.X + left.Y * right.Y;
    }

    public DoublePoint ToDoublePoint()
    {
        return new DoublePoint((double)this.X, (double)this.Y);
    }

    public int SumComponents()
    {
        return this.X + this.Y;
    }

    /// <summary>
    /// Z part of the 3D cross product: positive when right turns counterclockwise from left, e.g.
    /// Cross(Right, Up) = 1·1 − 0·0 = 1, and 0 for parallel vectors.
    /// </summary>
    public static int Cross(GridPoint3 left, GridPoint3 right)
    {
        return left.X * right.Y - left.Y * right.X;
    }

    public static GridPoint3 operator +(GridPoint3 left, GridPoint3 right)
    {
        left.X += right.X;
        left.Y += right.Y;
        return left;
    }

    public static GridPoint3 operator -(GridPoint3 left, GridPoint3 right)
    {
        left.X -= right.X;
        left.Y -= right.Y;
        return left;
    }

    public static GridPoint3 operator -(GridPoint3 point)
    {
        point.X = -point.X;
        point.Y = -point.Y;
        return point;
    }

    public static GridPoint3 operator *(GridPoint3 point, int factor)
    {
        point.X *= factor;
        point.Y *= factor;
        return point;
    }

    public static GridPoint3 operator *(int factor, GridPoint3 point)
    {
        point.X *= factor;
        point.Y *= factor;
        return point;
    }

    /// <summary>
    /// Integer division truncates toward zero per component, so (-3, 5) / 2 gives (-1, 2); a
    /// divisor of 0 throws DivideByZeroException.
    /// </summary>
    public static GridPoint3 operator /(GridPoint3 point, int divisor)
    {
        point.X /= divisor;
        point.Y /= divisor;
        return point;
    }

    public static bool operator ==(GridPoint3 left, GridPoint3 right)
    {
        return left.IsEqualTo(right);
    }

    public static bool operator !=(GridPoint3 left, GridPoint3 right)
    {
        return !left.IsEqualTo(right);
    }

    public override bool Equals(object obj)
    {
        if (obj is GridPoint3)
        {
            return this.IsEqualTo((GridPoint3)obj);
        }
        return false;
    }

    public bool IsEqualTo(GridPoint3 other)
    {
        if (this.X == other.X)
        {
            return this.Y == other.Y;
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Multiplication binds tighter than XOR, so this is (X·397) ^ Y; (1,0) hashes to 397 and
        // (0,1) to 1.
        return this.X.GetHashCode() * 397 ^ this.Y.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format(EncodedStringTable.LookupString(-2032477379), this.X, this.Y, GridPoint3.listSeparator);
    }

    /// <summary>
    /// Steps a unit direction one eighth-turn clockwise with Y pointing up:
    /// (0,1)→(1,1)→(1,0)→(1,-1)→(0,-1)→(-1,-1)→(-1,0)→(-1,1)→(0,1).
    /// </summary>
    public GridPoint3 Rotate45()
    {
        if (this.X == 1 && this.Y == 0)
        {
            return new GridPoint3(1, -1);
        }
        if (this.X == 1 && this.Y == 1)
        {
            return new GridPoint3(1, 0);
        }
        if (this.X == 0 && this.Y == 1)
        {
            return new GridPoint3(1, 1);
        }
        if (this.X == -1 && this.Y == 1)
        {
            return new GridPoint3(0, 1);
        }
        if (this.X == -1 && this.Y == 0)
        {
            return new GridPoint3(-1, 1);
        }
        if (this.X == -1 && this.Y == -1)
        {
            return new GridPoint3(-1, 0);
        }
        if (this.X == 0 && this.Y == -1)
        {
            return new GridPoint3(-1, -1);
        }

        if (this.X == 1 && this.Y == -1)
        {
            return new GridPoint3(0, -1);
        }

        // Any other input, including Zero and non-unit vectors such as (2,0), falls through to
        // Zero.
        return GridPoint3.Zero;
    }
}
