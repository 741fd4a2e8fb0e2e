using System.Collections.Generic;

/// <summary>
/// Root of the scene objects: every object has a name and meshes, can be moved, and can copy its
/// state (CopyState); subclasses override CopyState to deep-copy what a memberwise copy would share.
/// </summary>
public abstract class ObjectCopy
{
    /// <summary>
    /// Name of the object.
    /// </summary>
    public abstract string Label { get; set; }

    /// <summary>
    /// Meshes of the object.
    /// </summary>
    public abstract List<MeshModel> GetAllMeshes();

    public abstract void Translate(float x, float y, float z);

    protected virtual ObjectCopy CopyState()
    {
        return (ObjectCopy)MemberwiseClone();
    }
}
