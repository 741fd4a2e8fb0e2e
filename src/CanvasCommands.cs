/// <summary>
/// Wraps a ViewportBinder created with a fixed name: the constructor hands two axis names to
/// SetVertexShader and "/" to SetFragmentShader, and Configure pushes a matrix, a vector and a flag
/// through Bind, store and tracker in one call.
/// </summary>
internal sealed class CanvasCommands : ViewportBinder
{
    public ActionBinding store = new ActionBinding("ImageToDataModified");

    public BoolBinder tracker = new BoolBinder("Slices");

    public CanvasCommands()
        : base("SliceImages")
    {
        string path = "/";
        SetVertexShader("ShowAxtra3DInfo", new string[2] { "X", "Y" });
        SetFragmentShader(path);
    }

    public void Configure(Matrix4 matrix, Vector4 data, bool enabled)
    {
        Bind(ref matrix);
        store.SetUniform(ref data);
        tracker.Set(enabled);
    }

    public override void ResetState()
    {
        base.ResetState();
    }
}
