using System;

/// <summary>The constructors of a mesh row in a part's tree entry.</summary>
internal sealed partial class ParentTreeNode
{
    public ParentTreeNode()
    {
    }

    /// <summary>
    /// The row of <paramref name="mesh"/> of the part with id <paramref name="parentObjectId"/>; the
    /// row's object id is the mesh's, so the part entry finds the row again when it refreshes.
    /// </summary>
    public ParentTreeNode(Mesh mesh, Guid parentObjectId)
    {
        FParentObjectId = parentObjectId;
        FObjectId = mesh.GetId();
        BuildName(mesh);
    }
}
