internal sealed class PointWriter : ShaderParameter
{
    public void SubmitVertex(ref Vector4 value)
    {
        // A negative location is skipped, so no Uniform4 call is made.
        if (location < 0)
        {
            return;
        }

        AppStartup.GetThemeManager().Uniform4(location, value.X, value.Y, value.Z, value.W);
    }
}
