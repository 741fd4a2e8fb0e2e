using SkiaSharp;

/// <summary>
/// A picture laid on the build plate (an image platform): the bitmap and the transform that stretches the unit
/// square 0..1 over the plate. It is a child item of the preview layer that shows it.
/// </summary>
internal sealed class TexturedShape : ChildItem
{
    public TexturedShape(SKBitmap bitmap, Matrix4 transform)
        : base(null, null, "TexturedShape")
    {
        Bitmap = bitmap;
        Transform = transform;
    }

    public SKBitmap Bitmap { get; }

    /// <summary>Maps the unit square (0..1 in X and Y, Z 0) onto the plate.</summary>
    public Matrix4 Transform { get; }

    /// <summary>The four corners of the picture on the plate, counter-clockwise from the origin corner.</summary>
    public Vector3[] GetCorners()
    {
        return new Vector3[] { Place(0f, 0f), Place(1f, 0f), Place(1f, 1f), Place(0f, 1f) };
    }

    // Row-vector convention, as the Rasterizer projects: p * M = x * Row0 + y * Row1 + Row3 for z 0.
    private Vector3 Place(float x, float y)
    {
        Matrix4 m = Transform;
        return new Vector3(
            x * m.Row0.X + y * m.Row1.X + m.Row3.X,
            x * m.Row0.Y + y * m.Row1.Y + m.Row3.Y,
            x * m.Row0.Z + y * m.Row1.Z + m.Row3.Z);
    }
}
