internal sealed class LayerUpdate : ProgramFeature
{
    public LayerUpdate(string name) : base(name)
    {
    }

    protected override string GetGlslType() => "mat3";

    public void SendLayerUpdate(ref Matrix32 matrix, bool transpose)
    {
        // A negative abgu skips the upload; otherwise nine matrix components are sent in order.
        if (abgu < 0)
        {
            return;
        }

        GlApi gl = AppStartup.GetThemeManager();
        gl.__nde923f70ba894af38c561e7e(abgu, transpose, matrix.ija(), matrix.ijc(), matrix.ije(), matrix.ijg(), matrix.iji(), matrix.ijk(), matrix.ijm(), matrix.ijo(), matrix.ijq());
    }
}
