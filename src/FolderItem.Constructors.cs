/// <summary>
/// Constructors of the attached mesh item: the empty one for reading from a file, and one that
/// attaches a mesh to a model under a name with the given settings (as SupportPart does).
/// </summary>
internal sealed partial class FolderItem
{
    public FolderItem()
    {
    }

    public FolderItem(RenderContext model, Mesh mesh, string name, FAttachedObjectSettings settings)
        : base(model, settings, name)
    {
        if (mesh != null)
        {
            GetChildren().Add(mesh);
        }
    }
}
