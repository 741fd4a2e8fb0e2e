public partial class ChildItem
{
    /// <summary>
    /// Bounds of all the item's meshes under the given transform (each mesh's own transform when
    /// null). An item without meshes gives null.
    /// </summary>
    public BoundingBox ComputeBounds(Matrix4? transform)
    {
        BoundingBox bounds = null;
        foreach (Mesh mesh in GetChildren())
        {
            BoundingBox meshBounds = mesh.ComputeBounds(transform);
            if (bounds == null)
            {
                bounds = meshBounds.Clone();
            }
            else
            {
                bounds.Encapsulate(meshBounds);
            }
        }
        return bounds;
    }
}
