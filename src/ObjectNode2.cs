using FTreeListObjects;

/// <summary>
/// Tree entry of one attached item (support plate, drain plug, extra mesh ...) under a print
/// object: shows the item's name and keeps its id.
/// </summary>
internal sealed class ObjectNode2 : FTreeNode
{
    public ObjectNode2(ChildItem item)
        : base(item.Name, item.Id)
    {
        Populate(item);
    }

    /// <summary>
    /// Takes the item's current name and id.
    /// </summary>
    public void Populate(ChildItem item)
    {
        FName = item.Name;
        FObjectId = item.Id;
    }
}
