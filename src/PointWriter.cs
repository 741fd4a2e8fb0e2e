/// <summary>
/// A vec4 program feature: SubmitVertex passes a Vector4's four components to Uniform4 at its
/// location, skipping negative locations.
/// </summary>
internal sealed class PointWriter : ProgramFeature
{
    public PointWriter(string name) : base(name)
    {
    }

    protected override string GetGlslType() => "vec4";

    public void SubmitVertex(ref Vector4 value)
    {
        if (location < 0)
        {
            return;
        }

        AppStartup.GetThemeManager().Uniform4(location, value.X, value.Y, value.Z, value.W);
    }
}
