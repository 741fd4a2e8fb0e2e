/// <summary>
/// Handed to AppHost when the 3D view is loaded, so code outside the view can make the view's GL
/// context current before it issues GL calls.
/// </summary>
internal sealed class GlContextCallback
{
    private readonly Container container;

    public GlContextCallback(Container container)
    {
        this.container = container;
    }

    public Container GetContainer() => container;

    /// <summary>Makes the view's GL context current on the calling thread.</summary>
    public void MakeCurrent()
    {
        container.MakeContextCurrent();
    }
}
