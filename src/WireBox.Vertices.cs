internal sealed partial class WireBox
{
    /// <summary>
    /// Fills the mesh with the eight corners of the box from min to max (bottom face 0-3, top face
    /// 4-7, counter-clockwise from min) and the twelve triangles of CubeTriangles, each with its face
    /// normal.
    /// </summary>
    private void BuildVertices(Vector3 min, Vector3 max)
    {
        Vector3[] corners = new Vector3[]
        {
            new Vector3(min.X, min.Y, min.Z),
            new Vector3(max.X, min.Y, min.Z),
            new Vector3(max.X, max.Y, min.Z),
            new Vector3(min.X, max.Y, min.Z),
            new Vector3(min.X, min.Y, max.Z),
            new Vector3(max.X, min.Y, max.Z),
            new Vector3(max.X, max.Y, max.Z),
            new Vector3(min.X, max.Y, max.Z),
        };
        Triangle2[] triangles = new Triangle2[CubeTriangles.Length];
        for (int i = 0; i < CubeTriangles.Length; i++)
        {
            IntVector3 face = CubeTriangles[i];
            Vector3 normal = Vector3.Cross(corners[face.Y] - corners[face.X], corners[face.Z] - corners[face.X]).Normalized();
            triangles[i] = new Triangle2(face.X, face.Y, face.Z, normal);
        }
        SetVertices(corners);
        SetTriangles(triangles);
    }

    private void SetBoundingBox(BoundingBox box) => SetBounds(box);
}
