using System.Collections.Generic;

/// <summary>
/// What ObjectGroup.ComputeLayout changed on a mesh, so ApplyLayout can undo it: the original
/// positions of the vertices it moved and the Z shift it applied to the whole mesh.
/// </summary>
public sealed class SupportItem
{
    public List<IndexedVertex> MovedVertices = new List<IndexedVertex>();

    public float ZOffset;
}
