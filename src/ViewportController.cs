/// <summary>
/// Sets up a shader program from resource strings, then on each ApplySettings binds a matrix, a
/// position uniform and a zoom height. Heights below 5.01 shut down ScaleCache first, so 5 triggers
/// the shutdown and 5.01 does not. CheckAntiAliasing initializes ScaleCache whenever the
/// anti-aliasing setting is nonzero.
/// </summary>
internal sealed class ViewportController : ViewportBinder
{
    public ActionBinding Pen = new ActionBinding(ResourceStrings.GetString(1582455579));

    public ValueUpdater ZoomScale = new ValueUpdater(ResourceStrings.GetString(1582466959));

    public ViewportController()
        : base(ResourceStrings.GetString(1582465813))
    {
        string agent = ResourceStrings.GetString(1582465795);
        SetVertexShader(ResourceStrings.GetString(1582468579), new string[1] { ResourceStrings.GetString(1582458588) });
        SetFragmentShader(agent);
    }

    public void ApplySettings(Matrix4 agent, Vector4 position, float height)
    {
        if (height < 5.01f)
        {
            ScaleCache.Shutdown();
        }
        Bind(ref agent);
        Pen.SetUniform(ref position);
        ZoomScale.UpdateValue(height);
    }

    public override void CheckAntiAliasing()
    {
        base.CheckAntiAliasing();
        if (AppSettings.GetSettings().AntiAliasingInterface != 0)
        {
            ScaleCache.Initialize();
        }
    }
}
