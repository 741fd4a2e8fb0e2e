/*
 * Pairs an object group with one model item so the item can be put into, and taken out of, the
 * list returned by the group's attachments.GetOperations. These two steps are exposed as a
 * reversible command.
 */
using System.Collections.Generic;

internal sealed class ObjectItemLink : CreationTimestamp, ICommandTarget
{
    private FCore.objects.ObjectGroup group;
    private ModelItem item;
    public ObjectItemLink(FCore.objects.ObjectGroup group, ModelItem item)
    {
        SetObject(group);
        SetItem(item);
    }

    public FCore.objects.ObjectGroup GetObject() { return group; }

    public void SetObject(FCore.objects.ObjectGroup newGroup)
    {
        group = newGroup;
    }

    public ModelItem GetItem() { return item; }

    public void SetItem(ModelItem newItem)
    {
        item = newItem;
    }

    public void AddItem()
    {
        // If the group has no attachments, the call does nothing and the item is not recorded.
        if (GetObject().attachments != null)
        {
            List<ModelItem> items = GetObject().attachments.GetOperations();
            // List.Add does not check for duplicates, so two AddItem calls without a RemoveItem
            // between them put the item in twice.
            items.Add(GetItem());
        }
    }

    public void RemoveItem()
    {
        if (GetObject().attachments != null)
        {
            List<ModelItem> items = GetObject().attachments.GetOperations();
            // List.Remove takes out only the first matching entry, and changes nothing if the item
            // is absent.
            items.Remove(GetItem());
        }
    }

    public void Attach()
    {
        // Re-adds through AddItem, so this step keeps the same null-attachments guard.
        AddItem();
    }

    public string GetDisplayName()
    {
        return EncodedStringTable.LookupString(-2032523102) + GetObject().name;
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => AddItem();

    void ICommandTarget.UpdateReverse() => RemoveItem();

    void ICommandTarget.Shutdown() => Attach();

    string ICommandTarget.DescribeAll() => GetDisplayName();
}
