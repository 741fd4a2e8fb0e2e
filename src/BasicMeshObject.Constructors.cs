using FCore.objects;

/// <summary>
/// Constructors of the plain mesh attachment: the empty one for reading from a file, and one that
/// attaches a mesh to a part under a name with default attachment settings.
/// </summary>
internal sealed partial class BasicMeshObject
{
    public BasicMeshObject()
    {
    }

    public BasicMeshObject(ObjectGroup owner, MeshModel mesh, string name)
        : base(owner, new FAttachedObjectSettings(), name)
    {
        if (mesh != null)
        {
            GetMeshes().Add(mesh);
        }
    }
}

/// <summary>
/// Constructors of the coloured mesh attachment: the empty one for reading from a file, and one
/// that attaches a mesh to a part under a name with the given settings.
/// </summary>
internal sealed partial class BasicMeshHoleSupport
{
    public BasicMeshHoleSupport()
    {
    }

    public BasicMeshHoleSupport(ObjectGroup owner, MeshModel mesh, string name, FAttachedObjectSettings settings)
        : base(owner, settings, name)
    {
        if (mesh != null)
        {
            GetMeshes().Add(mesh);
        }
    }
}
