/// <summary>
/// The names the slice analysis overlay uses: Upload hands over the points, IsUploaded tells
/// whether points were handed over, and Draw renders them with a colour and point size.
/// </summary>
internal sealed partial class PointRenderer
{
	public bool IsUploaded() => vertices != null;

	public void Upload(Vector3[] points) => SetVertices(points);

	public void Draw(Matrix4 transform, Vector4 color, float size) => RenderVertices(transform, color, size);

	/// <summary>A linked copy's box-mode marker: the point drawn, and drawn by its pick id in the pick pass (FLinkedCopy).</summary>
	public void DrawBox(Matrix4 transform, Vector4 color, float size) => RenderVertices(transform, color, size);

	public void DrawBoxHidden(Matrix4 transform, uint id) => RenderIndices(transform, id);
}
