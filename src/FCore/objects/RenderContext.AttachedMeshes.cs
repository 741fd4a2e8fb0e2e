using System.Collections.Generic;

namespace FCore.objects
{
    /// <summary>The ids a timeline builder reads from an entity provider, and the attached meshes the rasterizer draws.</summary>
    public partial class RenderContext
    {
        System.Guid IEntityProvider.GetObjectId() => Id;

        System.Guid IEntityProvider.GetPrintProfileId() => PrintProfileId;

        /// <summary>
        /// Meshes of the objects attached to the part (the FileItem children, such as drainage
        /// plugs), which the merged and support mesh lists leave out.
        /// </summary>
        public List<Mesh> GetAttachedMeshes()
        {
            List<Mesh> meshes = new List<Mesh>();
            foreach (ChildItem child in GetChildren())
            {
                if (child is FileItem)
                {
                    meshes.AddRange(child.GetMeshes());
                }
            }
            return meshes;
        }
    }
}
