using System.Collections.Generic;

/// <summary>
/// Represents a group of chunks.
/// </summary>
public sealed class ItemGroup
{
    #region Field
    public List<Chunk> Items = new List<Chunk>();
    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemGroup"/> class.
    /// </summary>
    public ItemGroup()
    {

    }
    #endregion

    #region Get

    /// <summary>
    /// Determines whether this instance shares any item with the specified group.
    /// </summary>
    /// <param name="other">The other.</param>
    public bool ContainsAnyItemOf(ItemGroup other)
    {
        // Stops at the first shared item; an empty group on either side returns false.
        foreach (var item in Items)
        {
            foreach (var other_item in other.Items)
            {
                // == follows Chunk's equality operator, reference equality unless Chunk overloads
                // it.
                if (item == other_item)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Only this group's list is passed on; other's list is just read.
    /// </summary>
    public void RemoveItemsOf(ItemGroup other)
    {
        foreach (var item in other.Items)
        {
            ListUtil.AddOnce<Chunk>(this.Items, item);
        }
    }

    public bool HasItems()
    {
        if (this.Items.Count == 0)
        {
            return false;
        }
        return true;
    }
    #endregion
}
