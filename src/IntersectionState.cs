using System;

/// <summary>
/// Result of intersecting two integer segments A (first) and B (second): whether and where they
/// meet, which end points touch, and the raw parameters of the crossing.
/// </summary>
internal struct IntersectionState
{
    public bool Intersects;
    public bool IsCrossing;
    public bool IsCollinear;
    public bool IsOverlapping;
    public bool SameDirection;
    public bool AtEndpoint;
    public bool FirstStartTouches;
    public bool FirstEndTouches;
    public bool SecondStartTouches;
    public bool SecondEndTouches;
    public HitKind Kind;
    /// <summary>The meeting point (one of them when the segments overlap).</summary>
    public LongVector Point;
    /// <summary>Crossing parameter along A is NumeratorFirst / Denominator, along B NumeratorSecond / Denominator.</summary>
    public long NumeratorFirst;
    public long NumeratorSecond;
    public long Denominator;

    /// <summary>Collinear segments (parallel on one line).</summary>
    public bool IsParallel { get { return IsCollinear; } }
    /// <summary>Collinear segments running in opposite directions.</summary>
    public bool IsOppositeDirection { get { return IsCollinear && !SameDirection; } }
    public bool TouchesStartA { get { return FirstStartTouches; } }
    public bool TouchesEndA { get { return FirstEndTouches; } }
    public bool TouchesStartB { get { return SecondStartTouches; } }
    public bool TouchesEndB { get { return SecondEndTouches; } }

    /// <summary>The segments meet at an end point of each (vertex on vertex).</summary>
    public bool IsVertexTouch()
    {
        return Intersects && (FirstStartTouches || FirstEndTouches) && (SecondStartTouches || SecondEndTouches);
    }

    /// <summary>An end point of one segment lies inside the other (vertex on edge).</summary>
    public bool IsEdgeTouch()
    {
        bool first = FirstStartTouches || FirstEndTouches;
        bool second = SecondStartTouches || SecondEndTouches;
        return Intersects && (first != second);
    }

    /// <summary>Clears every flag and value.</summary>
    public void Reset()
    {
        this = default;
    }
}

/// <summary>A closed interval [Min, Max] of floats (projection of a shape on an axis).</summary>
public struct FloatRange
{
    /// <summary>Lower end.</summary>
    public float Min;
    /// <summary>Upper end.</summary>
    public float Max;

    public FloatRange(float min, float max)
    {
        Min = min;
        Max = max;
    }

    /// <summary>True when the two intervals share at least one value.</summary>
    public bool Overlaps(FloatRange other) { return Min <= other.Max && other.Min <= Max; }
}

/// <summary>A 3D point of ints (pixel coordinates plus depth in the software rasterizer).</summary>
public struct IntVector3 : IEquatable<IntVector3>
{
    public int X;
    public int Y;
    public int Z;

    public IntVector3(int x, int y, int z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>The components of <paramref name="v"/> truncated toward zero.</summary>
    public IntVector3(Vector3 v)
    {
        X = (int)v.X;
        Y = (int)v.Y;
        Z = (int)v.Z;
    }

    public bool Equals(IntVector3 other) { return X == other.X && Y == other.Y && Z == other.Z; }
    public override bool Equals(object obj) { return obj is IntVector3 other && Equals(other); }
    public override int GetHashCode() { unchecked { return (X * 397 ^ Y) * 397 ^ Z; } }
    public static IntVector3 operator +(IntVector3 a, IntVector3 b) { return new IntVector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
    public static IntVector3 operator -(IntVector3 a, IntVector3 b) { return new IntVector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
    public static bool operator ==(IntVector3 a, IntVector3 b) { return a.Equals(b); }
    public static bool operator !=(IntVector3 a, IntVector3 b) { return !a.Equals(b); }
    public override string ToString() { return "(" + X + ", " + Y + ", " + Z + ")"; }
}
