using System;

/// <summary>MatrixFactory under the names its callers use, each forwarding to the builder that does the same.</summary>
internal sealed partial class MatrixFactory
{
    public static Matrix4 RotationFromTo(Vector3 source, Vector3 target, Vector3 center) => AlignVectorsRotation(source, target, center);

    public static Matrix4 CreateRotation(float x, float y, float z, Vector3 center) => RotateAroundAxis(x, y, z, center);

    public static Matrix4 CreateScale(float x, float y, float z, Vector3 center) => CenterTransform(x, y, z, center);

    /// <summary>The mirror across the plane through origin with the (unit) normal; the caller flips the mirrored part's winding (FlipWinding).</summary>
    public static Matrix4 MirrorMatrix(Vector3 origin, Vector3 normal) => ReflectAcrossPlane(origin, normal);

    public static MatrixFactory RotateBetween(Vector3 source, Vector3 target, Vector3 center, Guid? matTransId) => CreateFromVectors(source, target, center, matTransId);

    public static MatrixFactory Scale(float x, float y, float z, Vector3 center, Guid? matTransId) => CreateAtPosition(x, y, z, center, matTransId);

    public static MatrixFactory Translate(float x, float y, float z, Guid? matTransId) => CreateTranslated(x, y, z, matTransId);

    public Matrix4 ToMatrix() => GetMatrix();
}
