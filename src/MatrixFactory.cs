/*
 * Builds 4x4 transforms, either as bare Matrix4 values from static helpers or wrapped in a
 * MatrixFactory that also carries a Guid id and a TransformKind. Centered rotations and scalings
 * are composed the same way: a translation by -center, then the operation, then a translation by
 * +center, multiplied in that left-to-right order. The Create* factories share one id rule: a null
 * matTransId gets a fresh Guid and a given one is stored as is, so two instances can share an id.
 * Clone keeps kind and matrix but always draws a new id.
 */
using System;

/// <summary>
/// A class that represents a 4x4 transformation matrix.
/// </summary>
internal sealed partial class MatrixFactory
{
    private Guid id;
    private Matrix4 matrix;
    private TransformKind kind;

    /// <summary>
    /// Stored as a byte; CreateAtPosition sets Scale, CreateTranslated sets Translation, and
    /// CreateFromAxisAngle, CreateFromVectors and CreateFromDegrees set Rotation.
    /// </summary>
    public enum TransformKind : byte { Rotation, Scale, Translation }

    public Guid GetId()
    {
        return id;
    }
    public void SetId(Guid value)
    {
        id = value;
    }

    public Matrix4 GetMatrix()
    {
        return matrix;
    }

    public void SetMatrix(Matrix4 value) { matrix = value; }

    public TransformKind GetKind()
    {
        return kind;
    }

    public void SetKind(TransformKind value) { kind = value; }

    /// <summary>
    /// Only the first nonzero of x, y, z is used, so (30, 45, 0) turns about the first axis alone
    /// and ignores the 45. Each angle is scaled by MathUtil.Deg2Rad.
    /// </summary>
    public static Matrix4 RotateAroundAxis(float x, float y, float z, Vector3 center)
    {
        // Although built from +center, toOrigin is the right-hand factor of the product below; the
        // left factor translates by -center.
        Matrix4 toOrigin = Matrix4.CreateTranslation(center);

        Matrix4 rotation = default(Matrix4);
        if (x != 0f)
            rotation = Matrix4.CreateRotationX(x * MathUtil.Deg2Rad);
        else if (y != 0f)
            rotation = Matrix4.CreateRotationY(y * MathUtil.Deg2Rad);
        else if (z != 0f)
            rotation = Matrix4.CreateRotationZ(z * MathUtil.Deg2Rad);

        return Matrix4.CreateTranslation(-1f * center) * rotation * toOrigin;
    }

    public static Matrix4 AlignVectorsRotation(Vector3 source, Vector3 target, Vector3 center)
    {
        Matrix4 toOrigin = Matrix4.CreateTranslation(center);

        // Normalizing makes the cross product's length the sine of the angle between the vectors,
        // which the 1e-05 test below relies on.
        source.NormalizeInPlace();
        target.NormalizeInPlace();

        Vector3 axis = Vector3.Cross(source, target);
        // A near-zero cross product means the vectors are parallel or opposite, so it gives no
        // usable axis.
        if (axis.Length() < 1e-05f)
        {
            // Same direction means nothing to rotate, so Matrix4.None2 is returned directly,
            // without the center translations.
            if (Vector3.Dot(source, target) > 0f)
            {
                return Matrix4.None2;
            }

            // For opposite vectors any axis perpendicular to source serves the half turn, so one
            // is built from source crossed with another direction from
            // ArrayUtil2.RandomDirectionDifferentFrom.
            Vector3 other = ArrayUtil2.RandomDirectionDifferentFrom(source);
            axis = Vector3.Cross(source, other).Normalized();
        }

        // Dividing the dot by the product of the lengths gives the cosine; for source (1, 0, 0)
        // and target (0, 1, 0) the axis is (0, 0, 1) and the argument is 0.
        float angle = MathUtil.ArcCosineClamped(Vector3.Dot(source, target) / (source.Length() * target.Length()));
        // A NaN angle also yields Matrix4.None2 with no center translations.
        if (float.IsNaN(angle))
        {
            return Matrix4.None2;
        }

        Matrix4 rotation = Matrix4.CreateFromAxisAngle(axis, angle);

        return Matrix4.CreateTranslation(-1f * center) * rotation * toOrigin;
    }

