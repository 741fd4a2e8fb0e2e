/// <summary>
/// More names the meshes use for the same GL handles: the vertex array object, and the first
/// (positions), second (normals) and third (colours) buffers.
/// </summary>
internal abstract partial class MeshBase
{
    protected ref int VaoId => ref IndexBufferId;
    protected ref int _vertexArrayObjectGL => ref IndexBufferId;
    protected ref int m_FirstBuffer => ref VertexBufferId;
    protected ref int _vertexBufferGL => ref VertexBufferId;
    protected ref int m_SecondBuffer => ref NormalBufferId;
    protected ref int _normalBufferGL => ref NormalBufferId;
    protected ref int ColorBufferId => ref TextureId;
}
