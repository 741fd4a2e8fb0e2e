/// <summary>
/// Shader tool for the scene view. The constructor defines a vertex shader with one attribute name
/// and a fragment shader. ApplyView pushes point size, model transform, zoom and a tracked vertex
/// before drawing, and ResetScale puts the point size back to 1.
/// </summary>
internal sealed class SceneViewTool : ToolBase
{
	public CounterControl ZoomControl = new CounterControl(EncodedStringTable.LookupString(-2032416524));

	public PointWriter SelectionTracker = new PointWriter(EncodedStringTable.LookupString(-2032456704));

	public SceneViewTool()
		: base(EncodedStringTable.LookupString(-2032417619))
	{
		string text = EncodedStringTable.LookupString(-2032417612);
		DefineVertexShader(EncodedStringTable.LookupString(-2032417973), new string[1] { EncodedStringTable.LookupString(-2032457959) });
		DefineFragmentShader(text);
	}

	public void ApplyView(Matrix42 matrix, Vector4 vertex, float scale, float zoom)
	{
		// Point size is set on the shared theme manager, so it stays in effect until ResetScale
		// restores it.
		AppStartup.GetThemeManager().PointSize(scale);
		SetModelTransform(ref matrix);
		ZoomControl.SetValue(zoom);
		// The vertex is passed by ref to SubmitVertex.
		SelectionTracker.SubmitVertex(ref vertex);
	}

	public override void ResetScale()
	{
		base.ResetScale();
		AppStartup.GetThemeManager().PointSize(1f);
	}
}
