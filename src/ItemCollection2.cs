/*
 * Wraps a public list of HelperTip items: FindById returns the first tip whose HasPick accepts the
 * id, FinalizeAll calls DrawHelper on each tip in order, and RefreshAll calls ClearPick on each.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ItemCollection2
{
    public List<HelperTip> items = new List<HelperTip>();

    public ItemCollection2()
    {
    }

    public int Count()
    {
        return this.items.Count;
    }

    public HelperTip? FindById(uint id)
    {
        // Yields null when nothing matches or the list is empty.
        return this.items.Where((HelperTip item) => item.HasPick(id)).FirstOrDefault();
    }

    public void Add(HelperTip item)
    {
        this.items.Add(item);
    }

    public void Remove(HelperTip item)
    {
        this.items.Remove(item);
    }

    public void Clear()
    {
        this.items.Clear();
    }

    public void Reset()
    {
    }

    internal void FinalizeAll()
    {
        this.items.ForEach(delegate (HelperTip item)
        {
            item.DrawHelper();
        });
    }

    public void RefreshAll()
    {
        this.items.ForEach(delegate (HelperTip item)
        {
            item.ClearPick();
        });
    }
}
