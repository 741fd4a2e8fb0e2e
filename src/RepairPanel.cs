/// <summary>
/// Shader-backed viewport binder with two uniform bindings. ApplyView sets line width 1, binds the
/// given matrix and writes the camera value to the first uniform, and only when asked writes the
/// OutsideBuildTableMargin setting to the second.
/// </summary>
internal sealed class RepairPanel : ViewportBinder
{
    public ActionBinding MainCamera = new ActionBinding(ResourceStrings.GetString(1582455579));
    public ActionBinding SecondaryCamera = new ActionBinding(ResourceStrings.GetString(1582458622));

    public RepairPanel() : base(ResourceStrings.GetString(1582458596))
    {
        string a = ResourceStrings.GetString(1582458508);
        SetVertexShader(ResourceStrings.GetString(1582457056), new string[] { ResourceStrings.GetString(1582458588) });
        SetFragmentShader(a);
    }

    public void ApplyView(Matrix4 matrix, Vector4 cameraValue, bool applySecondary)
    {
        AppHost.GetGlDrawSink().SetLineWidthF(1f);
        Bind(ref matrix);
        MainCamera.SetUniform(ref cameraValue);
        if (applySecondary)
        {
            // When applySecondary is false, nothing here changes the second uniform, so it keeps
            // whatever value it held before.
            SecondaryCamera.SetUniform(ref AppSettings.OutsideBuildTableMargin);
        }
    }

    public override void ResetState()
    {
        base.ResetState();
    }
}
