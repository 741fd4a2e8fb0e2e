using FCore.objects;

/// <summary>
/// Undo step that removes a part's base (its apyk data): Start takes the base off and keeps it,
/// Stop puts it back, Pause takes it off again.
/// </summary>
internal sealed class kx : BindingBase, IControlHandle
{
    private readonly RenderContext model;

    private SupportData removedBase;

    public kx(RenderContext model)
    {
        this.model = model;
        removedBase = model.apyk;
    }

    public RenderContext GetModel() => model;

    public void Start()
    {
        if (model.apyk != null)
        {
            removedBase = model.apyk;
        }
        model.apyk = null;
    }

    public void Stop()
    {
        model.apyk = removedBase;
    }

    public void Pause() => Start();

    public string? Title() => "Remove base: " + model.aseg;

    public string? Subtitle() => null;
}
