using FCore.objects;

/// <summary>
/// Undo step that removes a part's base (its Overlay data): Start takes the base off and keeps it,
/// Stop puts it back, Pause takes it off again.
/// </summary>
internal sealed class RemoveBaseStep : BindingBase, IControlHandle
{
    private readonly RenderContext model;

    private SupportData removedBase;

    public RemoveBaseStep(RenderContext model)
    {
        this.model = model;
        removedBase = model.Overlay;
    }

    public RenderContext GetModel() => model;

    public void Start()
    {
        if (model.Overlay != null)
        {
            removedBase = model.Overlay;
        }
        model.Overlay = null;
    }

    public void Stop()
    {
        model.Overlay = removedBase;
    }

    public void Pause() => Start();

    public string? Title() => "Remove base: " + model.ModelName;

    public string? Subtitle() => null;
}
