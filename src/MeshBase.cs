/// <summary>
/// Base class for a project object
/// </summary>
internal abstract partial class MeshBase : ILifecycle {
    protected int IndexBufferId = -1;
    protected int TextureId = -1;
    protected int VertexBufferId = -1;
    protected int NormalBufferId = -1;
    protected int TargetIndex;
    protected int AppliedIndex;
    protected int Capacity;

    // The same handles under the names the meshes use: the vertex array is the handle HasHandle
    // reads, and the first, second and third buffers hold positions, normals (or directions) and
    // the third attribute (colours or texture coordinates).
    protected ref int vao => ref IndexBufferId;
    protected ref int VertexArray => ref IndexBufferId;
    protected ref int VertexArrayId => ref IndexBufferId;
    protected ref int m_VertexArray => ref IndexBufferId;
    protected ref int vbo1 => ref VertexBufferId;
    protected ref int BufferId => ref VertexBufferId;
    protected ref int VertexBuffer => ref VertexBufferId;
    protected ref int vbo2 => ref NormalBufferId;
    protected ref int NormalBuffer => ref NormalBufferId;
    protected ref int vbo3 => ref TextureId;
    /// <summary>The number of vertices drawn.</summary>
    protected ref int count => ref Capacity;

    /// <summary>True when the mesh can be drawn (its buffers are brought up to date first).</summary>
    protected bool IsReady() => UpdateIfNeeded();
    public string Name;
    public bool IsDirty = true;

    public MeshBase(string fileName) {
        Name = fileName;
    }

    public abstract void Begin();

    public void Finish() {
        IsDirty = true;
    }

    public void ClearDirty() {
        IsDirty = false;
    }

    public bool HasHandle() {
        return IndexBufferId != -1;
    }

    abstract protected void Refresh();

    /// <summary>
    /// Main object update method
    /// </summary>
    protected bool UpdateIfNeeded() {
        // Returns false off the main thread or at zero capacity; otherwise true, even when nothing
        // was dirty.
        if (!Profiler.IsOnMainThread()) return false;
        if (Capacity == 0) {
            return false;
        }
        if (IsDirty) {
            // A full rebuild through Begin runs when no index buffer exists or the target index
            // moved; old buffers are freed first.
            if (!HasHandle() || AppliedIndex != TargetIndex) {
                if (HasHandle()) {
                    Suspend();
                }

                Begin();
            } else {
                Refresh();
            }

            // Must come after Begin, because Suspend marks the object dirty again.
            AppliedIndex = TargetIndex;
            ClearDirty();
        }
        return true;
    }

    public void Suspend() {
        // Off the main thread, buffers are kept and the dirty flag is left unchanged.
        if (!Profiler.IsOnMainThread()) return;
        Finish();
        if (VertexBufferId != -1) {
            AppHost.GetRenderer().ReleaseBuffer(VertexBufferId);
            this.VertexBufferId = -1;
        }

        if (NormalBufferId != -1) {
            AppHost.GetRenderer().ReleaseBuffer(NormalBufferId);
            this.NormalBufferId = -1;
        }

        if (TextureId != -1) {
            AppHost.GetRenderer().ReleaseBuffer(TextureId);
            TextureId = -1;
        }

        // Freed last; HasHandle reads only this id, so it reports a handle until here.
        if (IndexBufferId != -1) {
            AppHost.GetRenderer().ReleaseIndexBuffer(IndexBufferId);
            IndexBufferId = -1;
        }
    }
}
