/*
 * Container item with a settable name that accepts property bag children.
 */
#nullable enable

public interface INamedItem : IContainerItem, IPropertyBag
{
    string GetName();
    void SetName(string name);
    void AddChild(IPropertyBag child);
}
