using System;

/// <summary>
/// Absolute tolerance used per axis by Equals, the same size whatever the magnitude of the
/// coordinates.
/// </summary>
internal struct Point3Key : IEquatable<Point3Key> {
    public float X;
    public float Y;
    public float Z;

    public static readonly float EPSILON = 0.00001f;

    public Point3Key(float x, float y, float z) {
        X = x;
        Y = y;
        Z = z;
    }

    public Point3Key(Vector3 p) {
        X = p.X;
        Y = p.Y;
        Z = p.Z;
    }

    public override int GetHashCode() {
        // Equals matches points within EPSILON of each other, so no per-coordinate hash can stay
        // consistent with it; every key shares one hash code and Equals decides.
        return 391;
    }

    /// <summary>
    /// Two points count as equal when every axis differs by less than EPSILON. For example, 1.0 and
    /// 1.000005 match, but 1.0 and 1.00002 do not.
    /// </summary>
    public bool Equals(Point3Key other) {
        var dx = (other.X > X) ? other.X - X : X - other.X;
        var dy = (other.Y > Y) ? other.Y - Y : Y - other.Y;
        var dz = (other.Z > Z) ? other.Z - Z : Z - other.Z;

        return (dx < EPSILON && dy < EPSILON && dz < EPSILON);
    }

    public override string ToString() {
        return "X: " + X + "| Y: " + Y + "| Z: " + Z;
    }
}
