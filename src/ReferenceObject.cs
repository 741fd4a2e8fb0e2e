using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// A model shown for reference only (e.g. an imported fixture): it is drawn but cannot be picked
/// and selected like a part.
/// </summary>
public class ReferenceObject : RenderContext
{
    public ReferenceObject(string name)
        : base(name)
    {
    }

    public ReferenceObject(string name, List<FaceMesh> meshes)
        : base(name, meshes)
    {
    }
}