    /// <summary>
    /// Unlike RotateAroundAxis, angle goes to CreateFromAxisAngle unchanged, with no degree
    /// conversion.
    /// </summary>
    public static Matrix4 AxisAngleRotation(Vector3 axis, float angle, Vector3 center)
    {
        Matrix4 toOrigin = Matrix4.CreateTranslation(center);
        Matrix4 rotation = Matrix4.CreateFromAxisAngle(axis, angle);

        return Matrix4.CreateTranslation(-1f * center) * rotation * toOrigin;
    }

    public static Matrix4 FromTranslation(float x, float y, float z)
    {
        return Matrix4.CreateTranslation(x, y, z);
    }

    public static Matrix4 ReflectAcrossPlane(Vector3 point, Vector3 normal)
    {
        Matrix4 reflection = Matrix4.IdentityMatrix;

        // distance is the plane offset point · normal; for normal (0, 0, 1) and point (0, 0, 2) it
        // is 2.
        float distance = Vector3.Dot(point, normal);
        float x = normal.X, y = normal.Y, z = normal.Z;

        reflection.SetRow0(new Vector4(1f - 2f * x * x, -2f * y * x, -2f * z * x, 0f));
        reflection.SetRow1(new Vector4(-2f * y * x, 1f - 2f * y * y, -2f * z * y, 0f));
        reflection.SetRow2(new Vector4(-2f * z * x, -2f * y * z, 1f - 2f * z * z, 0f));
        // Row 3 holds 2 times distance times normal; in the example above the block is diag(1, 1,
        // -1) and this row is (0, 0, 4, 1).
        reflection.SetRow3(new Vector4(2f * x * distance, 2f * y * distance, 2f * z * distance, 1f));

        reflection.Invert();

        return reflection;
    }

    public static Matrix4 CenterTransform(float x, float y, float z, Vector3 center)
    {
        Matrix4 toOrigin = Matrix4.CreateTranslation(1f * center);
        Matrix4 scale = Matrix4.CreateScale(x, y, z);

        return Matrix4.CreateTranslation(-1f * center) * scale * toOrigin;
    }

    /// <summary>
    /// Scales by factor along direction only, about center: direction is rotated onto UnitZ, Z is
    /// scaled, and the result is rotated back.
    /// </summary>
    public static Matrix4 PivotTransform(float factor, Vector3 direction, Vector3 center)
    {
        Vector3 cross = Vector3.Cross(direction, Vector3.UnitZ);
        // A direction parallel or opposite to UnitZ skips both alignments, because
        // scaling along a line ignores its sign.
        if (cross.Length() < 1e-06f)
        {
            return CenterTransform(1f, 1f, factor, center);
        }

        // For direction (1, 0, 0) the cross with UnitZ is (0, -1, 0), length 1, so this path runs;
        // both alignments use the same center.
        Matrix4 toAxis = AlignVectorsRotation(direction.Normalized(), Vector3.UnitZ, center);
        Matrix4 scale = CenterTransform(1f, 1f, factor, center);
        Matrix4 fromAxis = AlignVectorsRotation(Vector3.UnitZ, direction.Normalized(), center);

        // toAxis comes first in the product and fromAxis last, matching the left-to-right order of
        // the centered helpers.
        return toAxis * scale * fromAxis;
    }

    /// <summary>
    /// The copy gets a new Guid, so a clone never shares its source's id.
    /// </summary>
    public MatrixFactory Clone()
    {
        MatrixFactory copy = new MatrixFactory();
        copy.SetId(Guid.NewGuid());
        copy.SetKind(GetKind());
        copy.SetMatrix(GetMatrix());
        return copy;
    }

    /// <summary>
    /// Builds a Scale entry holding the same product CenterTransform(x, y, z, center) returns.
    /// </summary>
    public static MatrixFactory CreateAtPosition(float x, float y, float z, Vector3 center, Guid? matTransId)
    {
        MatrixFactory result = new MatrixFactory();

        if (matTransId == null)
            result.SetId(Guid.NewGuid());
        else result.SetId((Guid)matTransId);

        Matrix4 toOrigin = Matrix4.CreateTranslation(1f * center);
        Matrix4 scale = Matrix4.CreateScale(x, y, z);

        result.SetKind(TransformKind.Scale);

        Matrix4 back = Matrix4.CreateTranslation(-1f * center);
        result.SetMatrix(back * scale * toOrigin);

        return result;
    }

