namespace FCore.objects
{
    public partial class RenderContext
    {
        /// <summary>Whether changes of this model are passed on to its linked copies.</summary>
        private bool buffered;

        public void SetBuffered(bool value) => buffered = value;

        public bool GetBuffered() => buffered;

        /// <summary>Whether the model is drawn.</summary>
        public bool IsVisible => Visible;

        /// <summary>
        /// The edge of the neighbour across edge <paramref name="slot"/> of the face that faces
        /// back to the face; -1 when there is no neighbour there.
        /// </summary>
        private static int NeighborEdge(Mesh mesh, int face, int slot)
        {
            Triangle2[] faces = mesh.GetFaces();
            int neighbor = faces[face].NeighborIndices[slot];
            if (neighbor < 0 || neighbor >= faces.Length)
                return -1;
            return faces[neighbor].FindNeighborSlot(face);
        }
    }
}
