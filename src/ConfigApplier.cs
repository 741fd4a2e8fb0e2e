/// <summary>
/// Sends the sixteen Matrix42 components, row by row from Row0X to Row3W, to SetUniformMatrix4 on
/// AppStartup's GlApi along with the location and transpose flag.
/// </summary>
internal sealed class ConfigApplier
{
	public static void ApplyConfiguration(int location, bool transpose, ref Matrix42 matrix)
	{
		GlApi api = AppStartup.GetThemeManager();
		api.SetUniformMatrix4(location, transpose, matrix.Row0X(), matrix.Row0Y(), matrix.Row0Z(), matrix.Row0W(), matrix.Row1X(), matrix.Row1Y(), matrix.Row1Z(), matrix.Row1W(), matrix.Row2X(), matrix.Row2Y(), matrix.Row2Z(), matrix.Row2W(), matrix.Row3X(), matrix.Row3Y(), matrix.Row3Z(), matrix.Row3W());
	}
}
