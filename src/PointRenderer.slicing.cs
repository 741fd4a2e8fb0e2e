/// <summary>
/// The names the slice analysis overlay uses: Upload hands over the points, IsUploaded tells
/// whether points were handed over, and Draw renders them with a colour and point size.
/// </summary>
internal sealed partial class PointRenderer
{
	public bool IsUploaded() => vertices != null;

	public void Upload(Vector3[] points) => SetVertices(points);

	public void Draw(Matrix4 transform, Vector4 color, float size) => RenderVertices(transform, color, size);
}
