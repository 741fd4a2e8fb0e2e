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
			if (this.wut >= 0)
			{
				AppHost.GetGlDrawSink().SetUniformMatrix4(this.wut, transpose, matrix.aayk(), matrix.aaym(), matrix.aayo(), matrix.aayq(), matrix.aays(), matrix.aayu(), matrix.aayw(), matrix.aayy(), matrix.aaza(), matrix.aazc(), matrix.aaze(), matrix.aazg(), matrix.aazi(), matrix.aazk(), matrix.aazm(), matrix.aazo());
			}
		}
	}
