/*
 * Keeps a struct array on the CPU and uploads it lazily into a GPU array buffer through the theme
 * manager. Bind uploads whenever IsDirty is set, which is true at creation and after Process or
 * End; a bufferId of -1 means no GPU buffer exists.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class VertexBuffer<T> : IStepper where T : struct
{
    private T[] data;

    public bool IsDirty = true;

    private int bufferId = -1;

    public int ElementSize;

    public int Length;

    public int ChunkSize;

    public VertexBuffer(T[] data)
    {
        this.data = data;
        this.ElementSize = Marshal.SizeOf<T>();
        this.Length = data.Length;
        // Integer third of the element count, e.g. 10 elements give 3.
        this.ChunkSize = data.Length / 3;
    }

    public void Begin()
    {
        // Re-uploading first deletes any previous buffer so its handle is not lost.
        if (this.bufferId != -1)
        {
            this.End();
        }

        this.bufferId = AppStartup.GetThemeManager().GenBuffers();
        AppStartup.GetThemeManager().BindBufferObject(BufferTarget.ArrayBuffer, this.bufferId);
        AppStartup.GetThemeManager().SetBufferData(BufferTarget.ArrayBuffer, new IntPtr(this.data.Length * this.ElementSize), this.data, BufferUsage.StaticDraw);
        // The upload leaves the array target unbound; Bind binds it again for drawing.
        AppStartup.GetThemeManager().BindBufferObject(BufferTarget.ArrayBuffer, 0);
        this.IsDirty = false;
    }

    public void Bind()
    {
        if (this.IsDirty)
        {
            this.Begin();
        }

        AppStartup.GetThemeManager().BindBufferObject(BufferTarget.ArrayBuffer, this.bufferId);
    }

    public void Process()
    {
        this.IsDirty = true;
    }

    public void End()
    {
        this.Process();
        if (this.bufferId != -1)
        {
            AppStartup.GetThemeManager().DeleteBuffers(this.bufferId);
            this.bufferId = -1;
        }
    }
}
