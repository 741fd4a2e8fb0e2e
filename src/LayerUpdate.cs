internal sealed class LayerUpdate : ProgramFeature
{
    public LayerUpdate(string name) : base(name)
    {
    }

    protected override string GetGlslType() => "mat3";

    public void SendLayerUpdate(ref Matrix32 matrix, bool transpose)
    {
        // A negative UniformLocation skips the upload; otherwise nine matrix components are sent in order.
        if (UniformLocation < 0)
        {
            return;
        }

        GlApi gl = AppStartup.GetThemeManager();
        gl.SetUniformMatrix3(UniformLocation, transpose, matrix.M11(), matrix.M12(), matrix.M13(), matrix.M21(), matrix.M22(), matrix.M23(), matrix.M31(), matrix.M32(), matrix.M33());
    }
}
