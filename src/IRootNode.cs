/*
 * Root container that accepts property bag or scene node children and can be cleared or reset.
 */
#nullable enable

public interface IRootNode : IContainerItem, IPropertyBag
{
    void AddChild(IPropertyBag child);
    void AddChild(ISceneNode child);
    void Clear();
    void Reset();
}
