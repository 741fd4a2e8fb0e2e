/*
 * Wraps one linked copy as an undoable command target. The forward step takes the copy out of the
 * shared SceneState.linkedCopies list, the reverse step puts it back, and the description is a
 * fixed prefix joined with the copy's transformation matrix.
 */
using FCore.fobject;

internal sealed class LinkedCopyItem : CreationTimestamp, ICommandTarget
{
    private FLinkedCopy pCopy;

    public LinkedCopyItem(FLinkedCopy r)
    {
        SetLinkedCopy(r);
    }

    public FLinkedCopy GetLinkedCopy()
    {
        return pCopy;
    }

    public void SetLinkedCopy(FLinkedCopy r)
    {
        pCopy = r;
    }

    public void RemoveFromList()
    {
        var copies = SceneState.linkedCopies;
        copies.Remove(GetLinkedCopy());
    }

    public void AddToList()
    {
        var copies = SceneState.linkedCopies;
        copies.Add(GetLinkedCopy());
    }

    public void Detach()
    {
        RemoveFromList();
    }

    public string GetDisplayName()
    {
        return EncodedStringTable.LookupString(-2032522651) + GetLinkedCopy().pCopyOfTransformationMatrix;
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => RemoveFromList();

    /// <summary>
    /// Undo re-adds the same FLinkedCopy instance that Initialize removed, so the list gets back
    /// that object and not a copy.
    /// </summary>
    void ICommandTarget.UpdateReverse() => AddToList();

    void ICommandTarget.Shutdown() => Detach();

    string ICommandTarget.DescribeAll() => GetDisplayName();
}
