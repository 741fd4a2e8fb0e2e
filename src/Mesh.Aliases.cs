/// <summary>
/// The names the models (RenderContext) use for the mesh's transform and drawing steps.
/// </summary>
public partial class Mesh
{
    /// <summary>Forgets the GL handles so the mesh builds its own buffers on the next draw.</summary>
    public void DetachParent() => ResetRenderState();

    /// <summary>The model's pick-pass draw (RenderContext.UpdateRenderState, from RenderBuffer.Render): the faces by id.</summary>
    public void UpdateRenderState() => RenderPicks();

    /// <summary>Applies a matrix to the mesh's transform.</summary>
    public void ApplyTransform(Matrix4 matrix) => ApplyMatrix(matrix);
}

public partial class Mesh
{
    /// <summary>True while the mesh has no vertex buffer to draw from.</summary>
    public bool IsHidden() => vertexBuffer == -1;

    /// <summary>Draws the triangles with the program set up by the caller.</summary>
    public void AfterDraw() => DrawTriangles();
}
