/// <summary>
/// Constructors of the drainage hole item: the empty one for reading from a file, and one that
/// attaches the hole's cylinder to a model under a name with the hole settings.
/// </summary>
internal sealed partial class FileItem
{
    public FileItem()
    {
    }

    public FileItem(RenderContext model, CylinderMesh cylinder, string name, FDrainageHoleSettings settings)
        : base(model, settings, name)
    {
        if (cylinder != null)
        {
            GetChildren().Add(cylinder);
        }
    }
}
