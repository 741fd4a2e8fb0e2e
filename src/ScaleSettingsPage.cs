/// <summary>
/// Viewport binder created with named vertex and fragment shader resources. ApplyScaleSettings sets
/// the GL line width from zoom, binds the matrix, and pushes scale and offset through its two
/// bindings. ResetScale runs the base reset and puts the line width back to 1.
/// </summary>
internal sealed class ScaleSettingsPage : ViewportBinder
{
    public ValueUpdater ScaleUpdater = new ValueUpdater(ResourceStrings.GetString(1582457255));

    public ActionBinding ScaleEditor = new ActionBinding(ResourceStrings.GetString(1582455579));

    public ScaleSettingsPage()
        : base(ResourceStrings.GetString(1582460414))
    {
        string imageKey = ResourceStrings.GetString(1582460391);
        SetVertexShader(ResourceStrings.GetString(1582460628), new string[] { ResourceStrings.GetString(1582458588) });
        SetFragmentShader(imageKey);
    }

    public void ApplyScaleSettings(Matrix4 matrix, Vector4 offset, float zoom, float scale)
    {
        AppHost.GetGlDrawSink().SetLineWidthF(zoom);
        Bind(ref matrix);
        ScaleUpdater.UpdateValue(scale);
        ScaleEditor.SetUniform(ref offset);
    }

    public override void ResetScale()
    {
        base.ResetScale();
        AppHost.GetGlDrawSink().SetLineWidthF(1f);
    }
}
