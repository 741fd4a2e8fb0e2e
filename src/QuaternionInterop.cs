using System;
/// <summary>
/// The members of the math types that take or return the program's <see cref="Quaternion"/>.
/// They sit apart so the vector and matrix types compile on their own while Quaternion is
/// being sorted out (it is defined twice, Quaternion.cs and Quaternion.2.cs).
/// </summary>
public partial struct Vector3
{
    /// <summary>Rotates a vector by a unit quaternion.</summary>
    public static Vector3 Transform(Vector3 v, Quaternion q)
    {
        // v' = v + 2w(q x v) + 2 q x (q x v)
        Vector3 u = new Vector3((float)q.GetX(), (float)q.GetY(), (float)q.GetZ());
        Vector3 t = 2f * Cross(u, v);
        return v + (float)q.GetW() * t + Cross(u, t);
    }
}

public partial struct Vector2
{
    /// <summary>Rotates the vector (as the point (x, y, 0)) by a unit quaternion and drops Z.</summary>
    public static Vector2 Transform(Vector2 v, Quaternion q)
    {
        Vector3 r = Vector3.Transform(new Vector3(v.X, v.Y, 0f), q);
        return new Vector2(r.X, r.Y);
    }
}

public partial struct Matrix4
{
    /// <summary>The rotation part as a quaternion (rows scaled to unit length first when
    /// <paramref name="rowNormalise"/>).</summary>
    public Quaternion ExtractRotation(bool rowNormalise)
    {
        RotationMatrix r = GetRotation(rowNormalise);
        return new Quaternion(r.X, r.Y, r.Z, r.W);
    }

    public static Matrix4 CreateFromQuaternion(Quaternion q)
    {
        return FromQuaternion((float)q.GetX(), (float)q.GetY(), (float)q.GetZ(), (float)q.GetW());
    }

}
