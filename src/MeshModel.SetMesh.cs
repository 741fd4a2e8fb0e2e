using System.Collections.Generic;

/// <summary>
/// Building a model's geometry from a list of loose triangles (the generated shapes do this).
/// </summary>
public partial class MeshModel
{
    /// <summary>
    /// Replaces the vertices and triangles with the given faces: shared corners become one vertex
    /// (within ListUtil.ApproxEqual, as AddFaces matches them), the triangles are linked to their
    /// neighbours, the bounds are measured and the buffers are marked for upload. The faces are taken in world space, so
    /// on a new model (no transform yet) they are used as given.
    /// </summary>
    public void SetMesh(List<Triangle6> faces)
    {
        SetVertices(new Vector33[0]);
        SetTriangles(new Triangle2[0]);
        if (faces != null && faces.Count > 0)
        {
            AddFaces(faces);
        }
        BuildAdjacency();
        RelinkTriangles();
        RecalcBounds();
        Process();
    }
}
