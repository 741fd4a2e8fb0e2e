using System;
using System.Collections.Generic;
using System.Diagnostics;
using FCore.objects;

/// <summary>
/// Pre-slice step for the print profile's shrinkage compensation: scales each part by the X, Y
/// and Z factors before slicing and scales it back afterwards. The part is scaled about its
/// footprint centre at Z 0, so it stays in place on the platform. A zero factor, or a disabled
/// step, leaves the parts untouched.
/// </summary>
internal sealed class ShrinkageScaleStep : TimedStep
{
    private readonly float scaleX;
    private readonly float scaleY;
    private readonly float scaleZ;
    private readonly bool enabled;
    private readonly Dictionary<Guid, Vector3> pivots = new Dictionary<Guid, Vector3>();

    public ShrinkageScaleStep(float scaleX, float scaleY, float scaleZ, bool enabled)
        : base(nameof(ShrinkageScaleStep))
    {
        this.scaleX = scaleX;
        this.scaleY = scaleY;
        this.scaleZ = scaleZ;
        this.enabled = enabled;
    }

    private bool IsActive() => enabled && scaleX * scaleY * scaleZ != 0f;

    public override void ApplyTo(ObjectGroup group)
    {
        if (!IsActive())
            return;
        Stopwatch timer = StartTimer();
        BoundingBox2 bounds = group.GetPrimaryBounds();
        Vector3 center = bounds != null ? bounds.GetCenter() : Vector3.Zero;
        Vector3 pivot = new Vector3(center.X, center.Y, 0f);
        pivots[group.Id] = pivot;
        group.ScaleBy(scaleX, scaleY, scaleZ, pivot);
        timer?.Stop();
    }

    /// <summary>Undoes ApplyTo with the reciprocal factors about the same pivot; groups never scaled are skipped.</summary>
    public override void RevertFrom(ObjectGroup group)
    {
        if (!IsActive() || !pivots.TryGetValue(group.Id, out Vector3 pivot))
            return;
        Stopwatch timer = StartTimer();
        group.ScaleBy(1f / scaleX, 1f / scaleY, 1f / scaleZ, pivot);
        pivots.Remove(group.Id);
        timer?.Stop();
    }
}
