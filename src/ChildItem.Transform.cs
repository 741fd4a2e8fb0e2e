/// <summary>
/// Names the support items (base plates, sprues, volumes) use for members of <see cref="ChildItem"/>.
/// </summary>
public partial class ChildItem
{
    /// <summary>A copy of the item with its own settings copy (Copy).</summary>
    public ChildItem CreateCopy() => Copy();

    /// <summary>Stores the item's settings (SetSettings).</summary>
    public void StoreSettings(FAttachedObjectSettings settings) => SetSettings(settings);

    /// <summary>Applies one matrix to every mesh of the item (a mirrored copy of a support).</summary>
    public virtual void ApplyLocalForce(Matrix4 blockModel)
    {
        foreach (Mesh supportGeometry in GetChildren())
        {
            supportGeometry.ApplyMatrix(blockModel);
            // A mirroring matrix reverses triangle orientation, so the winding is flipped back to
            // keep faces pointing outward.
            if (GeometryExtensions.IsMirrored(blockModel))
            {
                supportGeometry.FlipWinding();
            }
        }
    }
}
