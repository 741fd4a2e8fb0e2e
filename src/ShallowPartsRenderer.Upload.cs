using System.Collections.Generic;

/// <summary>
/// The names the slice analysis overlay uses: Upload builds the triangles of the shallow parts in
/// one colour, IsUploaded tells whether buffers were set.
/// </summary>
internal sealed partial class ShallowPartsRenderer
{
    public bool IsUploaded() => positions != null;

    public void Upload(List<ShallowPart> parts, Vector3 color) => SetTriangles(parts, color);
}
