/// <summary>Drawing of a box in the model view (ModelView's gray items).</summary>
public sealed partial class BoundingBox2
{
    /// <summary>Draws the box as a wire plane of its size at its centre in the given colour.</summary>
    public void Draw(SkiaSharp.SKColor color)
    {
        WireMesh.DrawPlane(GetSize(), GetCenter(), BitmapHelpers.ToNormalizedColor(color));
    }
}
