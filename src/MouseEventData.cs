/*
 * Carries four integers and a MouseButtonKind as event data; the constructor stores them unchanged
 * and each getter returns one of them.
 */
using System;

public sealed class MouseEventData : EventArgs
{
    private int index;

    private int count;

    private int total;

    private MouseButtonKind item;

    /// <summary>
    /// The parameters map in order to index, count, total and item, which GetIndex, GetCount,
    /// GetTotal and GetItem return.
    /// </summary>
    public MouseEventData(int dropTargetIndex, int dropTargetSubIndex, int dropModel, MouseButtonKind drgEvent)
    {
        index = dropTargetIndex;
        count = dropTargetSubIndex;
        total = dropModel;
        item = drgEvent;
    }

    public int GetIndex()
    {
        return this.index;
    }

    public int GetCount()
    {
        return this.count;
    }

    public int GetTotal()
    {
        return this.total;
    }

    public MouseButtonKind GetItem()
    {
        return this.item;
    }
}
