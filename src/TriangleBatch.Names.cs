/// <summary>The quad batch's draw calls.</summary>
internal sealed partial class TriangleBatch
{
    /// <summary>A quad of the given size centred at (x, y) at depth z.</summary>
    public void DrawQuad(float width, float height, float x, float y, float z) => Draw(width, height, x, y, z);
    public void DrawQuad(float width, float height, float x, float y, float z, Vector4 color, MeshDrawMode mode) => Draw(width, height, x, y, z, color, mode);
}
