using FCore.objects;

/// <summary>
/// A group of support nodes attached to a part; drawn with the part's supports and kept out of
/// the per-child selection and slicing loops like plates and folders.
/// </summary>
public class NodeGroup : ChildItem
{
    public NodeGroup(RenderContext owner, FAttachedObjectSettings settings, string name)
        : base(owner, settings, name)
    {
    }
}
