using FCore.objects;

/// <summary>
/// Links an attached object group to the object group that holds it.
/// </summary>
internal sealed class ItemRegistration : CreationTimestamp, ICommandTarget
{
    private ObjectGroup store;

    private AttachedObjectGroup item;

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemRegistration"/> class.
    /// </summary>
    /// <param name="store">The holding object group.</param>
    /// <param name="item">The attached object group.</param>
    public ItemRegistration(ObjectGroup store, AttachedObjectGroup item)
    {
        // Neither value is checked for null. A null store or item surfaces in Attach, Detach or
        // GetCombinedKey.
        SetStore(store);
        SetItem(item);
    }

    /// <summary>
    /// Gets the holding object group.
    /// </summary>
    public ObjectGroup GetStore()
    {
        return store;
    }

    /// <summary>
    /// Sets the holding object group.
    /// </summary>
    public void SetStore(ObjectGroup store)
    {
        this.store = store;
    }

    /// <summary>
    /// Gets the attached object group.
    /// </summary>
    public AttachedObjectGroup GetItem()
    {
        return item;
    }

    /// <summary>
    /// Sets the attached object group.
    /// </summary>
    public void SetItem(AttachedObjectGroup item)
    {
        this.item = item;
    }

    /// <summary>
    /// Removes the attached object group from its holder.
    /// </summary>
    public void Detach()
    {
        // Detach and Attach are inverses on the holder's children. Each notifies undo history
        // about the holder after the change.
        GetStore().GetChildren().Remove(GetItem());
        SceneState.undoHistory.NotifyChanging(GetStore());
        SceneState.undoHistory.NotifyChanged(GetStore());
    }

    /// <summary>
    /// Adds the attached object group to its holder.
    /// </summary>
    public void Attach()
    {
        GetStore().GetChildren().Add(GetItem());
        SceneState.undoHistory.NotifyChanging(GetStore());
        SceneState.undoHistory.NotifyChanged(GetStore());
    }

    /// <summary>
    /// Removes the attached object group from its holder.
    /// </summary>
    public void Unlink()
    {
        Detach();
    }

    /// <summary>
    /// Gets the key built from the item's and the holder's keys.
    /// </summary>
    public string GetCombinedKey()
    {
        // The item's key comes first. The same item under two holders therefore yields two
        // different keys.
        return GetItem().Key + EncodedStringTable.LookupString(-2032522728) + GetStore().Key;
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Detach();

    void ICommandTarget.UpdateReverse() => Attach();

    void ICommandTarget.Shutdown() => Unlink();

    string ICommandTarget.DescribeAll() => GetCombinedKey();
}
