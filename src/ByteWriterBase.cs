using FCore.objects;
using OpenTK.Graphics.OpenGL;
using OpenTK.Mathematics;

/// <summary>
/// Base for byte writers. isEnabled is a public field set once by the constructor, and anyone may
/// change it later.
/// </summary>
public abstract class ByteWriterBase : TimedOperation
{
    public bool isEnabled;

    public virtual void WriteBytes(byte[] p0, int p1) => __n3c3affa2507a39a0df02728c(p0, p1);

    // WriteBytes under the name some writers override.
    public virtual void __n3c3affa2507a39a0df02728c(byte[] p0, int p1)
    {
    }

    public abstract void WriteBytesRange(byte[] p0, int p1, int p2);

    public ByteWriterBase(string a, bool d) : base(a)
    {
        isEnabled = d;
    }
}
