/// <summary>Caller names used by the rasterizer front end.</summary>
internal sealed partial class DrawTarget
{
	public int ToFixed(double value) => ToScaledPixel(value);

	public void ClipBox(int x1, int y1, int x2, int y2) => SetBounds(x1, y1, x2, y2);

	public void MoveTo(int x, int y) => SetLastPoint(x, y);

	public void LineTo(PathBuffer path, int x, int y) => ClipLineTo(path, x, y);
}
