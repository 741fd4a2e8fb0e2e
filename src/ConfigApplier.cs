internal sealed class ConfigApplier
{
	/// <summary>
	/// Passes the matrix to the graphics layer as sixteen separate floats, with the transpose flag
	/// and uniform location.
	/// </summary>
	public static void ApplyConfiguration(int location, bool transpose, ref Matrix42 matrix)
	{
		GlApi api = AppStartup.GetThemeManager();
		api.__n499c6f794e10ed236eb89229(location, transpose, matrix.wyo(), matrix.wyq(), matrix.wys(), matrix.wyu(), matrix.wyw(), matrix.wyy(), matrix.wza(), matrix.wzc(), matrix.wze(), matrix.wzg(), matrix.wzi(), matrix.wzk(), matrix.wzm(), matrix.wzo(), matrix.wzq(), matrix.wzs());
	}
}
