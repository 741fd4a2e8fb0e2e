internal sealed class CameraViewState
{
	public float Zoom;

	public Vector33 CameraPosition;

	/// <summary>
	/// Starts at -1 rather than 0, so an unset state differs from the first index.
	/// </summary>
	public int ViewIndex = -1;
}
