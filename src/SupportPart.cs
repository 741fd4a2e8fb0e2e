using FCore.objects;

/// <summary>
/// A single mesh attached to a model as a support part (embossed text, designed columns): the
/// mesh is the item's only child and it carries default attached-object settings.
/// </summary>
internal sealed class SupportPart : ChildItem
{
    public SupportPart(RenderContext model, Mesh mesh, string name)
        : base(model, new FAttachedObjectSettings(), name)
    {
        if (mesh != null)
        {
            GetChildren().Add(mesh);
        }
    }
}
