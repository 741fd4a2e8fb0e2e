using System.Collections.Generic;

/// <summary>
/// Frees the GPU buffers of meshes that leave the scene; a released mesh uploads again when it is
/// drawn next.
/// </summary>
public static class MeshCache
{
    public static void Release(Mesh mesh)
    {
        if (mesh == null)
            return;
        mesh.Suspend();
        mesh.Finish();
    }

    public static void ReleaseAll(IEnumerable<Mesh> meshes)
    {
        if (meshes == null)
            return;
        foreach (Mesh mesh in meshes)
            Release(mesh);
    }
}