    /// <summary>
    /// Translation entries take no center; the matrix is a plain translation by (x, y, z).
    /// </summary>
    public static MatrixFactory CreateTranslated(float x, float y, float z, Guid? matTransId)
    {
        MatrixFactory result = new MatrixFactory();

        if (matTransId == null)
            result.SetId(Guid.NewGuid());
        else result.SetId((Guid)matTransId);

        result.SetMatrix(Matrix4.CreateTranslation(x, y, z));
        result.SetKind(TransformKind.Translation);

        return result;
    }

    public static MatrixFactory CreateFromAxisAngle(Vector3 axis, float angle, Vector3 center, Guid? matTransId)
    {
        MatrixFactory result = new MatrixFactory();

        if (matTransId == null)
            result.SetId(Guid.NewGuid());
        else result.SetId((Guid)matTransId);

        result.SetKind(TransformKind.Rotation);

        Matrix4 toOrigin = Matrix4.CreateTranslation(center);
        Matrix4 rotation = Matrix4.CreateFromAxisAngle(axis, angle);
        Matrix4 back = Matrix4.CreateTranslation(-1f * center);

        result.SetMatrix(back * rotation * toOrigin);

        return result;
    }

    /// <summary>
    /// Unlike AlignVectorsRotation, this keeps the center translations even when the rotation is
    /// Matrix4.None2.
    /// </summary>
    public static MatrixFactory CreateFromVectors(Vector3 source, Vector3 target, Vector3 center, Guid? matTransId)
    {
        MatrixFactory result = new MatrixFactory();

        if (matTransId == null)
            result.SetId(Guid.NewGuid());
        else result.SetId((Guid)matTransId);

        result.SetKind(TransformKind.Rotation);

        Matrix4 toOrigin = Matrix4.CreateTranslation(center);
        Matrix4 rotation;

        // Inputs whose unit directions lie within 1e-05 of each other get Matrix4.None2 as the
        // rotation.
        if ((source.Normalized() - target.Normalized()).Length() < 1e-05f)
        {
            rotation = Matrix4.None2;
        }
        else
        {
            Vector3 axis = Vector3.Cross(source.Normalized(), target.Normalized());
            // Only an exactly zero cross product switches the axis to UnitX crossed with the raw
            // source.
            if (axis.Length() == 0f)
            {
                axis = Vector3.Cross(Vector3.UnitX, source);
            }

            // Source and target are unnormalized here, so dividing by their lengths gives the
            // cosine; (2, 0, 0) and (0, 3, 0) give 0 over 6, that is 0.
            float angle = MathUtil.ArcCosineClamped(Vector3.Dot(source, target) / (source.Length() * target.Length()));
            if (float.IsNaN(angle))
                rotation = Matrix4.None2;
            else
                rotation = Matrix4.CreateFromAxisAngle(axis, angle);
        }

        Matrix4 back = Matrix4.CreateTranslation(-1f * center);
        result.SetMatrix(back * rotation * toOrigin);

        return result;
    }

    /// <summary>
    /// Same first-nonzero rule as RotateAroundAxis, so (30, 45, 0) rotates about X by 30 degrees
    /// only.
    /// </summary>
    public static MatrixFactory CreateFromDegrees(float x, float y, float z, Vector3 center, Guid? matTransId)
    {
        MatrixFactory result = new MatrixFactory();

        if (matTransId == null)
            result.SetId(Guid.NewGuid());
        else result.SetId((Guid)matTransId);

        result.SetKind(TransformKind.Rotation);

        Matrix4 toOrigin = Matrix4.CreateTranslation(center);

        Matrix4 rotation = default(Matrix4);
        // Degrees are converted with a literal pi over 180, so x = 90 becomes about 1.5707964.
        if (x != 0f)
            rotation = Matrix4.CreateRotationX(x * 3.1415927f / 180f);
        else if (y != 0f)
            rotation = Matrix4.CreateRotationY(y * 3.1415927f / 180f);
        else if (z != 0f)
            rotation = Matrix4.CreateRotationZ(z * 3.1415927f / 180f);

        Matrix4 back = Matrix4.CreateTranslation(-1f * center);
        result.SetMatrix(back * rotation * toOrigin);

        return result;
    }
}
