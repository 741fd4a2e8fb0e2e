/*
 * Holds one SupportMesh and a list it joins or leaves: Execute, Start and Pause add it, while Stop
 * removes it and hands its Parameters to ScaleCache.
 */
using System.Collections.Generic;

internal sealed class ItemEntry : BindingBase, IControlHandle
{
    private SupportMesh _mItem;

    private List<SupportMesh> _mItems;

    public ItemEntry(SupportMesh item, List<SupportMesh> items)
    {
        Item = item;
        Items = items;
    }

    public SupportMesh Item
    {
        get { return _mItem; }
        set { _mItem = value; }
    }

    public List<SupportMesh> Items
    {
        get { return _mItems; }
        set { _mItems = value; }
    }

    public void Execute()
    {
        Items.Add(Item);
    }

    public void Stop()
    {
        // List.Remove drops only the first match, so Execute twice then Stop once leaves one copy.
        Items.Remove(Item);
        ScaleCache.AddEntryLocked(Item.Parameters);
    }

    public void Pause()
    {
        Execute();
    }

    public string GetName()
    {
        return ResourceStrings.GetString(1582524713);
    }

    public void Start() => Execute();
    public string? Title() => GetName();
}
