using System;
/// <summary>
/// A rotation held as a unit quaternion (x, y, z, w): the quaternion of the "Matrix4" code family
/// (FromAxisAngle/FromAxisAngle build it, Matrix4.CreateFromQuaternion and Matrix4.GetRotation convert).
/// </summary>
[Serializable]
public struct RotationMatrix : IEquatable<RotationMatrix>
{
    public float X;
    public float Y;
    public float Z;
    public float W;

    public RotationMatrix(float x, float y, float z, float w)
    {
        X = x;
        Y = y;
        Z = z;
        W = w;
    }

    public static readonly RotationMatrix Identity = new RotationMatrix(0f, 0f, 0f, 1f);

    public float GetX() { return X; }
    public float GetY() { return Y; }
    public float GetZ() { return Z; }
    public float GetW() { return W; }

    /// <summary>Rotation by <paramref name="angle"/> radians about <paramref name="axis"/>; a zero axis gives Identity.</summary>
    public static RotationMatrix FromAxisAngle(Vector3 axis, float angle)
    {
        if (axis.LengthSquared() == 0f)
        {
            return Identity;
        }
        Vector3 unit = axis.Normalized();
        float half = angle * 0.5f;
        float sin = (float)Math.Sin(half);
        return new RotationMatrix(unit.X * sin, unit.Y * sin, unit.Z * sin, (float)Math.Cos(half));
    }

    /// <summary>Euler angles in radians: X = roll (about X), Y = pitch (about Y), Z = yaw (about Z).</summary>
    public Vector3 ToEuler()
    {
        Vector3 result;
        result.Z = (float)Math.Atan2(2.0 * (W * Z + X * Y), 1.0 - 2.0 * (Y * Y + Z * Z));
        double sinPitch = 2.0 * (W * Y - Z * X);
        result.Y = (float)Math.Asin(Math.Max(-1.0, Math.Min(1.0, sinPitch)));
        result.X = (float)Math.Atan2(2.0 * (W * X + Y * Z), 1.0 - 2.0 * (X * X + Y * Y));
        return result;
    }

    /// <summary>Rotates a vector: v' = v + 2w(q x v) + 2 q x (q x v).</summary>
    public Vector3 Rotate(Vector3 v)
    {
        Vector3 u = new Vector3(X, Y, Z);
        Vector3 t = 2f * Vector3.Cross(u, v);
        return v + W * t + Vector3.Cross(u, t);
    }

    public bool Equals(RotationMatrix other) { return X == other.X && Y == other.Y && Z == other.Z && W == other.W; }
    public override bool Equals(object obj) { return obj is RotationMatrix other && Equals(other); }
    public override int GetHashCode() { return new Vector4(X, Y, Z, W).GetHashCode(); }
}
