/// <summary>
/// Configures a shader binding with a vertex shader, two extra names and a fragment shader, all
/// named by resource strings. SubmitForm binds a given matrix by reference.
/// </summary>
internal sealed class SupportFormPanel : ViewportBinder
{
	public SupportFormPanel()
		: base(ResourceStrings.GetString(1582467490))
	{
		string name = ResourceStrings.GetString(1582467696);
		SetVertexShader(ResourceStrings.GetString(1582467753), new string[2]
		{
			ResourceStrings.GetString(1582458588),
			ResourceStrings.GetString(1582460361)
		});
		SetFragmentShader(name);
	}

	public void SubmitForm(Matrix4 matrix)
	{
		Bind(ref matrix);
	}
}
