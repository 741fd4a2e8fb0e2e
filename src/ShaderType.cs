public enum ShaderType
{
	/// <summary>
	/// These are the OpenGL shader type constants that OpenTK uses, so a value can be cast straight
	/// to or from the library's own enum. Changing a number breaks that match.
	/// </summary>
	FragmentShader = 35632,
	VertexShader = 35633,
	/// <summary>
	/// GeometryShader and GeometryShaderExt share 36313. Enum.ToString on that value may give
	/// either name, so compare values, not names.
	/// </summary>
	GeometryShader = 36313,
	GeometryShaderExt = 36313,
	TessEvaluationShader = 36487,
	TessControlShader = 36488,
	ComputeShader = 37305
}
