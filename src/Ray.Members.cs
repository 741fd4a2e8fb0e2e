using System.Diagnostics.CodeAnalysis;

/// <summary>
/// The names other parts of the program use for the parts of a <see cref="Ray"/>. The vector
/// names return the fields by reference.
/// </summary>
public partial struct Ray
{
    [UnscopedRef] public ref Vector3 Origin => ref origin;
    [UnscopedRef] public ref Vector3 Start => ref origin;
    /// <summary>Unit direction.</summary>
    [UnscopedRef] public ref Vector3 Direction => ref direction;
    [UnscopedRef] public ref Vector3 abbi => ref direction;
    /// <summary>Per-axis reciprocals of the direction.</summary>
    [UnscopedRef] public ref Vector3 InverseDirection => ref inverseScale;

    public Vector3 PointAt(float distance) => StepFrom(distance);
    public Vector3 GetPoint(float distance) => StepFrom(distance);

    /// <summary>The point of the ray (never behind its origin) nearest to <paramref name="point"/>.</summary>
    public Vector3 ClosestPoint(Vector3 point)
    {
        float along = (point.X - origin.X) * direction.X + (point.Y - origin.Y) * direction.Y + (point.Z - origin.Z) * direction.Z;
        if (along < 0f)
            along = 0f;
        return StepFrom(along);
    }
}
