	/// <summary>
	/// Passes a matrix to the renderer.
	/// </summary>
	internal sealed class ValueBinding : ProgramFeature
	{
    public ValueBinding(string name) : base(name) { }

		/// <summary>
		/// Writes the matrix to the bound location, if there is one.
		/// </summary>
		/// <returns>void</returns>
		/// <param name="matrix"></param>
		/// <param name="transpose"></param>
		public void WriteSettings(ref Matrix4 matrix, bool transpose)
		{
			if (this.UniformLocation >= 0)
			{
				AppHost.GetGlDrawSink().SetUniformMatrix4(this.UniformLocation, transpose, matrix.Element11(), matrix.Element12(), matrix.Element13(), matrix.Element14(), matrix.Element21(), matrix.Element22(), matrix.Element23(), matrix.Element24(), matrix.Element31(), matrix.Element32(), matrix.Element33(), matrix.Element34(), matrix.Element41(), matrix.Element42(), matrix.Element43(), matrix.Element44());
			}
		}
	}
