using System.Collections.Generic;

namespace FCore.objects
{
    public partial class ObjectGroup
    {
        /// <summary>Whether changes of this part are passed on to its linked copies.</summary>
        private bool applyLinkedCopyChanges;

        public void SetApplyLinkedCopyChanges(bool value) => applyLinkedCopyChanges = value;

        public bool GetApplyLinkedCopyChanges() => applyLinkedCopyChanges;

        /// <summary>A group holding one mesh that is already a MeshModel (the STLC reader's).</summary>
        public ObjectGroup(string name, MeshModel mesh)
            : base(name)
        {
            SetChildren(new List<AttachedObjectGroup>());
            SetShowObjectNames(SceneState.GetSettings().DisplayObjectNames);
            SetAlignment(DisplayLayer.Default);
            GetMeshes().Add(mesh);
        }

        /// <summary>
        /// The group's own mesh for a mesh an importer built: same colour, the same triangle array
        /// (by reference, so normals the importer still writes reach the group) and the vertices,
        /// if the mesh has any yet. Importers usually hand over triangles only; the corner
        /// positions follow through BeginUpdate and ApplyPoints.
        /// </summary>
        private static MeshModel ToMeshModel(Mesh mesh)
        {
            MeshModel model = new MeshModel(mesh.GetColor());
            if (mesh.GetTriangles() != null)
            {
                model.SetTriangles(mesh.GetTriangles());
            }
            Vector3[] vertices = mesh.GetVertices();
            if (vertices != null && vertices.Length > 0)
            {
                Vector33[] converted = new Vector33[vertices.Length];
                for (int i = 0; i < vertices.Length; i++)
                {
                    converted[i] = new Vector33(vertices[i].X, vertices[i].Y, vertices[i].Z);
                }
                model.SetVertices(converted);
                model.RecalcBounds();
            }
            return model;
        }
    }
}
