/// <summary>
/// A vec3 shader program feature; ApplyOffset uploads the given vector to its uniform and does
/// nothing when the uniform location is negative.
/// </summary>
internal sealed class OffsetApplier : ProgramFeature
{
    public OffsetApplier(string name) : base(name)
    {
    }

    protected override string GetGlslType() => "vec3";

    public void ApplyOffset(ref Vector33 offset)
    {
        int location = UniformLocation;
        if (location < 0)
            return;
        GlApi glApi = AppStartup.GetThemeManager();
        Vector33 value = offset;
        glApi.SetUniform3(location, value.X, value.Y, value.Z);
    }
}
