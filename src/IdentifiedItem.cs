/*
 * Holds one Guid identifier, read and replaced through a paired getter and setter.
 */
using System;

internal sealed class IdentifiedItem : IModelItem
{
    private Guid itemId;

    public Guid GetItemId()
    {
        return itemId;
    }

    public void SetItemId(Guid value)
    {
        itemId = value;
    }
}
