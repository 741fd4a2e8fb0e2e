using FCore.objects;
using OpenTK.Graphics.OpenGL;

/// <summary>
/// Base for byte writers. isEnabled is a public field set once by the constructor, and anyone may
/// change it later.
/// </summary>
public abstract class ByteWriterBase : TimedOperation
{
    public bool isEnabled;

    public virtual void WriteBytes(byte[] p0, int p1) => ProcessImage(p0, p1);

    // WriteBytes under the name some writers override.
    public virtual void ProcessImage(byte[] p0, int p1)
    {
    }

    public abstract void WriteBytesRange(byte[] p0, int p1, int p2);

    /// <summary>
    /// True for writers that work row by row (isEnabled), so an encoder can apply them while the
    /// layer is rasterised; the others run on the finished image.
    /// </summary>
    public bool IncludeSupportStructures => isEnabled;

    public bool WorksRowByRow => isEnabled;

    /// <summary>Applies the writer to a finished layer image (layerNumber is 1-based).</summary>
    public void Apply(byte[] image, int layerNumber) => WriteBytes(image, layerNumber);

    public ByteWriterBase(string a, bool d) : base(a)
    {
        isEnabled = d;
    }
}
