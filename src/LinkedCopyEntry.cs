/*
 * Wraps one FLinkedCopy as an undoable command that adds it to and removes it from the shared
 * SceneState.linkedCopies collection. Initialize (do) and Shutdown (redo) both go through
 * RegisterCopy, while UpdateReverse (undo) calls UnregisterCopy.
 */
using FCore.fobject;

internal sealed class LinkedCopyEntry : CreationTimestamp, ICommandTarget
{
    private FLinkedCopy linkedCopy;

    public LinkedCopyEntry(FLinkedCopy copy)
    {
        SetLinkedCopy(copy);
    }

    public FLinkedCopy GetLinkedCopy() => linkedCopy;

    public void SetLinkedCopy(FLinkedCopy copy)
    {
        linkedCopy = copy;
    }

    public void RegisterCopy()
    {
        // The copy's object names are sorted before it joins the collection, on both the first run
        // and every redo.
        SceneState.SortObjectNames(GetLinkedCopy());
        SceneState.linkedCopies.Add(GetLinkedCopy());
    }

    public void UnregisterCopy()
    {
        // The result of Remove is discarded, so undoing a copy that is not in the collection
        // leaves it unchanged.
        _ = SceneState.linkedCopies.Remove(GetLinkedCopy());
    }

    public void Reregister()
    {
        RegisterCopy();
    }

    public string GetCopyLabel() => GetLinkedCopy().Name + EncodedStringTable.LookupString(-2032522406);

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => RegisterCopy();

    void ICommandTarget.UpdateReverse() => UnregisterCopy();

    void ICommandTarget.Shutdown() => Reregister();

    string ICommandTarget.DescribeAll() => GetCopyLabel();
}
