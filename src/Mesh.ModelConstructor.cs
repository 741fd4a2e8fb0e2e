/// <summary>A Mesh made from a MeshModel (the other model design), for the viewport preview.</summary>
public partial class Mesh
{
    /// <summary>A mesh with the model's colour, vertices and triangles (shared, not copied).</summary>
    public Mesh(MeshModel model)
        : this(model.GetColor())
    {
        SetVertices(model.GetVertices());
        SetTriangles(model.GetTriangles());
        RecalculateBounds();
    }
}
