/*
 * Keeps two Vector3 arrays passed to SetData, uploads them in Begin to two array buffers under one
 * vertex array, and draws that vertex array as lines. Draw and DrawWith both do nothing when
 * UpdateIfNeeded returns false. DrawWith wraps the same draw between a tessellator Apply and an
 * OnEnter call. SetData has to run before Begin, because Begin returns early while either array is
 * still null.
 */
using System;

sealed class MeshBuffer : MeshBase {
    public MeshBuffer(string name) : base(name) {
    }

    Vector3[] m_UpPointsElementArray;
    Vector3[] m_DownPointsElementArray;

    public override void Begin() {
        // Until SetData has supplied both arrays, no vertex array is created or bound.
        if (m_UpPointsElementArray == null || m_DownPointsElementArray == null) {
            return;
        }
        AppHost.Gl().QueryCount(1, out m_VertexArray);
        AppHost.Gl().BindVertexArray(m_VertexArray);
        m_FirstBuffer = AppHost.Gl().GetErrorCode();
        m_SecondBuffer = AppHost.Gl().GetErrorCode();
        AppHost.Gl().DrawBuffer(BufferTarget.ArrayBuffer, m_FirstBuffer);
        // The byte size is the element count times Vector3.kSizeOfThisElement, so 4 points give 4
        // * kSizeOfThisElement bytes.
        AppHost.Gl().BufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(m_UpPointsElementArray.Length * Vector3.kSizeOfThisElement), m_UpPointsElementArray, BufferUsage.StaticDraw);
        // Slot 0 reads three floats per vertex from the up buffer, with a stride of one Vector3;
        // slot 1 below does the same from the down buffer.
        AppHost.Gl().SetUniformArray(0, 3, ArrayUniform.Float, false, Vector3.kSizeOfThisElement, 0);
        AppHost.Gl().DrawElements(0);
        AppHost.Gl().DrawBuffer(BufferTarget.ArrayBuffer, m_SecondBuffer);
        AppHost.Gl().BufferData<Vector3>(BufferTarget.ArrayBuffer, new IntPtr(m_DownPointsElementArray.Length * Vector3.kSizeOfThisElement), m_DownPointsElementArray, BufferUsage.StaticDraw);
        AppHost.Gl().SetUniformArray(1, 3, ArrayUniform.Float, false, Vector3.kSizeOfThisElement, 0);
        AppHost.Gl().DrawElements(1);
        // Unbinding the vertex array and the buffer leaves neither bound for later GL calls.
        AppHost.Gl().BindVertexArray(0);
        AppHost.Gl().DrawBuffer(BufferTarget.ArrayBuffer, 0);
    }

    protected override void Refresh() {
    }

    public void Draw() {
        if (!UpdateIfNeeded()) {
            return;
        }
        AppHost.Gl().BindVertexArray(m_VertexArray);
        // The vertex count is Capacity, which SetData takes from the up array alone.
        AppHost.Gl().DrawArrays(DrawCall.Lines, 0, Capacity);
        AppHost.Gl().BindVertexArray(0);
    }

    public void DrawWith(Matrix4 matrix) {
        if (!UpdateIfNeeded()) {
            return;
        }
        Graphics2.GetTessellator().Apply(matrix);
        AppHost.Gl().BindVertexArray(m_VertexArray);
        AppHost.Gl().DrawArrays(DrawCall.Lines, 0, Capacity);
        AppHost.Gl().BindVertexArray(0);
        Graphics2.GetTessellator().OnEnter();
    }

    public void SetData(Vector3[] upPoints, Vector3[] downPoints) {
        Capacity = upPoints.Length;
        m_UpPointsElementArray = upPoints;
        m_DownPointsElementArray = downPoints;
    }
}
